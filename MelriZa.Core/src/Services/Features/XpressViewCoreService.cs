/*
 * Drives a room-based build tool: it fills the option lists from the host model, keeps each listed
 * room's choices in step with them, retrieves rooms, and runs the build steps. SetInitialValues
 * creates fresh wall parameters and default modes; SetCollections then refreshes every option list
 * in App.ParametersManager.Storage and selects the first entry wherever a choice is empty.
 * RetrieveRooms fills the list control by picking, by filtering or from supplied items.
 * BuildArchitecture queues the host operations with counted progress. ExportData and ImportData
 * round-trip the settings and room items through a file, and ImportData re-applies the drop-down
 * templates before it replaces the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.IO;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;
using MelriZa.Services.Lists;

namespace MelriZa.Services.Features
{
    /// <summary>
    /// T must be a list item that can be built with new(). Many calls cast the list service and its
    /// items to RoomItem, so the room-specific members are reachable only when T is RoomItem.
    /// </summary>
    public class XpressViewCoreService<T> : BaseViewCoreService, IMainControlCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// The view owns both the option data (view.Data) and the list control whose items these
        /// methods read and change.
        /// </summary>
        private readonly IXpressView<T> view;
        /// <summary>
        /// Taken once, in the constructor, from view.ListControl.Service, so the build lambdas use
        /// the service that existed at construction time.
        /// </summary>
        private readonly ListControlCoreService<T> listService;
        /// <summary>
        /// Comes from the app's operation initializer. It carries out every host-side build step
        /// queued by BuildArchitecture.
        /// </summary>
        public readonly IBuildModelOperation<T> buildModelOperation;

        public XpressViewCoreService(IApp app, IXpressView<T> xpressView) : base(app)
        {
            this.view = xpressView;
            this.listService = view.ListControl.Service;

            this.buildModelOperation = app.OperationInitializer.InitializeHostOperation<IBuildModelOperation<T>, T>();
        }

        /// <summary>
        /// Sets the list caption, then creates new wall parameter objects before the mode setters
        /// run, so earlier parameter values do not survive a reset. Each mode setter also updates
        /// its drop-down template.
        /// </summary>
        public void SetInitialValues()
        {
            (view.ListControl as IListControl)?.SetListInitialValues(StatusStrings.Rooms, true);

            // Replaces the three wall parameter objects with new ones, so any UIName or level
            // chosen earlier is cleared here.
            InitializeParameters();

            SetRetrievalMode(RetrievalMode.Filtering);
            SetWallFinishMode(WallFinishMode.Compound);

            // The floor and ceiling limits start on different faces: floors use the core's
            // interior face and ceilings use the finish's interior face.
            SetFloorOutlineLimit(TLWallLocationLine.CoreFaceInterior);
            SetCeilingOutlineLimit(TLWallLocationLine.FinishFaceInterior);

            // With linked models off at the start, the first retrieval and option refresh look
            // only at the local model.
            view.Data.IncludeLinkedModels = false;
            view.Data.IsCreateContinuousWalls = true;
            view.Data.IsTypeRenamingAllowed = false;
            view.Data.IsJoinGeometryAllowed = true;
            view.Data.PreventCurtainWallOffset = false;
            view.Data.ShouldCreateParts = true;
        }

        public void ResetToInitialState()
        {
            // Values are restored before the window is resized, so the size change happens on a
            // view already holding its defaults.
            SetInitialValues();

            // Window size is restored only when the view has default settings and the state
            // manager exposes a main window. Otherwise only the values are reset.
            if (view.DefaultWindowSettings != null)
            {
                if (App.StateManager?.MainWindow != null)
                {
                    App.StateManager.MainWindow.Width = view.DefaultWindowSettings.WindowWidth;
                    App.StateManager.MainWindow.Height = view.DefaultWindowSettings.WindowHeight;
                }
            }
        }

        /// <summary>
        /// Rebuilds every choice list from the model and keeps existing selections unless
        /// selectFirstOrDefault is true. The main container is disabled for the whole refresh and
        /// enabled again when it ends, even if it throws.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false)
        {
            App.StateManager?.DisableMainContainer();
            try
            {

            // Lets the user see the linked-models option once collections have been loaded at
            // least once.
            view.Data.MakeLinkedModelsOptionAvailable = true;

            // Only instanced room levels are requested here. Types, materials and levels are
            // refreshed by the setters below, each of which calls its own retriever update because
            // update is true.
            var categories = new List<RetrievalCategory>()
            {
                RetrievalCategory.InstancedRoomsLevels,
            };

            // The linked-models flag decides whether linked models feed the shared collections
            // that SetRoomLevels and RoomItemsByFiltering read later.
            App.Retriever.UpdateCollectionsByCategories(categories, view.Data.IncludeLinkedModels);
            App.ParametersManager.UpdateGlobalParameters();

            // Order matters: the global parameters and levels must be set before the type and
            // material lists. SetItemsSelections reads those lists later, through FirstOrDefault,
            // to fill per-room choices.
            SetGlobalParameters(selectFirstOrDefault, update: true);
            SetLevels(selectFirstOrDefault, update: true);
            SetRoomLevels(selectFirstOrDefault, update: true);
            SetWallTypes(selectFirstOrDefault, update: true);
            SetMaterialNames(selectFirstOrDefault, update: true);
            SetFloorTypes(selectFirstOrDefault, update: true);
            SetCeilingTypes(selectFirstOrDefault, update: true);

            // Doors and windows share UpdateFrameTypes; the boolean picks doors (true) or windows
            // (false).
            SetDoorTypes(selectFirstOrDefault, update: true);
            SetWindowTypes(selectFirstOrDefault, update: true);

            }
            finally
            {
                // Runs even when a setter throws, so the main container is not left disabled.
                App.StateManager?.EnableMainContainer();
            }
        }

        /// <summary>
        /// Each of the four mode setters stores the value and then passes its enum name and the
        /// property name to the view. The matching drop-down then shows the current value,
        /// including values set by import.
        /// </summary>
        public void SetRetrievalMode(RetrievalMode mode)
        {
            view.Data.RetrievalMode = mode;
            view.ApplyMenuItemTemplateToDropDownButton(view.Data.RetrievalMode.ToString(), nameof(view.Data.RetrievalMode));
        }

        public void SetWallFinishMode(WallFinishMode mode)
        {
            view.Data.WallFinishMode = mode;
            view.ApplyMenuItemTemplateToDropDownButton(view.Data.WallFinishMode.ToString(), nameof(view.Data.WallFinishMode));
        }

        public void SetFloorOutlineLimit(TLWallLocationLine mode)
        {
            view.Data.FloorOutlineLimit = mode;
            view.ApplyMenuItemTemplateToDropDownButton(view.Data.FloorOutlineLimit.ToString(), nameof(view.Data.FloorOutlineLimit));
        }

        public void SetCeilingOutlineLimit(TLWallLocationLine mode)
        {
            view.Data.CeilingOutlineLimit = mode;
            view.ApplyMenuItemTemplateToDropDownButton(view.Data.CeilingOutlineLimit.ToString(), nameof(view.Data.CeilingOutlineLimit));
        }

        public void ExportToCSV()
        {
            // The boolean tells the export whether wall finishes are separate walls
            // (MultipleWalls) or part of compound walls.
            ExportItemsToCSV<T>(view.ListControl.Data, view.Data.WallFinishMode == WallFinishMode.MultipleWalls);
        }

        public void ExportData()
        {
            // Bundles the current option data with the listed rooms, so one file restores both the
            // settings and the list.
            var data = new XpressFileData()
            {
                XpressData = view.Data,
                RoomItems = view.ListControl.Data.ListedItems.ToList() as List<RoomItem>,
            };

            // The false argument is passed through to the local data handler unchanged.
            var exportResult = App.LocalDataHandler.SerializeFileInFolderStructure(false, data);
            // An aborted export returns without a dialog. Every other result, success or not,
            // shows its message and dialog type.
            if (exportResult.Result == OpResult.Aborted)
            {
                return;
            }

            App.DialogLauncher.ShowOkDialog(exportResult.Message, exportResult.DialogType);
        }

        public void ImportData()
        {
            var getDataResult = App.LocalDataHandler.DeserializeFileFromFolderStructure<XpressFileData>(false);
            // A failure shows its message. Cancel, or a result with no data, returns silently
            // without touching the current settings.
            if (getDataResult?.Result == OpResult.Failure)
            {
                App.DialogLauncher.ShowOkDialog(getDataResult.Message, getDataResult.DialogType);
                return;
            }

            if (getDataResult.Result == OpResult.Cancel || getDataResult.Data == null)
            {
                return;
            }

            // Copies the loaded values onto the existing data object instead of replacing it, so
            // anything bound to view.Data stays attached.
            view.Data.CopyPropertyValues(getDataResult.Data.XpressData);

            // Each mode is re-applied only to refresh its drop-down template; the values
            // themselves already came from the copy above.
            SetRetrievalMode(view.Data.RetrievalMode);
            SetWallFinishMode(view.Data.WallFinishMode);
            SetFloorOutlineLimit(view.Data.FloorOutlineLimit);
            SetCeilingOutlineLimit(view.Data.CeilingOutlineLimit);

            // Override replaces the list with the imported rooms, using the items branch of
            // RetrieveRooms, which calls FillList without sorting.
            RetrieveRooms(ListInteraction.Override, getDataResult.Data.RoomItems as ICollection<T>);
        }

        /// <summary>
        /// Three routes: supplied items are added, removed or filled directly; Picking mode lets
        /// the user pick in the host; otherwise rooms are filtered by the chosen room level. Only
        /// the filtering route reaches SetItemsSelections at the end, because every other route
        /// returns early.
        /// </summary>
        public void RetrieveRooms(ListInteraction listInteraction, ICollection<T> items = null)
        {
            // The three entries are passed to the list service in order: a progress status, no
            // success message (null), and the message shown when nothing is found. That last
            // message depends on whether linked models were searched.
            var operationMessages = new List<string>
            {
                StatusStrings.RetrievingElements,
                null,
                view.Data.IncludeLinkedModels ? NoRetrievedLinkedElementsMessage : NoRetrievedElementsMessage,
            };

            if (items != null)
            {
                // Additions and removals sort the list by id. The plain fill below keeps the order
                // of the supplied items.
                if (listInteraction == ListInteraction.Add)
                {
                    view.ListControl?.Service?.AddItemsToList(
                        operationMessages,
                        items,
                        sortById: true,
                        null,
                        ListLevel.None,
                        ListLevel.One);
                    return;
                }

                if (listInteraction == ListInteraction.Remove)
                {
                    view.ListControl?.Service?.RemoveItemsFromList(
                        operationMessages,
                        items,
                        sortById: true,
                        null,
                        false,
                        ListLevel.One);
                    return;
                }

                // Any interaction other than Add or Remove, such as Override from ImportData,
                // replaces the whole list with the supplied items.
                view.ListControl?.Service?.FillList(
                    operationMessages,
                    items,
                    sortById: false,
                    null,
                    ListLevel.None);
                return;
            }

            if (view.Data.RetrievalMode == RetrievalMode.Picking)
            {
                // Override maps to ListLevel.None and Add or Remove to ListLevel.Undefined. The
                // list service receives both this level and ListLevel.One.
                var listLevel = listInteraction == ListInteraction.Override ? ListLevel.None : ListLevel.Undefined;
                // The retrieval lambda runs inside the list service, so the room level and linked
                // flag are read when picking starts, not when this call is made.
                view.ListControl?.Service?.PickItemsAndEditList(
                    operationMessages,
                    retrievalFunction: () => App.Retriever.RoomItemsByPicking<T>(view.Data.RoomLevelName, listInteraction, view.Data.IncludeLinkedModels),
                    listInteraction,
                    sortById: true,
                    null,
                    listLevel,
                    ListLevel.One);
                return;
            }
            else
            {
                if (listInteraction == ListInteraction.Add)
                {
                    view.ListControl?.Service?.AddItemsToListByFunction(
                        operationMessages,
                        getAdditionalItems: () => App.Retriever.RoomItemsByFiltering<T>(view.Data.RoomLevelName, view.Data.IncludeLinkedModels),
                        sortById: true,
                        null,
                        ListLevel.None,
                        ListLevel.One);
                }
                else if (listInteraction == ListInteraction.Remove)
                {
                    // The first argument is true when the room level is Level_AllLevels, the first
                    // entry that SetRoomLevels puts in the list. Rooms are then matched on their
                    // level name, read through GetRoomLevelName, against the chosen level name.
                    view.ListControl?.Service?.RemoveItemsFromListByValueOfFunction(
                        view.Data.RoomLevelName == GeneralStrings.Level_AllLevels,
                        App.Retriever.GetRoomLevelName<T>,
                        view.Data.RoomLevelName,
                        null,
                        false,
                        false,
                        ListLevel.One);
                }
                else
                {
                    // Without items, every interaction other than Add or Remove fills the list
                    // afresh from the filter, unsorted.
                    view.ListControl?.Service?.FillListByFunction(
                        operationMessages,
                        getFillingItems: () => App.Retriever.RoomItemsByFiltering<T>(view.Data.RoomLevelName, view.Data.IncludeLinkedModels),
                        sortById: false,
                        null,
                        ListLevel.One);
                }
            }

            // Only newly filtered rooms reach this point. It gives them global parameter names and
            // type and material defaults wherever they are still null.
            SetItemsSelections(selectFirstOrDefault: false);
        }

        public void BuildArchitecture()
        {
            // The three entries are passed to the list service in order: a progress status, the
            // text for built rooms, and the message shown when nothing can be built.
            var operationMessages = new List<string> 
            {
                StatusStrings.BuildingWalls,
                MessageStrings.MessagePart_BuiltRooms,
                MessageStrings.NoPossibleArchitectureToBuild,
            };

            // Each entry pairs a build step with its status text. Walls always come first and act
            // on the checked rooms; the later steps receive only the data and the list service.
            var actionsDict = new Dictionary<Action, string>()
            {
                { () => buildModelOperation.BuildWalls(view.ListControl.Data.CheckedListedItems as ICollection<RoomItem>, view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingWalls },
            };

            // The first argument is false only when finishes are separate walls and floors reach
            // the finish face. For example, MultipleWalls with FinishFaceInterior gives false,
            // while Compound with FinishFaceInterior gives true.
            var floorOperation = new KeyValuePair<Action, string>(() => buildModelOperation.BuildFloors(!(view.Data.WallFinishMode == WallFinishMode.MultipleWalls && view.Data.FloorOutlineLimit == TLWallLocationLine.FinishFaceInterior), view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingFloors);
            KeyValuePair<Action, string> buildFinishOperation;

            // Separate finish walls are built by BuildFinishingWalls; otherwise the finish is
            // applied to the existing walls by BuildFinishToWalls.
            if (view.Data.WallFinishMode == WallFinishMode.MultipleWalls)
            {
                buildFinishOperation = new KeyValuePair<Action, string>(() => buildModelOperation.BuildFinishingWalls(view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingFinishes);
            }
            else
            {
                buildFinishOperation = new KeyValuePair<Action, string>(() => buildModelOperation.BuildFinishToWalls(view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingFinishes);
            }

            // Sets the order of entries: floors are added before finishes unless floors are
            // limited to the finish face, in which case finishes are added first, before the
            // floors that are bounded by them.
            if (view.Data.FloorOutlineLimit != TLWallLocationLine.FinishFaceInterior)
            {
                actionsDict.Add(floorOperation.Key, floorOperation.Value);
                actionsDict.Add(buildFinishOperation.Key, buildFinishOperation.Value);
            }
            else
            {
                actionsDict.Add(buildFinishOperation.Key, buildFinishOperation.Value);
                actionsDict.Add(floorOperation.Key, floorOperation.Value);
            }

            // Ceilings use the same flag as floors, driven by the floor outline limit, not by
            // CeilingOutlineLimit.
            actionsDict.Add(() => buildModelOperation.BuildCeilings(!(view.Data.WallFinishMode == WallFinishMode.MultipleWalls && view.Data.FloorOutlineLimit == TLWallLocationLine.FinishFaceInterior), view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingCeilings);
            actionsDict.Add(() => buildModelOperation.BuildDoors(view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingDoors);
            actionsDict.Add(() => buildModelOperation.BuildWindows(view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingWindows);
            actionsDict.Add(() => buildModelOperation.JoinGeometries(view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.JoiningElements);
            actionsDict.Add(() => buildModelOperation.BuildParts(view.Data, listService as ListControlCoreService<RoomItem>), StatusStrings.BuildingParts);

            // The final entry has an empty status. It sets the operation count to the number of
            // checked rooms once the build entries are listed.
            actionsDict.Add(() => SetOperationsCount(), string.Empty);

            // BuildArchitectureConsequence is passed as the callback to run after the counted
            // actions.
            view.ListControl?.Service.PerformMultipleActionsWithCountedOperations(operationMessages, actionsDict, BuildArchitectureConsequence);
        }

        /// <summary>
        /// Resets the operation count to zero and removes the child rows under each listed room,
        /// leaving only the top-level rooms.
        /// </summary>
        private void BuildArchitectureConsequence()
        {
            view.ListControl.Service.SetOperationsCount(0);

            foreach (var item in view.ListControl.Data.ListedItems)
            {
                if (item.Children?.Count > 0)
                {
                    item.Children.Clear();
                }
            }
        }

        private void SetOperationsCount()
        {
            // Every part of the chain is null-guarded, so a missing list, data or checked
            // collection gives a count of 0.
            view.ListControl.Service.SetOperationsCount(view.ListControl?.Data?.CheckedListedItems?.Count ?? 0);
        }

        /// <summary>
        /// When length global parameters exist, the first one fills each wall parameter name that
        /// is empty, or all three when selectFirstOrDefault is true. When none exist, the three
        /// parameters are switched off global use and their names are left as they were.
        /// </summary>
        private void SetGlobalParameters(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.ParametersManager.UpdateGlobalParameters();
            }

            if (App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                var globalParam = App.ParametersManager.Storage.AllLengthGlobalParameterNames.FirstOrDefault();

                if (selectFirstOrDefault || view.Data.WallHeightParam.UIName == null)
                {
                    view.Data.WallHeightParam.UIName = globalParam;
                }

                if (selectFirstOrDefault || view.Data.WallElevationParam.UIName == null)
                {
                    view.Data.WallElevationParam.UIName = globalParam;
                }

                if (selectFirstOrDefault || view.Data.LayerThicknessParam.UIName == null)
                {
                    view.Data.LayerThicknessParam.UIName = globalParam;
                }
            }
            else
            {
                // With no global length parameters there is nothing to bind to, so each wall
                // parameter stops being global.
                view.Data.WallHeightParam.IsGlobal = false;
                view.Data.WallElevationParam.IsGlobal = false;
                view.Data.LayerThicknessParam.IsGlobal = false;
            }
        }

        private void SetLevels(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalLevels();
            }

            // One fetch of local level names feeds two lists, each with its own sentinel entry
            // first.
            var localLevels = App.Retriever.GetLocalLevelNames();

            var localTopLevelNames = new ObservableCollection<string>()
            {
                GeneralStrings.Level_Above
            };

            localTopLevelNames.AddRange(localLevels);
            // Level_Above is always first, so a wall height with no level chosen defaults to that
            // sentinel and not to a real level.
            App.ParametersManager.Storage.LocalTopLevelNames = localTopLevelNames;

            if (selectFirstOrDefault || view.Data.WallHeightParam.LevelName == null)
            {
                view.Data.WallHeightParam.LevelName = App.ParametersManager.Storage.LocalTopLevelNames.FirstOrDefault();
            }

            var referenceRoomLevelNames = new ObservableCollection<string>()
            {
                GeneralStrings.Level_RoomLevel
            };

            referenceRoomLevelNames.AddRange(localLevels);
            // No selection is set from this list here; only the stored options change.
            App.ParametersManager.Storage.ReferenceRoomLevelNames = referenceRoomLevelNames;
        }

        private void SetRoomLevels(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateRoomLevels(view.Data.IncludeLinkedModels);
            }

            // Level_AllLevels always leads, so an empty room level defaults to all levels.
            // RetrieveRooms compares against this value when removing rooms.
            var roomLevels = new ObservableCollection<string>()
            {
                GeneralStrings.Level_AllLevels
            };

            roomLevels.AddRange(App.Retriever.GetRoomLevelNames());
            App.ParametersManager.Storage.RoomLevelNames = roomLevels;

            if (selectFirstOrDefault || view.Data.RoomLevelName == null)
            {
                view.Data.RoomLevelName = App.ParametersManager.Storage.RoomLevelNames.FirstOrDefault();
            }
        }

        /// <summary>
        /// Like the other type setters, it rebuilds the option list with a None sentinel first and
        /// stores it. Empty choices default to that sentinel, because FirstOrDefault returns the
        /// first entry.
        /// </summary>
        private void SetWallTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalWallTypesData();
            }

            var localWallTypeNames = new ObservableCollection<string>()
            {
                GeneralStrings.None
            };

            localWallTypeNames.AddRange(App.Retriever.GetLocalFamilyPlusWallTypeNames());

            App.ParametersManager.Storage.LocalWallTypeNames = localWallTypeNames;

            // The general and external wall types are both set here. Per-room wall types are set
            // in the loop below.
            if (selectFirstOrDefault || view.Data.WallTypeName == null)
            {
                view.Data.WallTypeName = App.ParametersManager.Storage.LocalWallTypeNames.FirstOrDefault();
            }

            if (selectFirstOrDefault || view.Data.ExternalWallTypeName == null)
            {
                view.Data.ExternalWallTypeName = App.ParametersManager.Storage.LocalWallTypeNames.FirstOrDefault();
            }

            // Each listed item is cast to RoomItem before its wall type is read or set.
            foreach (var baseItem in view.ListControl.Data.ListedItems)
            {
                var item = baseItem as RoomItem;

                if (selectFirstOrDefault || item.WallTypeName == null)
                {
                    item.WallTypeName = App.ParametersManager.Storage.LocalWallTypeNames.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Protected, unlike its sibling setters. The external material and each room's inner
        /// finish material default to the None entry.
        /// </summary>
        protected void SetMaterialNames(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalMaterials();
            }

            var localMaterialNames = new ObservableCollection<string>()
            {
                GeneralStrings.None
            };

            localMaterialNames.AddRange(App.Retriever.GetLocalMaterialNames());

            App.ParametersManager.Storage.LocalMaterialNames = localMaterialNames;

            if (selectFirstOrDefault || view.Data.ExternalMaterialName == null)
            {
                view.Data.ExternalMaterialName = App.ParametersManager.Storage.LocalMaterialNames.FirstOrDefault();
            }

            foreach (var baseItem in view.ListControl.Data.ListedItems)
            {
                var item = baseItem as RoomItem;

                if (selectFirstOrDefault || item.InnerFinishMaterialName == null)
                {
                    item.InnerFinishMaterialName = App.ParametersManager.Storage.LocalMaterialNames.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Floor types exist only per room; there is no view-level floor choice to default.
        /// </summary>
        private void SetFloorTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalFloorTypes();
            }

            var localFloorTypeNames = new ObservableCollection<string>()
            {
                GeneralStrings.None
            };

            localFloorTypeNames.AddRange(App.Retriever.GetLocalFamilyPlusFloorTypeNames());
            App.ParametersManager.Storage.LocalFloorTypeNames = localFloorTypeNames;

            foreach (var baseItem in view.ListControl.Data.ListedItems)
            {
                var item = baseItem as RoomItem;

                if (selectFirstOrDefault || item.FloorTypeName == null)
                {
                    item.FloorTypeName = App.ParametersManager.Storage.LocalFloorTypeNames.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Ceiling types use UpdateCeilingTypes, while the other type setters use an UpdateLocal…
        /// method.
        /// </summary>
        private void SetCeilingTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateCeilingTypes();
            }

            var localCeilingTypeNames = new ObservableCollection<string>()
            {
                GeneralStrings.None
            };

            localCeilingTypeNames.AddRange(App.Retriever.GetLocalFamilyPlusCeilingTypeNames());
            App.ParametersManager.Storage.LocalCeilingTypeNames = localCeilingTypeNames;

            foreach (var baseItem in view.ListControl.Data.ListedItems)
            {
                var item = baseItem as RoomItem;

                if (selectFirstOrDefault || item.CeilingTypeName == null)
                {
                    item.CeilingTypeName = App.ParametersManager.Storage.LocalCeilingTypeNames.FirstOrDefault();
                }
            }
        }

        private void SetDoorTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateFrameTypes(true);
            }

            // Doors get two sentinels, None and then Type_Any; a default choice picks None because
            // it comes first.
            var localDoorTypeNames = new ObservableCollection<string>()
            {
                GeneralStrings.None,
                GeneralStrings.Type_Any
            };

            localDoorTypeNames.AddRange(App.Retriever.GetLocalFrameTypeNames(true));
            App.ParametersManager.Storage.LocalDoorTypeNames = localDoorTypeNames;

            foreach (var baseItem in view.ListControl.Data.ListedItems)
            {
                var item = baseItem as RoomItem;

                if (selectFirstOrDefault || item.DoorTypeName == null)
                {
                    item.DoorTypeName = App.ParametersManager.Storage.LocalDoorTypeNames.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Windows get only the None sentinel, unlike doors, which also offer Type_Any.
        /// </summary>
        private void SetWindowTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateFrameTypes(false);
            }

            var localWindowTypeNames = new ObservableCollection<string>()
            {
                GeneralStrings.None
            };

            localWindowTypeNames.AddRange(App.Retriever.GetLocalFrameTypeNames(false));
            App.ParametersManager.Storage.LocalWindowTypeNames = localWindowTypeNames;

            foreach (var baseItem in view.ListControl.Data.ListedItems)
            {
                var item = baseItem as RoomItem;

                if (selectFirstOrDefault || item.WindowTypeName == null)
                {
                    item.WindowTypeName = App.ParametersManager.Storage.LocalWindowTypeNames.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Fills per-room choices: the nine parameter names take the first length global parameter
        /// when one exists, and all six type and material names take the first entry of their
        /// stored option lists. These lists must already be set by SetCollections, or
        /// FirstOrDefault runs on whatever the storage holds.
        /// </summary>
        private void SetItemsSelections(bool selectFirstOrDefault = false)
        {
            // Stays null when there are no length global parameters; that sends every room to the
            // branch that turns its parameters off global use.
            string globalParam = null;
            if (App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                globalParam = App.ParametersManager.Storage.AllLengthGlobalParameterNames?.FirstOrDefault();
            }

            foreach (var baseItem in view.ListControl.Data.ListedItems)
            {
                var item = baseItem as RoomItem;

                // A name is written only when it is empty, or for every parameter when
                // selectFirstOrDefault is true. Names already chosen by the user are kept.
                if (globalParam != null)
                {
                    if (selectFirstOrDefault || item.FinishThicknessParam.UIName == null)
                    {
                        item.FinishThicknessParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.FloorElevationParam.UIName == null)
                    {
                        item.FloorElevationParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.FloorOutlineOffsetParam.UIName == null)
                    {
                        item.FloorOutlineOffsetParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.CeilingElevationParam.UIName == null)
                    {
                        item.CeilingElevationParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.CeilingOutlineOffsetParam.UIName == null)
                    {
                        item.CeilingOutlineOffsetParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.DoorElevationParam.UIName == null)
                    {
                        item.DoorElevationParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.DoorHorizontalOffsetParam.UIName == null)
                    {
                        item.DoorHorizontalOffsetParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.WindowElevationParam.UIName == null)
                    {
                        item.WindowElevationParam.UIName = globalParam;
                    }

                    if (selectFirstOrDefault || item.WindowHorizontalOffsetParam.UIName == null)
                    {
                        item.WindowHorizontalOffsetParam.UIName = globalParam;
                    }
                }
                else
                {
                    // With no global parameter to bind to, all nine room parameters stop being
                    // global, and their names are left unchanged.
                    item.FinishThicknessParam.IsGlobal = false;

                    item.FloorElevationParam.IsGlobal = false;
                    item.FloorOutlineOffsetParam.IsGlobal = false;

                    item.CeilingElevationParam.IsGlobal = false;
                    item.CeilingOutlineOffsetParam.IsGlobal = false;

                    item.DoorElevationParam.IsGlobal = false;
                    item.DoorHorizontalOffsetParam.IsGlobal = false;

                    item.WindowElevationParam.IsGlobal = false;
                    item.WindowHorizontalOffsetParam.IsGlobal = false;
                }

                // These defaults run in either branch and fall back to the first option entry,
                // which is the None sentinel for each list.
                if (selectFirstOrDefault || item.InnerFinishMaterialName == null)
                {
                    item.InnerFinishMaterialName = App.ParametersManager.Storage.LocalMaterialNames.FirstOrDefault();
                }

                if (selectFirstOrDefault || item.WallTypeName == null)
                {
                    item.WallTypeName = App.ParametersManager.Storage.LocalWallTypeNames.FirstOrDefault();
                }

                if (selectFirstOrDefault || item.FloorTypeName == null)
                {
                    item.FloorTypeName = App.ParametersManager.Storage.LocalFloorTypeNames.FirstOrDefault();
                }

                if (selectFirstOrDefault || item.CeilingTypeName == null)
                {
                    item.CeilingTypeName = App.ParametersManager.Storage.LocalCeilingTypeNames.FirstOrDefault();
                }

                if (selectFirstOrDefault || item.DoorTypeName == null)
                {
                    item.DoorTypeName = App.ParametersManager.Storage.LocalDoorTypeNames.FirstOrDefault();
                }

                if (selectFirstOrDefault || item.WindowTypeName == null)
                {
                    item.WindowTypeName = App.ParametersManager.Storage.LocalWindowTypeNames.FirstOrDefault();
                }
            }
        }

        private void InitializeParameters()
        {
            // Defaults in millimetres: wall height 3000, locked to a level through the retriever;
            // elevation 0 and any number; layer thickness 10 and it must be positive.
            view.Data.WallHeightParam = ParamsFactory.CreateMillimeterLockToLevelParam(App.Retriever, 3000, ValueRequirement.Number);
            // default(IDataRetriever) is null, so the elevation parameter is created without a
            // retriever, unlike the other two.
            view.Data.WallElevationParam = ParamsFactory.CreateMillimeterParam(default(IDataRetriever), 0, ValueRequirement.Number);
            view.Data.LayerThicknessParam = ParamsFactory.CreateMillimeterParam(App.Retriever, 10, ValueRequirement.Positive);
        }
    }
}
