/*
 * Settings for changing the wall join type: the target join type and whether to force it.
 */
using MelriZa.Enums.Host;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// WallsJoinTypeChange data interface.
    /// </summary>
    public interface IWallsJoinTypeChangeData 
    {
        TLJoinType JoinType { get; set; }

        bool ForceJoinType { get; set; }
    }
}
