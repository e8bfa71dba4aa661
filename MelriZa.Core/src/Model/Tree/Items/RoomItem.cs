/*
 * Holds per-room data for building walls, inner finish, floor, ceiling, door and window: six type
 * or material names, nine numeric parameters, and the measures and flags read on boundary walls.
 * Every setter returns early when the new value equals the stored one and otherwise stores it and
 * calls RaisePropertyChanged, so listeners hear only real changes. Clone builds the copy through
 * the base and then assigns each room property in turn.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Model.Tree.Items;

/// <summary>
/// List item for a room with the types and parameters used to build its walls, finish, floor,
/// ceiling, door and window. Its children are the room's boundary walls, which use Function,
/// InternalLengthValue and IsWallExternal.
/// </summary>
public class RoomItem : BimListItem<RoomItem>, IListItem<RoomItem>
{
    #region Public Properties

    /// <summary>
    /// string.Equals with two strings compares ordinally, so names that differ only in case are
    /// different values and null over null is no change.
    /// </summary>
    public string WallTypeName { get => wall_type_name; set { if (string.Equals(wall_type_name, value)) { return; } wall_type_name = value; RaisePropertyChanged(); } }

    public string InnerFinishMaterialName { get => inner_finish_material_name; set { if (string.Equals(inner_finish_material_name, value)) { return; } inner_finish_material_name = value; RaisePropertyChanged(); } }

    public string FloorTypeName { get => floor_type_name; set { if (string.Equals(floor_type_name, value)) { return; } floor_type_name = value; RaisePropertyChanged(); } }

    public string CeilingTypeName { get => ceiling_type_name; set { if (string.Equals(ceiling_type_name, value)) { return; } ceiling_type_name = value; RaisePropertyChanged(); } }

    public string DoorTypeName { get => door_type_name; set { if (string.Equals(door_type_name, value)) { return; } door_type_name = value; RaisePropertyChanged(); } }

    public string WindowTypeName { get => window_type_name; set { if (string.Equals(window_type_name, value)) { return; } window_type_name = value; RaisePropertyChanged(); } }

    /// <summary>
    /// Static object.Equals treats the same instance or two nulls as equal and otherwise lets
    /// ParameterData's own Equals decide whether the setter notifies.
    /// </summary>
    public ParameterData<double> FinishThicknessParam { get => finish_thickness_param; set { if (Equals(finish_thickness_param, value)) { return; } finish_thickness_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> FloorElevationParam { get => floor_elevation_param; set { if (Equals(floor_elevation_param, value)) { return; } floor_elevation_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> FloorOutlineOffsetParam { get => floor_outline_offset_param; set { if (Equals(floor_outline_offset_param, value)) { return; } floor_outline_offset_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> CeilingElevationParam { get => ceiling_elevation_param; set { if (Equals(ceiling_elevation_param, value)) { return; } ceiling_elevation_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> CeilingOutlineOffsetParam { get => ceiling_outline_offset_param; set { if (Equals(ceiling_outline_offset_param, value)) { return; } ceiling_outline_offset_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> DoorElevationParam { get => door_elevation_param; set { if (Equals(door_elevation_param, value)) { return; } door_elevation_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> DoorHorizontalOffsetParam { get => door_horizontal_offset_param; set { if (Equals(door_horizontal_offset_param, value)) { return; } door_horizontal_offset_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> WindowElevationParam { get => window_elevation_param; set { if (Equals(window_elevation_param, value)) { return; } window_elevation_param = value; RaisePropertyChanged(); } }

    public ParameterData<double> WindowHorizontalOffsetParam { get => window_horizontal_offset_param; set { if (Equals(window_horizontal_offset_param, value)) { return; } window_horizontal_offset_param = value; RaisePropertyChanged(); } }

    /// <summary>
    /// Function of a boundary wall's type, stored as the host's numeric function value.
    /// </summary>
    public int Function { get => function; set { if (function == value) { return; } function = value; RaisePropertyChanged(); } }

    /// <summary>
    /// Length of a boundary wall and area of a room, in the host's internal units.
    /// </summary>
    public double InternalLengthValue { get => internal_length_value; set { if (internal_length_value == value) { return; } internal_length_value = value; RaisePropertyChanged(); } }

    /// <summary>
    /// Compared with ==, so setting NaN over NaN still notifies, while 0.0 and -0.0 count as equal
    /// and do not.
    /// </summary>
    public double InternalAreaValue { get => internal_area_value; set { if (internal_area_value == value) { return; } internal_area_value = value; RaisePropertyChanged(); } }

    public bool IsWallExternal { get => is_wall_external; set { if (is_wall_external == value) { return; } is_wall_external = value; RaisePropertyChanged(); } }

    #endregion

    #region Private Fields

    /// <summary>
    /// Backing fields start as null, 0 or false, so on a fresh item a setter given one of those
    /// same values stores nothing and raises nothing.
    /// </summary>
    private string wall_type_name;
    private string inner_finish_material_name;
    private string floor_type_name;
    private string ceiling_type_name;
    private string door_type_name;
    private string window_type_name;
    private ParameterData<double> finish_thickness_param;
    private ParameterData<double> floor_elevation_param;
    private ParameterData<double> floor_outline_offset_param;
    private ParameterData<double> ceiling_elevation_param;
    private ParameterData<double> ceiling_outline_offset_param;
    private ParameterData<double> door_elevation_param;
    private ParameterData<double> door_horizontal_offset_param;
    private ParameterData<double> window_elevation_param;
    private ParameterData<double> window_horizontal_offset_param;
    private int function;
    /// <summary>
    /// Length and area have separate fields, so setting one never raises a notification for the
    /// other.
    /// </summary>
    private double internal_length_value;
    private double internal_area_value;
    private bool is_wall_external;

    #endregion

    #region Methods

    /// <summary>
    /// The base call must come first: it creates the new item and copies the shared data and
    /// children, and the room properties are then set on that instance.
    /// </summary>
    public override RoomItem Clone(bool cloneId = true)
    {
        // The base copies the shared item data and clones the children; the room data is added
        // here. Parameter data objects are shared with the source, not copied.
        var clone = base.Clone(cloneId);
        // Each assignment goes through the clone's setter, so it raises a change notification on
        // the clone for every value that differs from the default null, 0 or false.
        clone.WallTypeName = WallTypeName;
        clone.InnerFinishMaterialName = InnerFinishMaterialName;
        clone.FloorTypeName = FloorTypeName;
        clone.CeilingTypeName = CeilingTypeName;
        clone.DoorTypeName = DoorTypeName;
        clone.WindowTypeName = WindowTypeName;
        // Parameter objects are assigned by reference; replacing one on the clone later leaves the
        // source alone, while a change made inside a shared object is seen by both items.
        clone.FinishThicknessParam = FinishThicknessParam;
        clone.FloorElevationParam = FloorElevationParam;
        clone.FloorOutlineOffsetParam = FloorOutlineOffsetParam;
        clone.CeilingElevationParam = CeilingElevationParam;
        clone.CeilingOutlineOffsetParam = CeilingOutlineOffsetParam;
        clone.DoorElevationParam = DoorElevationParam;
        clone.DoorHorizontalOffsetParam = DoorHorizontalOffsetParam;
        clone.WindowElevationParam = WindowElevationParam;
        clone.WindowHorizontalOffsetParam = WindowHorizontalOffsetParam;
        // Function, length, area and the external flag are value types, so the clone gets its own
        // copies.
        clone.Function = Function;
        clone.InternalLengthValue = InternalLengthValue;
        clone.InternalAreaValue = InternalAreaValue;
        clone.IsWallExternal = IsWallExternal;
        return clone;
    }

    #endregion
}
