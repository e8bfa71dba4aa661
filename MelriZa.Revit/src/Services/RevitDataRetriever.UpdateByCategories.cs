/*
 * Rebuilds the retriever's cached collections for a requested set of retrieval categories, read
 * from the active document. UpdateCollectionsByCategories clears all collections and refreshes the
 * model's category list. It then maps the request to Revit categories and fetches a single
 * ElementsCollection of local elements, element types and linked elements. Each requested category
 * filters that one collection and writes an ordered result into storage. Most branches assign a
 * whole storage collection, while the wall-boundary, column, framing and profile branches append.
 * Where two branches write the same target, the order of the input sequence decides the final
 * contents.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;


using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Data;

namespace MelriZa.Services;
public partial class RevitDataRetriever : IDataRetriever
{
    /// <summary>
    /// Linked elements are only considered in the branches that test includeLinkedModels; every
    /// other branch reads local elements or local element types only, whatever the flag says.
    /// </summary>
    public void UpdateCollectionsByCategories(IEnumerable<RetrievalCategory> retrievalCategories, bool includeLinkedModels)
    {
        // A null request returns before anything is cleared, so earlier results stay in storage;
        // an empty sequence still clears, refreshes categories and queries, but the loop then
        // writes nothing.
        if (retrievalCategories == null)
            return;

        // Runs before any branch, so the branches that append with AddRange build on whatever
        // state this call leaves, not on results from an earlier update.
        ClearAllCollections();

        // The model's category names and ids, which the category lists and name lookups read.
        app.GetDocument()?.SetAllModelCategories();

        // Only the Revit categories mapped from the request go into the document query below, so
        // each branch sees only elements of categories that were asked for.
        var revitCategories = retrievalCategories.GetRevitCategories();

        // Fetched once for all branches; when there is no document this is null, and the ?. chains
        // below then hand null or empty sequences to the ordering helpers.
        ElementsCollection? elementsCollection =
            app.GetDocument()?
            .GetElementsCollectionByModelCategories(
                revitCategories.ToList());

        foreach (RetrievalCategory retrievalCategory in retrievalCategories)
        {
            // The Category branch reads from the model categories refreshed above rather than from
            // elementsCollection.
            if (retrievalCategory == RetrievalCategory.Category)
                app.ParametersManager.Storage.CategoryNames
                    = GetModelCategoriesNames(false);
            else if (retrievalCategory == RetrievalCategory.LocalLevel)
            {
                // Levels come from the local model only.
                IEnumerable<Level>? levels = elementsCollection?.LocalElements?.OfType<Level>();
                storage.LocalLevels
                    = GetOrderedLevels(levels);
            }
            else if (retrievalCategory == RetrievalCategory.RoomLevel)
            {
                // A HashSet keeps a room once if the same Room object is reached twice; rooms
                // whose Location is null are dropped before ordering.
                HashSet<Room> rooms = [];

                rooms.AddRange(elementsCollection?.LocalElements?
                    .OfType<Room>()
                    .Where(r => r.Location != null));

                if (includeLinkedModels)
                    rooms.AddRange(elementsCollection?.LinkedElements?
                        .OfType<Room>()
                        .Where(r => r.Location != null));

                storage.RoomLevels
                    = GetOrderedRoomLevels(
                        rooms);
            }
            else if (retrievalCategory == RetrievalCategory.LocalView)
            {
                // Does not use elementsCollection; it refreshes import instances filtered by the
                // "dwg" string.
                UpdateImportInstances("dwg", includeLinkedModels);
            }
            else if (retrievalCategory == RetrievalCategory.LocalWallType)
            {
                IEnumerable<WallType>? wallTypes = elementsCollection?.LocalElementTypes.OfType<WallType>();
                storage.LocalWallTypesData
                    = GetOrderedWallTypesData(wallTypes);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedWallType)
            {
                // Walls and face walls are gathered into a set, so a repeated element is counted
                // once before its types are ordered.
                HashSet<Element> wallsAndCurtainsElems = [];

                wallsAndCurtainsElems.AddRange(elementsCollection?.LocalElements?
                    .Where(e => e is Wall || e is FaceWall));

                if (includeLinkedModels)
                    wallsAndCurtainsElems.AddRange(elementsCollection?.LinkedElements?
                        .Where(e => e is Wall || e is FaceWall));

                storage.InstancedWallTypes
                    = GetOrderedInstancedWallAndCurtainTypes(
                        wallsAndCurtainsElems,
                        true);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedBoundaryType)
            {
                // Unlike the set above, a List keeps repeated elements; the ?? fallback gives
                // AddRange an empty sequence when either source is null.
                List<Element> wallsAndCurtains = [];

                wallsAndCurtains.AddRange(elementsCollection?.LocalElements?
                    .Where(e => e is Wall || e is FaceWall) ?? Enumerable.Empty<Element>());

                if (includeLinkedModels)
                    wallsAndCurtains.AddRange(elementsCollection?.LinkedElements?
                        .Where(e => e is Wall || e is FaceWall) ?? Enumerable.Empty<Element>());

                // The same set of basic wall types is appended to both InstancedWallTypes and
                // InstancedBoundaryTypes, so boundary types include these wall types; an
                // InstancedWallType entry enumerated later replaces InstancedWallTypes by
                // assignment.
                HashSet<WallType> instancedWallTypes
                    = GetOrderedInstancedBasicWallTypes(
                        wallsAndCurtains,
                        false);

                storage.InstancedWallTypes
                    .AddRange(instancedWallTypes);

                storage.InstancedBoundaryTypes
                    .AddRange(instancedWallTypes);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedBoundaryType_Column)
            {
                // Columns are matched by the OST_Columns built-in category; note LocalElements is
                // used without ?. here, unlike the linked branch.
                List<Element> columns = [];

                columns.AddRange(elementsCollection?.LocalElements
                    .Where(e => e.IsElementFromCategory(BuiltInCategory.OST_Columns)) ?? Enumerable.Empty<Element>());

                if (includeLinkedModels)
                    columns.AddRange(elementsCollection?.LinkedElements?
                        .Where(e => e.IsElementFromCategory(BuiltInCategory.OST_Columns)) ?? Enumerable.Empty<Element>());

                // Appends, so column types sit in InstancedBoundaryTypes next to any wall,
                // structural column and framing types added by the other boundary branches.
                storage.InstancedBoundaryTypes
                    .AddRange(
                        GetOrderedInstancedTypes<
                            ElementType,
                            Element>(columns));
            }
            else if (retrievalCategory == RetrievalCategory.InstancedBoundaryType_StructuralColumn)
            {
                // Same pattern as columns, but for OST_StructuralColumns.
                List<Element> structuralColumns = [];

                structuralColumns.AddRange(elementsCollection?.LocalElements
                    .Where(e => e.IsElementFromCategory(BuiltInCategory.OST_StructuralColumns)) ?? Enumerable.Empty<Element>());

                if (includeLinkedModels)
                    structuralColumns.AddRange(elementsCollection?.LinkedElements?
                        .Where(e => e.IsElementFromCategory(BuiltInCategory.OST_StructuralColumns)) ?? Enumerable.Empty<Element>());

                storage.InstancedBoundaryTypes
                    .AddRange(
                        GetOrderedInstancedTypes<
                            ElementType,
                            Element>(structuralColumns));
            }
            else if (retrievalCategory == RetrievalCategory.InstancedBoundaryType_StructuralFraming)
            {
                // Same pattern again, for OST_StructuralFraming elements such as beams.
                List<Element> structuralFramings = [];

                structuralFramings.AddRange(elementsCollection?.LocalElements
                    .Where(e => e.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming)) ?? Enumerable.Empty<Element>());

                if (includeLinkedModels)
                    structuralFramings.AddRange(elementsCollection?.LinkedElements?
                        .Where(e => e.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming)) ?? Enumerable.Empty<Element>());

                storage.InstancedBoundaryTypes
                    .AddRange(
                        GetOrderedInstancedTypes<
                            ElementType,
                            Element>(structuralFramings));
            }
            else if (retrievalCategory == RetrievalCategory.LocalFloorType)
            {
                // Writes InstancedFloorTypes from local floor instances; the InstancedFloorType
                // branch assigns the same collection, so when both are requested the one
                // enumerated later wins.
                IEnumerable<Floor>? localFloors = elementsCollection?.LocalElements.OfType<Floor>();
                storage.InstancedFloorTypes
                    = GetOrderedInstancedTypes<
                        FloorType,
                        Floor>(localFloors);
            }
            else if (retrievalCategory == RetrievalCategory.LocalFamilyFloorType)
            {
                // Reads floor types themselves, including ones no floor uses, and stores them in
                // LocalFloorTypes.
                IEnumerable<FloorType>? floorTypes = elementsCollection?.LocalElementTypes.OfType<FloorType>();

                storage.LocalFloorTypes
                    = GetOrderedTypes<FloorType>(floorTypes);
            }
            else if (retrievalCategory == RetrievalCategory.LocalCeilingType)
            {
                // Ceiling types are taken from local element types, whether placed or not.
                IEnumerable<CeilingType>? ceilingTypes = elementsCollection?.LocalElementTypes.OfType<CeilingType>();
                storage.LocalCeilingTypes
                    = GetOrderedTypes<CeilingType>(ceilingTypes);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedFloorType)
            {
                // If LocalElements is null, instancedFloors stays null and the linked floors are
                // skipped as well, so null reaches the ordering helper.
                List<Floor>? instancedFloors = elementsCollection?.LocalElements?.OfType<Floor>().ToList();

                if (includeLinkedModels && instancedFloors != null)
                    instancedFloors.AddRange(elementsCollection?.LinkedElements?.OfType<Floor>());

                storage.InstancedFloorTypes
                    = GetOrderedInstancedTypes<
                        FloorType,
                        Floor>(instancedFloors);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedCeilingType)
            {
                // Same local-then-linked pattern as floors, typed to Ceiling and CeilingType.
                List<Ceiling>? instancedCeilings = elementsCollection?.LocalElements?.OfType<Ceiling>().ToList();

                if (includeLinkedModels && instancedCeilings != null)
                    instancedCeilings.AddRange(elementsCollection?.LinkedElements?.OfType<Ceiling>());

                storage.InstancedCeilingTypes
                    = GetOrderedInstancedTypes<
                        CeilingType,
                        Ceiling>(instancedCeilings);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedRoofType)
            {
                // RoofBase covers every roof element class, and their types are ordered as
                // RoofType.
                List<RoofBase>? roofs = elementsCollection?.LocalElements?.OfType<RoofBase>().ToList();

                if (includeLinkedModels && roofs != null)
                    roofs.AddRange(elementsCollection?.LinkedElements?.OfType<RoofBase>());

                storage.InstancedRoofTypes
                    = GetOrderedInstancedTypes<
                        RoofType,
                        RoofBase>(roofs);
            }
            else if (retrievalCategory == RetrievalCategory.LocalDoorType)
            {
                // Door types are family symbols in OST_Doors, cast to ElementType so the generic
                // ordering accepts them.
                IEnumerable<ElementType>? familyDoorTypes = elementsCollection?.LocalElementTypes.OfType<FamilySymbol>()
                    .Where(s => s.IsElementFromCategory(BuiltInCategory.OST_Doors))
                    .Select(s => (ElementType)s);

                storage.LocalDoorTypes = GetOrderedTypes<ElementType>(familyDoorTypes);
            }
            else if (retrievalCategory == RetrievalCategory.LocalWindowType)
            {
                // Same as doors, filtered to OST_Windows.
                IEnumerable<ElementType>? familyWindowTypes = elementsCollection?.LocalElementTypes.OfType<FamilySymbol>()
                    .Where(s => s.IsElementFromCategory(BuiltInCategory.OST_Windows))
                    .Select(s => (ElementType)s);

                storage.LocalWindowTypes = GetOrderedTypes<ElementType>(familyWindowTypes);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedDoorType)
            {
                // Placed doors are read from the local model only, even when includeLinkedModels
                // is true.
                IEnumerable<FamilyInstance>? familyDoorInstances = elementsCollection?.LocalElements.OfType<FamilyInstance>()
                    .Where(i => i.IsElementFromCategory(BuiltInCategory.OST_Doors));

                storage.InstancedDoorTypes
                    = GetOrderedInstancedTypes<
                        ElementType,
                        FamilyInstance>(familyDoorInstances);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedWindowType)
            {
                // Placed windows, local only, grouped by their ElementType like doors.
                IEnumerable<FamilyInstance>? familyWindowInstances = elementsCollection?.LocalElements.OfType<FamilyInstance>()
                    .Where(i => i.IsElementFromCategory(BuiltInCategory.OST_Windows));

                storage.InstancedWindowTypes
                    = GetOrderedInstancedTypes<
                        ElementType,
                        FamilyInstance>(familyWindowInstances);
            }
            else if (retrievalCategory == RetrievalCategory.InstancedLocalPartMaterial)
            {
                // Materials are gathered from local Part instances only.
                IEnumerable<Part>? localPartInstances = elementsCollection?.LocalElements.OfType<Part>();

                storage.InstancedLocalPartMaterials
                    = GetOrderedInstancedPartMaterials(localPartInstances);
            }
            else if (retrievalCategory == RetrievalCategory.LocalArcProfile)
            {
                // Profile branches append, so arc and corner profile types build up together in
                // LocalProfileTypes.
                IEnumerable<ElementType>? profileTypes =
                    elementsCollection?.LocalElementTypes?.Where(t =>
                    t.IsElementFromCategory(BuiltInCategory.OST_ArcWallRectProfile));

                storage.LocalProfileTypes.AddRange(
                    GetOrderedTypes<ElementType>(profileTypes));
            }
            else if (retrievalCategory == RetrievalCategory.LocalCornerProfile)
            {
                // Same as the arc branch, but for OST_CornerWallRectProfile.
                IEnumerable<ElementType>? profileTypes =
                    elementsCollection?.LocalElementTypes?.Where(t =>
                    t.IsElementFromCategory(BuiltInCategory.OST_CornerWallRectProfile));

                storage.LocalProfileTypes.AddRange(
                    GetOrderedTypes<ElementType>(profileTypes));
            }
            else if (retrievalCategory is RetrievalCategory.LocalCornices or RetrievalCategory.LocalReveals)
            {
                // Sweep and reveal types share LocalProfileTypes, appended like the profiles above.
                storage.LocalProfileTypes.AddRange(GetOrderedTypes<ElementType>(elementsCollection?.LocalElementTypes?.Where(t =>
                    t.IsElementFromCategory(Revit_EnumsExtensions.CategoryToRevitCategory[retrievalCategory]))));
            }
            else if (retrievalCategory == RetrievalCategory.LocalMaterial)
            {
                // Materials are read from LocalElements, not from the element types, and the
                // collection is replaced by assignment.
                storage.LocalMaterials = GetOrderedMaterials(elementsCollection?.LocalElements?.OfType<Material>());
            }
        }
    }
}
