/*
 * Settings for creating horizontal elements, either as a ceiling operation or not: wall location
 * lines for the outline limit and the sill position, a lock-to-level elevation parameter, an
 * outline offset, a type name and a curtain-wall offset flag.
 */
using MelriZa.Enums.Host;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// General HorizontalElement Creation data interface.
    /// </summary>
    public interface IHorizontalElemsCreationData
    {
        bool IsCeilingOperation { get; set; }
        
        TLWallLocationLine OutlineLimit { get; set; }
        
        TLWallLocationLine SillPosition { get; set; }
        
        LockToLevelParameterData<double> ElevationParam { get; set; }

        ParameterData<double> OutlineOffsetParam { get; set; }

        string TypeName { get; set; }
        
        bool PreventCurtainWallOffset { get; set; }
    }
}
