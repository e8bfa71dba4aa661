using MelriZa.Resources.Strings;

namespace MelriZa.Enums.MainStructure
{
    /// <summary>
    /// Creation feature chosen in the creation view; the label is read with GetLabel().
    /// </summary>
    public enum Creation
    {
        [GeneralStringsDescription("Creation_None")]
        None,

        [GeneralStringsDescription("Creation_Walls")]
        Walls,

        [GeneralStringsDescription("Creation_Rooms")]
        Rooms,

        [GeneralStringsDescription("Creation_WallFinishes")]
        WallFinishes,

        [GeneralStringsDescription("Creation_Floors")]
        Floors,

        [GeneralStringsDescription("Creation_Ceilings")]
        Ceilings,

        [GeneralStringsDescription("Creation_Frames")]
        Frames,

        [GeneralStringsDescription("Creation_Profiles")]
        Profiles
    }
}
