/*
 * Keeps Revit failure identifiers as GUID-formatted strings, one per named warning, for code that
 * matches reported failures by id.
 */
namespace MelriZa.Resources.Constants;

/// <summary>
/// Constantes que contém algumas daas ids de falhas do revit
/// </summary>
public static class FailureIds
{
    /// <summary>
    /// The fields are static but neither const nor readonly, so an assignment anywhere changes the
    /// value every later reader compares against.
    /// </summary>
    public static string WallRoomSeparationOverlap = "f7b3a015-c3eb-4a3f-b345-c474ec07d43f";
    public static string RoomSeparationLinesOverlap = "374396c0-984d-4f72-a081-30ab7dacb66d";
    public static string WallsOverlap = "988a6cb2-7050-4a5c-a946-60d652df66c3";
    public static string RoomNotEnclosed = "ce3275c6-1c51-402e-8de3-df3a3d566f5c";
    public static string RoomsInSameRegionRooms = "83d4a67c-818c-4291-adaf-f2d33064fea8";
    public static string JoiningDisjointWarn = "1b9dacf3-db22-45d5-b071-42516278ffb1";
    public static string CantKeepElementsJoined = "6650b20b-592d-41a0-9f52-51f5f26e3fc3";
    public static string CannotDrawWalls = "9a545097-eb0b-431c-99b8-c3d08774ba62";
    public static string InstanceNotCuttingAnything = "c4c5d448-87fb-4622-acff-fdb957172dda";
    public static string DuplicateInstances = "b4176cef-6086-45a8-a066-c3fd424c9412";
    public static string FloorsOverlap = "8695a52f-2a88-4ca2-bedc-3676d5857af6";
}
