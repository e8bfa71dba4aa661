/*
 * Translates the add-in's own enums into Revit API values. Retrieval categories are looked up in a
 * public static dictionary, and layer functions are matched in a switch that sends any unlisted
 * value to Finish2. GetRevitCategories reads that shared dictionary for each input category, so an
 * entry added or changed there at run time also changes what every later call returns. Several
 * retrieval categories point at the same Revit category or at INVALID, and the set-building method
 * is where those duplicates and invalid entries are removed.
 */
using Autodesk.Revit.DB;
using MelriZa.Enums;
using MelriZa.Enums.Host;

namespace MelriZa.Extensions;

/// <summary>
/// Maps the add-in's retrieval categories to Revit built-in categories and layer functions to Revit
/// material functions.
/// </summary>
public static class Revit_EnumsExtensions
{
    /// <summary>
    /// Store the conversion from RetrievalCategory to Revit's BuiltInCategory in a dictionary
    /// </summary>
    public static Dictionary<RetrievalCategory, BuiltInCategory> CategoryToRevitCategory = new()
    {
        { RetrievalCategory.None, BuiltInCategory.INVALID },
        { RetrievalCategory.Level, BuiltInCategory.OST_Levels },
        { RetrievalCategory.Area, BuiltInCategory.INVALID },
        { RetrievalCategory.Room, BuiltInCategory.OST_Rooms },
        { RetrievalCategory.Wall, BuiltInCategory.OST_Walls },
        { RetrievalCategory.CurtainWall, BuiltInCategory.OST_Walls },
        { RetrievalCategory.WallFinish, BuiltInCategory.OST_Walls },
        { RetrievalCategory.Column, BuiltInCategory.OST_Columns },
        { RetrievalCategory.StructuralColumn, BuiltInCategory.OST_StructuralColumns },
        { RetrievalCategory.StructuralFraming, BuiltInCategory.OST_StructuralFraming },
        { RetrievalCategory.Floor, BuiltInCategory.OST_Floors },
        { RetrievalCategory.Slab, BuiltInCategory.OST_Floors },
        { RetrievalCategory.Ceiling, BuiltInCategory.OST_Ceilings },
        { RetrievalCategory.FloorFinish, BuiltInCategory.OST_Floors },
        { RetrievalCategory.CeilingFinish, BuiltInCategory.OST_Ceilings },
        { RetrievalCategory.Roof, BuiltInCategory.OST_Roofs },
        { RetrievalCategory.Door, BuiltInCategory.OST_Doors },
        { RetrievalCategory.DoorOpening, BuiltInCategory.OST_Doors },
        { RetrievalCategory.Window, BuiltInCategory.OST_Windows },
        { RetrievalCategory.WindowOpening, BuiltInCategory.OST_Windows },
        { RetrievalCategory.Part, BuiltInCategory.OST_Parts },
        { RetrievalCategory.Opening, (BuiltInCategory)(-2000181) },
        { RetrievalCategory.Shaft, (BuiltInCategory)(-2000182) },
        { RetrievalCategory.Material, (BuiltInCategory)(-2000700) },
        { RetrievalCategory.LocalLevels, BuiltInCategory.OST_Levels },
        { RetrievalCategory.LocalWallTypes, BuiltInCategory.OST_Walls },
        { RetrievalCategory.LocalMaterials, (BuiltInCategory)(-2000700) },
        { RetrievalCategory.LocalCornices, BuiltInCategory.OST_Cornices },
        { RetrievalCategory.LocalReveals, BuiltInCategory.OST_Reveals },
        // The categories UpdateCollectionsByCategories fills its collections from.
        { RetrievalCategory.Category, BuiltInCategory.INVALID },
        { RetrievalCategory.LocalView, BuiltInCategory.INVALID },
        { RetrievalCategory.RoomLevel, BuiltInCategory.OST_Rooms },
        { RetrievalCategory.InstancedWallType, BuiltInCategory.OST_Walls },
        { RetrievalCategory.InstancedBoundaryType, BuiltInCategory.OST_Walls },
        { RetrievalCategory.InstancedBoundaryType_Column, BuiltInCategory.OST_Columns },
        { RetrievalCategory.InstancedBoundaryType_StructuralColumn, BuiltInCategory.OST_StructuralColumns },
        { RetrievalCategory.InstancedBoundaryType_StructuralFraming, BuiltInCategory.OST_StructuralFraming },
        { RetrievalCategory.LocalFloorType, BuiltInCategory.OST_Floors },
        { RetrievalCategory.LocalFamilyFloorType, BuiltInCategory.OST_Floors },
        { RetrievalCategory.InstancedFloorType, BuiltInCategory.OST_Floors },
        { RetrievalCategory.LocalCeilingType, BuiltInCategory.OST_Ceilings },
        { RetrievalCategory.InstancedCeilingType, BuiltInCategory.OST_Ceilings },
        { RetrievalCategory.InstancedRoofType, BuiltInCategory.OST_Roofs },
        { RetrievalCategory.LocalDoorType, BuiltInCategory.OST_Doors },
        { RetrievalCategory.InstancedDoorType, BuiltInCategory.OST_Doors },
        { RetrievalCategory.LocalWindowType, BuiltInCategory.OST_Windows },
        { RetrievalCategory.InstancedWindowType, BuiltInCategory.OST_Windows },
        { RetrievalCategory.InstancedLocalPartMaterial, BuiltInCategory.OST_Parts },
        { RetrievalCategory.LocalArcProfile, BuiltInCategory.OST_ArcWallRectProfile },
        { RetrievalCategory.LocalCornerProfile, BuiltInCategory.OST_CornerWallRectProfile }
    };

