/*
 * Settings for operations on solids: the interaction kind, the operation to apply, and flags for
 * join permission and for cutting split faces.
 */
using MelriZa.Enums;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// SolidsOperation data interface.
    /// </summary>
    public interface ISolidsOperationData
    {
        SolidsInteraction Interaction { get; set; }

        SolidsOperation Operation { get; set; }

        bool IsJoinPermissionAllowed { get; set; }

        bool IsCutSplitFaces { get; set; }
    }
}
