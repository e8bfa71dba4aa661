/*
 * Lists the edit features the edition view can pick from. Each member carries a
 * GeneralStringsDescription attribute whose resource key is "Edition_" followed by the member's
 * name. None has value 0, so it is what any unset field of this type holds.
 */
using MelriZa.Resources.Strings;

namespace MelriZa.Enums.MainStructure
{
    /// <summary>
    /// Edition feature chosen in the edition view; the label is read with GetLabel().
    /// </summary>
    public enum Edition
    {
        /// <summary>
        /// Members are numbered in declaration order, so inserting one shifts the numbers of every
        /// member after it.
        /// </summary>
        [GeneralStringsDescription("Edition_None")]
        None,

        [GeneralStringsDescription("Edition_AdjustHeight")]
        AdjustHeight,

        [GeneralStringsDescription("Edition_AdjustTypeToFunction")]
        AdjustTypeToFunction,

        [GeneralStringsDescription("Edition_Align")]
        Align,

        [GeneralStringsDescription("Edition_ChangeJoinType")]
        ChangeJoinType,

        [GeneralStringsDescription("Edition_ChangePosition")]
        ChangePosition,

        [GeneralStringsDescription("Edition_Convert")]
        Convert,

        [GeneralStringsDescription("Edition_Delete")]
        Delete,

        [GeneralStringsDescription("Edition_EditByDividingElements")]
        EditByDividingElements,

        [GeneralStringsDescription("Edition_EditByMaterial")]
        EditByMaterial,

        [GeneralStringsDescription("Edition_Split")]
        Split,

        [GeneralStringsDescription("Edition_TileMerge")]
        TileMerge
    }
}
