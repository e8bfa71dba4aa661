/*
 * Implements a data retriever over a Revit application. The constructor keeps the app handle and
 * creates one element storage per retriever, and ClearAllCollections resets that storage by giving
 * each listed set a fresh, empty HashSet.
 */
using Autodesk.Revit.DB;

using System.Collections.Generic;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Model;
using MelriZa.Model.Data;

namespace MelriZa.Services
{
    public partial class RevitDataRetriever : IDataRetriever
    {
        private readonly IRevitApp app;

        /// <summary>
        /// Created once in the constructor and readonly, so every reset changes this same storage
        /// object instead of replacing it.
        /// </summary>
        private readonly CurrentElementsStorage storage;

        public RevitDataRetriever(IRevitApp app)
        {
            this.app = app;

            storage = new CurrentElementsStorage();
        }


        public void ClearAllCollections()
        {
            // Assigns new sets rather than calling Clear, so any reference to an earlier set taken
            // before this call still sees the old elements.
            storage.ImportInstances = new HashSet<ImportInstance>();
            storage.LocalLevels = new HashSet<Level>();
            storage.RoomLevels = new HashSet<Level>();
            storage.LocalWallTypesData = new HashSet<WallTypeData>();
            storage.InstancedWallTypes = new HashSet<WallType>();
            storage.InstancedBoundaryTypes = new HashSet<ElementType>();
            storage.LocalFloorTypes = new HashSet<FloorType>();
            storage.InstancedFloorTypes = new HashSet<FloorType>();
            storage.LocalCeilingTypes = new HashSet<CeilingType>();
            storage.InstancedCeilingTypes = new HashSet<CeilingType>();
            storage.InstancedRoofTypes = new HashSet<RoofType>();
            storage.LocalDoorTypes = new HashSet<ElementType>();
            storage.LocalWindowTypes = new HashSet<ElementType>();
            storage.InstancedDoorTypes = new HashSet<ElementType>();
            storage.InstancedWindowTypes = new HashSet<ElementType>();
            storage.LocalProfileTypes = new HashSet<ElementType>();
            storage.LocalMaterials = new HashSet<Material>();
            storage.InstancedLocalPartMaterials = new HashSet<Material>();
        }
    }
}
