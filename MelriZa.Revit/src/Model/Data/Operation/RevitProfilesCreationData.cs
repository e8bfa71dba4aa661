using MelriZa.Enums.Host;
using MelriZa.Model.Dtos.Features.CreationOperation;

namespace MelriZa.Model.Data.Operation;

/// <summary>
/// Revit-side type, elevation and wall offset added to the shared profile creation settings.
/// </summary>
internal class RevitProfilesCreationData : ProfilesCreationData
{
    /// <summary>
    /// Height of the profile computed
    /// </summary>
    internal double ComputationHeight { get; set; }

    /// <summary>
    /// These values can be driven by the global parameters whose ids are stored below.
    /// </summary>
    internal double Elevation { get; set; }
    internal double OffsetToWall { get; set; }

    /// <summary>
    /// Id of the global parameter that drives the <see cref="Elevation"/> of the profiles to be created
    /// </summary>
    internal ElementId ElevationGlobalParamId { get; set; }

    /// <summary>
    /// Id of the global parameter that drives the <see cref="OffsetToWall"/> of the profiles to be created
    /// </summary>
    internal ElementId OffsetToWallGlobalParamId { get; set; }

    internal ElementType ProfileType { get; set; }
}