    /// <summary>
    /// Maps TLLayerFunction to Revit's MaterialFunctionAssignment
    /// </summary>
    public static MaterialFunctionAssignment GetRevitFunctionAssignment(this TLLayerFunction function)
        => function switch
        {
            TLLayerFunction.Structure => MaterialFunctionAssignment.Structure,
            TLLayerFunction.Insulation => MaterialFunctionAssignment.Insulation,
            TLLayerFunction.Coating => MaterialFunctionAssignment.Finish2,
            TLLayerFunction.Substrate => MaterialFunctionAssignment.Substrate,
            TLLayerFunction.Air => MaterialFunctionAssignment.Membrane,
            TLLayerFunction.Finish => MaterialFunctionAssignment.Finish1,
            _ => MaterialFunctionAssignment.Finish2,
        };

    /// <summary>
    /// Several retrieval categories share one Revit category, such as Wall, CurtainWall and
    /// WallFinish all mapping to OST_Walls. The set keeps one copy of each, and INVALID is dropped,
    /// so empty or None-only input gives an empty set.
    /// </summary>
    public static HashSet<BuiltInCategory> GetRevitCategories(this IEnumerable<RetrievalCategory> retrievalCategories)
    {
        // A new set is built on every call, so the caller owns the result and may change it
        // without affecting the dictionary or other callers.
        HashSet<BuiltInCategory> categories = new HashSet<BuiltInCategory>();

        // The input is enumerated once. A null sequence makes the foreach throw before any lookup
        // is done.
        foreach (var category in retrievalCategories)
        {
            // The indexer throws KeyNotFoundException for a RetrievalCategory value that has no
            // entry in CategoryToRevitCategory. Any new enum member therefore needs an entry in
            // the dictionary before it is passed here.
            var revitCategory = CategoryToRevitCategory[category];
            // INVALID entries, such as those for None, Area, Category and LocalView, are skipped.
            // A value already in the set is not added again. For example, Floor, Slab and Area
            // give OST_Floors, then OST_Floors again, which is skipped, then INVALID, which is
            // dropped, so the result is just OST_Floors.
            if (revitCategory != BuiltInCategory.INVALID && !categories.Contains(revitCategory))
            {
                // Add runs only for a value not yet in the set, so the set keeps one copy of each
                // Revit category.
                categories.Add(revitCategory);
            }
        }

        // A HashSet has no defined order, so callers should not rely on the categories coming back
        // in the order of the input.
        return categories;
    }
}
