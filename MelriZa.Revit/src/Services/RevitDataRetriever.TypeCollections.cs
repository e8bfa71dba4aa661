/*
 * Refreshes the type, material and name collections kept in `storage` from the document that
 * `app.GetDocument()` returns. Each Update method gathers elements by class or by category,
 * sometimes from linked models too. It passes them to ordering helpers kept elsewhere in the
 * partial class (`GetOrderedTypes`, `GetOrderedInstancedTypes`, `GetOrderedMaterials`,
 * `GetOrderedInstancedPartMaterials`), then either replaces a storage property or clears one and
 * appends to it. The Get...Names methods only read storage, so the matching collections must be
 * filled first; they flatten names into hash sets, which drops duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model;
using MelriZa.Model.Data;

namespace MelriZa.Services
{
    /// <summary>
    /// Implementation of IDataRetriever for Revit
    /// </summary>
    public partial class RevitDataRetriever : IDataRetriever
    {
        /// <summary>
        /// Updates boundary types
        /// </summary>
        /// <param name="includeLinkedModels">Whether to include linked files</param>
        public void UpdateInstancedBoundaryTypes(bool includeLinkedModels = false)
        {
            // The list is cleared and refilled rather than replaced. The four category blocks
            // below append to it in a fixed order: walls, architectural columns, structural
            // columns, structural framing.
            storage.InstancedBoundaryTypes?.Clear();
            // One query over all four categories lets each block below filter the same collection,
            // instead of querying the document once per category.
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>
            {
                Autodesk.Revit.DB.BuiltInCategory.OST_Walls,
                Autodesk.Revit.DB.BuiltInCategory.OST_Columns,
                Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns,
                Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming
            };

            // If no document is open this is null. The ?. and ?? Enumerable.Empty guards in each
            // block then leave that category's list empty instead of throwing while it is built.
            ElementsDataCollection elementsInTargetCategory = app.GetDocument()?.GetElementsDataCollectionByModelCategorie(builtInCategories, includeLinkedModels);

            // Local elements are always taken; linked ones are added only when includeLinkedModels
            // is true.
            List<ElementData<Autodesk.Revit.DB.Element>> walls = new List<ElementData<Autodesk.Revit.DB.Element>>();
            walls.AddRange(elementsInTargetCategory?.LocalElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_Walls)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());
            if (includeLinkedModels)
                walls.AddRange(elementsInTargetCategory?.LinkedElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_Walls)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());

            // `GetOrderedInstancedTypes` orders each category on its own before it is appended.
            // Any ordering therefore holds only within a category, and the groups follow the block
            // order, so every wall type precedes every column type.
            storage.InstancedBoundaryTypes.AddRange(
                GetOrderedInstancedTypes<Autodesk.Revit.DB.ElementType, Autodesk.Revit.DB.Element>(walls?.Select(d => d.Element)));

            List<ElementData<Autodesk.Revit.DB.Element>> columns = new List<ElementData<Autodesk.Revit.DB.Element>>();
            columns.AddRange(elementsInTargetCategory?.LocalElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_Columns)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());
            if (includeLinkedModels)
                columns.AddRange(elementsInTargetCategory?.LinkedElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_Columns)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());

            storage.InstancedBoundaryTypes.AddRange(
                GetOrderedInstancedTypes<Autodesk.Revit.DB.ElementType, Autodesk.Revit.DB.Element>(columns?.Select(d => d.Element)));

            List<ElementData<Autodesk.Revit.DB.Element>> structuralColumns = new List<ElementData<Autodesk.Revit.DB.Element>>();
            structuralColumns.AddRange(elementsInTargetCategory?.LocalElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());
            if (includeLinkedModels)
                structuralColumns.AddRange(elementsInTargetCategory?.LinkedElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());

            storage.InstancedBoundaryTypes.AddRange(
                GetOrderedInstancedTypes<Autodesk.Revit.DB.ElementType, Autodesk.Revit.DB.Element>(structuralColumns?.Select(d => d.Element)));

            List<ElementData<Autodesk.Revit.DB.Element>> structuralFraming = new List<ElementData<Autodesk.Revit.DB.Element>>();
            structuralFraming.AddRange(elementsInTargetCategory?.LocalElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());
            if (includeLinkedModels)
                structuralFraming.AddRange(elementsInTargetCategory?.LinkedElements?.Where(e => e.Element.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)) ?? Enumerable.Empty<ElementData<Autodesk.Revit.DB.Element>>());

            storage.InstancedBoundaryTypes.AddRange(
                GetOrderedInstancedTypes<Autodesk.Revit.DB.ElementType, Autodesk.Revit.DB.Element>(structuralFraming?.Select(d => d.Element)));
        }

        /// <summary>
        /// Updates local floor types
        /// </summary>
        public void UpdateLocalFloorTypes()
        {
            // No linked flag is passed, so only floor types defined in the current document are
            // read. A missing document hands null to `GetOrderedTypes`.
            var elementTypes = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.FloorType>();
            // This assigns a new collection, replacing the old reference; the boundary and profile
            // methods instead clear and append.
            storage.LocalFloorTypes = GetOrderedTypes(elementTypes);
        }

        /// <summary>
        /// Updates instanced floor types
        /// </summary>
        /// <param name="includeLinkedModels">Whether to include linked files</param>
        public void UpdateInstancedFloorTypes(bool includeLinkedModels = false)
        {
            // This reads placed floors, including linked ones on request, and resolves their
            // FloorType through `GetOrderedInstancedTypes`. The Floors branch of
            // `UpdateInstancedDividingElementTypes` writes the same property, so whichever call
            // runs last decides its content.
            var elementTypes = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.Floor>(includeLinkedModels);
            storage.InstancedFloorTypes = GetOrderedInstancedTypes<Autodesk.Revit.DB.FloorType, Autodesk.Revit.DB.Floor>(elementTypes);
        }

        /// <summary>
        /// Updates ceiling types
        /// </summary>
        public void UpdateCeilingTypes()
        {
            // Only ceiling types defined in the current document are read; linked models are not
            // searched.
            var elementTypes = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.CeilingType>();
            storage.LocalCeilingTypes = GetOrderedTypes(elementTypes);
        }

        /// <summary>
        /// Updates frame types
        /// </summary>
        /// <param name="isDoorsMode">Whether Doors mode, or not Windows</param>
        public void UpdateFrameTypes(bool isDoorsMode)
        {
            // One flag picks both the category filter and the storage property, so doors and
            // windows need separate calls to refresh both.
            Autodesk.Revit.DB.BuiltInCategory frameCategory = isDoorsMode ? Autodesk.Revit.DB.BuiltInCategory.OST_Doors : Autodesk.Revit.DB.BuiltInCategory.OST_Windows;
            // FamilySymbol yields loadable family types of every category, so the category filter
            // narrows them to door or window types. OfType<ElementType> gives the sequence the
            // element type that `GetOrderedTypes` is called with.
            var frameTypes = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.FamilySymbol>().Where(s => s.IsElementFromCategory(frameCategory)).OfType<Autodesk.Revit.DB.ElementType>();

            // Only the property for the chosen mode is replaced; the other keeps its previous
            // contents.
            if (isDoorsMode)
                storage.LocalDoorTypes = GetOrderedTypes(frameTypes);
            else
                storage.LocalWindowTypes = GetOrderedTypes(frameTypes);
        }

        /// <summary>
        /// Updates instanced frame types
        /// </summary>
        /// <param name="isDoorsMode">Whether Doors mode, or not Windows</param>
        public void UpdateInstancedFrameTypes(bool isDoorsMode)
        {
            Autodesk.Revit.DB.BuiltInCategory frameCategory = isDoorsMode ? Autodesk.Revit.DB.BuiltInCategory.OST_Doors : Autodesk.Revit.DB.BuiltInCategory.OST_Windows;
            // FamilyInstance means placed doors or windows, so only types that are actually used
            // end up in the instanced set. No linked flag is passed here, so only the current
            // document is searched.
            var frameInstances = app.GetDocument()?.GetElementsOfClass<
                Autodesk.Revit.DB.FamilyInstance>().Where(s => s.IsElementFromCategory(frameCategory));

            // The instanced sets are the ones GetInstancedFamilyPlusFrameTypeNames reads.
            if (isDoorsMode)
                storage.InstancedDoorTypes = GetOrderedInstancedTypes<Autodesk.Revit.DB.ElementType, Autodesk.Revit.DB.FamilyInstance>(frameInstances);
            else
                storage.InstancedWindowTypes = GetOrderedInstancedTypes<Autodesk.Revit.DB.ElementType, Autodesk.Revit.DB.FamilyInstance>(frameInstances);
        }

        /// <summary>
        /// Update profile types
        /// </summary>
        public void UpdateLocalProfileTypes()
        {
            // The list is cleared and refilled, beam profile types first and then column profile
            // types. If the property is null, the ?. calls leave it null and nothing is added.
            storage.LocalProfileTypes?.Clear();
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>
            {
                Autodesk.Revit.DB.BuiltInCategory.OST_BeamCutProfiles,
                Autodesk.Revit.DB.BuiltInCategory.OST_ColumnCutProfiles
            };

            // The false argument keeps the search local, and LocalElementTypes takes the types of
            // these categories rather than placed elements.
            var pairingTargets = app.GetDocument()?.GetElementsCollectionByModelCategories(builtInCategories, false)?.LocalElementTypes;

            // The same type collection is filtered twice, once per category, so each category is
            // ordered on its own before it is appended.
            var beamProfileTypes = pairingTargets?.Where(t => t.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_BeamCutProfiles));
            storage.LocalProfileTypes?.AddRange(GetOrderedTypes(beamProfileTypes));

            // Column profile types are appended after all beam profile types.
            var columnProfileTypes = pairingTargets?.Where(t => t.IsElementFromCategory(Autodesk.Revit.DB.BuiltInCategory.OST_ColumnCutProfiles));
            storage.LocalProfileTypes?.AddRange(GetOrderedTypes(columnProfileTypes));
        }

        /// <summary>
        /// Update instanced divider element types
        /// </summary>
        /// <param name="divindingCategoryMode">Type to update (which divider select)</param>
        /// <param name="includeLinkedModels">Whether to include linked files</param>
        public void UpdateInstancedDividingElementTypes(DividingCategoryMode divindingCategoryMode, bool includeLinkedModels = false)
        {

            // Each mode refreshes exactly one storage property and returns. Any mode other than
            // Ceiling, Floors or Roofs leaves storage unchanged.
            if (divindingCategoryMode == DividingCategoryMode.Ceiling)
            {
                var elementInstancesCeiling = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.Ceiling>(includeLinkedModels);
                storage.InstancedCeilingTypes = GetOrderedInstancedTypes<Autodesk.Revit.DB.CeilingType, Autodesk.Revit.DB.Ceiling>(elementInstancesCeiling);
                return;
            }

            if (divindingCategoryMode == DividingCategoryMode.Floors)
            {
                // This writes the same property as `UpdateInstancedFloorTypes` with the same
                // query, so either method can refresh it.
                var elementInstancesFloors = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.Floor>(includeLinkedModels);
                storage.InstancedFloorTypes = GetOrderedInstancedTypes<Autodesk.Revit.DB.FloorType, Autodesk.Revit.DB.Floor>(elementInstancesFloors);
                return;
            }

            if (divindingCategoryMode == DividingCategoryMode.Roofs)
            {
                // RoofBase covers footprint and extrusion roofs alike, so both kinds contribute
                // their RoofType.
                var elementInstancesBoundaries = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.RoofBase>(includeLinkedModels);
                storage.InstancedRoofTypes = GetOrderedInstancedTypes<Autodesk.Revit.DB.RoofType, Autodesk.Revit.DB.RoofBase>(elementInstancesBoundaries);
            }
        }

        /// <summary>
        /// Updates local materials
        /// </summary>
        public void UpdateLocalMaterials()
        {
            // This reads every material defined in the current document, whether or not any
            // element uses it, and replaces the stored collection.
            var materials = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.Material>();
            storage.LocalMaterials = GetOrderedMaterials(materials);
        }

        /// <summary>
        /// Updates instanced local part materials
        /// </summary>
        public void UpdateInstancedLocalPartMaterials()
        {
            // This reads Part elements in the current document only and hands them to
            // `GetOrderedInstancedPartMaterials`, which builds the stored material collection.
            var parts = app.GetDocument()?.GetElementsOfClass<Autodesk.Revit.DB.Part>();
            storage.InstancedLocalPartMaterials = GetOrderedInstancedPartMaterials(parts);
        }

        /// <summary>
        /// Gets import instance names
        /// </summary>
        /// <returns>Import instance names</returns>
        public HashSet<string> GetImportInstanceNames()
        {
            // The HashSet uses the default case-sensitive string comparer. Two imports whose
            // category name is "Plan" give one entry, while "Plan" and "plan" give two.
            HashSet<string> semiFinalCollection = new HashSet<string>();
            // Each name comes from the instance's Category, not from the instance itself.
            IEnumerable<string> importNames = storage.ImportInstances?.Select(i => i.Category.Name);
            foreach (var name in importNames)
            {
                semiFinalCollection.Add(name);
            }

            return semiFinalCollection;
        }

        /// <summary>
        /// Gets levels local
        /// </summary>
        /// <returns>Local levels</returns>
        public HashSet<string> GetLocalLevelNames()
        {
            // The set holds each distinct level name once, taken from the levels already stored.
            HashSet<string> semiFinalCollection = new HashSet<string>();
            IEnumerable<string> levels = storage.LocalLevels?.Select(l => l.Name);
            foreach (var name in levels)
            {
                semiFinalCollection.Add(name);
            }

            return semiFinalCollection;
        }

        /// <summary>
        /// Gets rooms' levels
        /// </summary>
        /// <returns>Room levels</returns>
        public HashSet<string> GetRoomLevelNames()
        {
            HashSet<string> semiFinalCollection = new HashSet<string>();
            // This reads RoomLevels, which is filled elsewhere, so the result reflects the last
            // refresh of that property, not the current document.
            IEnumerable<string> levels = storage.RoomLevels?.Select(l => l.Name);
            foreach (var name in levels)
            {
                semiFinalCollection.Add(name);
            }

            return semiFinalCollection;
        }

        /// <summary>
        /// Gets local family type names + wall type names
        /// </summary>
        /// <returns>Type names</returns>
        public HashSet<string> GetLocalFamilyPlusWallTypeNames()
        {
            // This reads LocalWallTypesData, which must be populated beforehand.
            HashSet<string> semiFinalCollection = new HashSet<string>();

            // `GetFamilyAndTypeNamesForElementTypes` returns key/value pairs, and only the keys
            // are kept as names. The wall types are taken from the WallType member of each stored
            // data item.
            var types = GetFamilyAndTypeNamesForElementTypes(storage.LocalWallTypesData.Select(d => d.WallType)).Select(t => t.Key);
            foreach (var t in types)
            {
                // Adding to the set removes repeated keys, so two wall types that map to the same
                // key give one entry.
                semiFinalCollection.Add(t);
            }

            return semiFinalCollection;
        }
    }
}
