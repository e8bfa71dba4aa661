/*
 * Names the kinds of model elements a feature can take as input. Each member has a
 * GeneralStringsDescription attribute keyed "SourceElements_" plus the member's name. None is 0,
 * so it is the starting value of every SourceElements field in the creation settings classes.
 */
using MelriZa.Resources.Strings;

namespace MelriZa.Enums.MainStructure
{
    /// <summary>
    /// Elements a feature works on; the label is read with GetLabel().
    /// </summary>
    public enum SourceElements
    {
        [GeneralStringsDescription("SourceElements_None")]
        None,

        [GeneralStringsDescription("SourceElements_Boundaries")]
        Boundaries,

        [GeneralStringsDescription("SourceElements_Floors")]
        Floors,

        [GeneralStringsDescription("SourceElements_Frames")]
        Frames,

        [GeneralStringsDescription("SourceElements_HatchPatterns")]
        HatchPatterns,

        [GeneralStringsDescription("SourceElements_Lines")]
        Lines,

        [GeneralStringsDescription("SourceElements_LooseWalls")]
        LooseWalls,

        [GeneralStringsDescription("SourceElements_Parts")]
        Parts,

        [GeneralStringsDescription("SourceElements_Rooms")]
        Rooms,

        [GeneralStringsDescription("SourceElements_WallTypes")]
        WallTypes,

        [GeneralStringsDescription("SourceElements_Walls")]
        Walls,

        /// <summary>
        /// Members are numbered by position, so a new one added after this leaves the existing
        /// numbers unchanged.
        /// </summary>
        [GeneralStringsDescription("SourceElements_WallsFromRooms")]
        WallsFromRooms
    }
}
