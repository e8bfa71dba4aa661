/*
 * Groups sets of Revit levels, import instances, element types and materials by category. Each is
 * a HashSet, so an item appears at most once per set. No property has an initializer, so every set
 * is null until a caller assigns it. The wall entry holds WallTypeData, which defines no equality
 * of its own, so two entries with equal content can both stay in that set.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace MelriZa.Model.Data
{
    internal class CurrentElementsStorage
    {
        #region General
        internal HashSet<ImportInstance> ImportInstances { get; set; }
        internal HashSet<Level> LocalLevels { get; set; }
        internal HashSet<Level> RoomLevels { get; set; }
        #endregion

        #region Categories
        // Walls
        internal HashSet<WallTypeData> LocalWallTypesData { get; set; }
        internal HashSet<WallType> InstancedWallTypes { get; set; }

        // Floors
        internal HashSet<FloorType> LocalFloorTypes { get; set; }
        internal HashSet<FloorType> InstancedFloorTypes { get; set; }

        // Ceilings
        internal HashSet<CeilingType> LocalCeilingTypes { get; set; }
        internal HashSet<CeilingType> InstancedCeilingTypes { get; set; }

        // Roofs
        internal HashSet<RoofType> InstancedRoofTypes { get; set; }

        // Openings
        // Openings: General
        internal HashSet<ElementType> InstancedBoundaryTypes { get; set; }

        // Openings: Doors
        internal HashSet<ElementType> LocalDoorTypes { get; set; }
        /// <summary>
        /// Door and window sets are typed as plain ElementType, so the set type does not limit
        /// which category of type goes in.
        /// </summary>
        internal HashSet<ElementType> LocalWindowTypes { get; set; }
        internal HashSet<ElementType> InstancedDoorTypes { get; set; }
        internal HashSet<ElementType> InstancedWindowTypes { get; set; }

        // Foundations
        internal HashSet<ElementType> LocalProfileTypes { get; set; }
        
        // Shared
        internal HashSet<Material> LocalMaterials { get; set; }
        internal HashSet<Material> InstancedLocalPartMaterials { get; set; }
        #endregion
    }
}
