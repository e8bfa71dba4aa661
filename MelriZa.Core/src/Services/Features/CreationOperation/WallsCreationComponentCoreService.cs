/*
 * Backs a wall-creation panel that works over a list control. It sets default options and
 * parameter objects in component.Data and publishes level and wall-type name lists to
 * App.ParametersManager.Storage. It retrieves room separators into the list and creates walls
 * through a host walls operation along three paths, chosen by SourceElements and
 * CreationByRoomLinesMode. Each path hands a function to the list control's service to run, and
 * passes SetWallTypes(update: true) as the refresh to apply afterwards. SetCollections reads the
 * parameter objects that SetInitialValues creates, so SetInitialValues has to run first.
 */
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

namespace MelriZa.Services.Features.CreationOperation
{
    public class WallsCreationComponentCoreService<T> 
        : BaseViewCoreService, IOperationComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IWallsCreationComponent<T> component;
        private readonly IListControl<T> listControl;
        private readonly IDataRetriever retriever;
        private readonly IWallsOperation<T> wallsOperation;

        public WallsCreationComponentCoreService(IApp app, IWallsCreationComponent<T> component) : base(app)
        {
            this.component = component;
            // The list control is taken once, at construction; every retrieve and create call
            // reads its checked and listed items.
            listControl = component.OwnerListControl;

            retriever = app.Retriever;
            // The host operation is created for the same item type T that the list holds.
            wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            // Parameter objects are rebuilt before the option flags, so any previous values in
            // them are replaced.
            InitializeParameters();

            component.Data.PlacementMode = PlacementMode.Addition;
            component.Data.TargetSide = null;
            component.Data.CreationByRetrievalMode = CreationByRetrievalMode.Filtering;
            component.Data.CreationByRoomLinesMode = CreationByRoomLinesMode.InteriorSide;

            component.Data.LineType = LineType.ModelLine;
            component.Data.DeleteLinesAfterWallsCreation = false;

            component.Data.AdjustWallTypeToWidth = false;
            component.Data.IsLongestLineReference = false;
            component.Data.IsByAxis = false;
            component.Data.IsJoinGeometryAllowed = true;
            component.Data.IsJoinEndAllowed = true;
            component.Data.IsMiterJoinAllowed = true;

            component.Data.IsRoomBoundingAllowed = true;
            component.Data.IsCreateContinuousWalls = true;
            component.Data.CreateRoomsAfterwards = false;
            component.Data.AdjustWallTypeToFunction = false;

            // The prefix starts as a localized room word.
            component.Data.RoomPrefix = GeneralStrings.Value_Room;
        }

        /// <summary>
        /// These two categories match what SetLevels and SetWallTypes fill.
        /// </summary>
        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>()
            {
                RetrievalCategory.LocalLevels,
                RetrievalCategory.LocalWallTypes
            };
        }

        /// <summary>
        /// Defaults are no forced selection and no refresh from the model. The private setters
        /// default update to true, but this method always passes its own flag.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            SetGlobalParameters(selectFirstOrDefault, update);
            SetLevels(selectFirstOrDefault, update);
            SetWallTypes(selectFirstOrDefault, update);
        }

        public void SetPropertiesValueOfListingData()
        {
            // When ListingComponent is null, or GetData returns null, the linked-models option
            // stays unchanged.
            var data = ((IMainListOwnerUserControl<ElementItem>)component.ListOwner).ListingComponent?.GetData();

            if (data != null)
            {
                data.MakeLinkedModelsOptionAvailable = true;
            }
        }

        #region RETRIEVE METHODS
        public void RetrieveRoomSeparators()
        {
            // The list service receives these three strings by position. Here the middle entry
            // names room separators; the other calls put a count label or null there.
            var strings = new List<string>
            {
                StatusStrings.RetrievingElements, StatusStrings.RoomSeparators, NoRetrievedElementsMessage
            };

            // Separators are retrieved only from the currently checked items.
            listControl?.Service?.FillListByFunction(strings, () => RetrieveRoomLinesFunction(), false, null, ListLevel.Two, false);
        }
        #endregion RETRIEVE METHODS

        #region OPERATION METHODS
        public void CreateWalls()
        {
            // The lifted comparison treats a null list control, a null checked collection and a
            // zero count alike. In each case `x > 0` is false, so the Info dialog is shown and
            // nothing else runs.
            if (!(listControl?.Data.CheckedListedItems?.Count > 0))
            {
                App.DialogLauncher.ShowOkDialog(MessageStrings.NoCheckedListItemsFailure, DialogType.Info);
                return;
            }

            if (component.Data.SourceElements == SourceElements.Lines)
            {
                // Line-based creation never uses a target side.
                component.Data.TargetSide = null;

                var strings = new List<string>
                {
                    StatusStrings.CreatingWalls, MessageStrings.MessagePart_WallsCreated, MessageStrings.NoPossibleWallCreation
                };

                // The list starts empty so the deletion check below still works if the lambda
                // never runs, for example when Service is null and the out argument is never
                // assigned.
                var usedModelCurvesIds = new List<long>();

                listControl?.Service?.PerformActionWithCountedOperations(strings,
                    () => CreateWallsFromLinesFunction(out usedModelCurvesIds),
                    () => SetWallTypes(update: true));

                if (component.Data.DeleteLinesAfterWallsCreation)
                {
                    // If no curve produced a wall, the list is left untouched.
                    if (usedModelCurvesIds?.Count > 0)
                    {
                        var removeStrings = new List<string>
                        {
                            StatusStrings.RetrievingElements, null, NoRetrievedElementsMessage
                        };

                        // The items removed are exactly those whose id appears among the curves the
                        // walls were built from, i.e. the lines just deleted from the model; lines
                        // that produced no wall stay listed.
                        var itemsToRemove = listControl.Data.ListedItems?.Where(i => usedModelCurvesIds.Any(id => id == i.IdValue)).ToList();

                        // After the removal the list switches to level one.
                        listControl.Service.RemoveItemsFromList(removeStrings, itemsToRemove, true, null, false, ListLevel.One, false);
                    }
                }
            }
            else
            {
                if (component.Data.CreationByRoomLinesMode == CreationByRoomLinesMode.Centerline)
                {
                    // In centerline mode no target side is used.
                    component.Data.TargetSide = null;

                    var strings = new List<string>
                    {
                        StatusStrings.CreatingWalls, null, MessageStrings.NoPossibleWallCreation
                    };

                    // The list is refilled with the function's result, the room separators read
                    // again after creation, instead of counting operations.
                    listControl?.Service?.FillListByFunction(strings, () => CreateWallsFromRoomLinesFunction(),
                        false, () => SetWallTypes(update: true),
                        ListLevel.None, true);

                    // When the refill leaves the list empty, it drops back to level one.
                    if (listControl.Data.ListedItems.Count <= 0)
                    {
                        listControl.Service.ChangeListLevel(ListLevel.One, false);
                    }
                }
                else if (component.Data.CreationByRoomLinesMode == CreationByRoomLinesMode.InteriorSide)
                {
                    // In interior-side mode walls are created along the room interiors, using
                    // rooms counted as operations.
                    component.Data.TargetSide = TargetSide.Interior;

                    var strings = new List<string>
                    {
                        StatusStrings.CreatingWalls, MessageStrings.MessagePart_WallsCreated, MessageStrings.NoPossibleWallCreation
                    };

                    listControl?.Service?.PerformActionWithCountedOperations(strings,
                        () => CreateWallsFromRoomsFunction(),
                        () => SetWallTypes(update: true));
                }
            }
        }
        #endregion OPERATION METHODS
        
        #region FUNCTIONS FOR LIST FILLING/UPDATING
        private ICollection<T> RetrieveRoomLinesFunction()
        {
            return wallsOperation.RetrieveRoomSeparators(listControl.Data.CheckedListedItems, listControl.Service);
        }

        private ICollection<T> CreateWallsFromLinesFunction(out List<long> usedModelCurvesIds)
        {
            // In picking mode the host viewport gets focus for the creation call, and
            // main-container focus is restored right after it.
            if (component.Data.CreationByRetrievalMode == CreationByRetrievalMode.Picking)
            {
                App.StateManager.FocusOnHostViewport(null);
            }

            // `as` gives null when the listing data is not LinesListingData, and the operation
            // receives that null.
            var createdWalls = wallsOperation.CreateObjectsFromLines(listControl.Data.CheckedListedItems,
                  (((IMainListOwnerUserControl<T>)component.ListOwner).ListingComponent.GetData() as LinesListingData), component.Data, out usedModelCurvesIds, listControl.Service);

            if (component.Data.CreationByRetrievalMode == CreationByRetrievalMode.Picking)
            {
                App.StateManager.RestoreMainContainerFocus();
            }

            // Rooms are attempted only when walls were actually created and the option is on.
            if (createdWalls != null && createdWalls.Count > 0 && component.Data.CreateRoomsAfterwards)
            {
                var rooms = wallsOperation.CreateRooms(createdWalls, component.Data, listControl.Service);

                if (rooms?.Count > 0)
                {
                    if (component.Data.AdjustWallTypeToFunction)
                    {
                        // Wall functions are assigned only for rooms that were created, and only
                        // when AdjustWallTypeToFunction is set.
                        wallsOperation.SetWallFunctionsForRooms(rooms, null, listControl.Service);
                    }

                    listControl.Service.UpdateIncomingMessage($"{MessageStrings.MessagePart_RoomsCreated} {rooms.Count}", DialogType.Success);
                }
                else
                {
                    listControl.Service.UpdateIncomingMessage(MessageStrings.NoPossibleRoomToCreate, DialogType.Failure);
                }
            }

            // The count reported to the list is 0 when the operation returned null.
            listControl.Service.SetOperationsCount(createdWalls != null ? createdWalls.Count : 0);
            return createdWalls;
        }

        private ICollection<T> CreateWallsFromRoomLinesFunction()
        {
            // Boundaries are matched for the checked items, while creation below runs over every
            // listed item.
            wallsOperation.MatchRoomLinesAndBoundaries(listControl.Data.CheckedListedItems);

            // Walls shared between rooms count once. Children with ids 1,2 and 2,3 flatten to
            // 1,2,2,3, which group into three ids, giving 3.
            var wallCount = wallsOperation.CreateWallsFromRoomLines(listControl.Data.ListedItems, component.Data, false, listControl.Service)
                .SelectMany(r => r.Children).GroupBy(w => w.IdValue).Select(g => g.FirstOrDefault()).Count();

            if (wallCount > 0)
            {
                listControl.Service.UpdateIncomingMessage($"{MessageStrings.MessagePart_WallsCreated} {wallCount}", DialogType.Success);
            }
            else
            {
                listControl.Service.UpdateIncomingMessage(MessageStrings.NoPossibleWallCreation, DialogType.Failure);
            }

            // The separators read again after creation become the list's new contents.
            return wallsOperation.RetrieveRoomSeparators(listControl.Data.ListedItems, listControl.Service);
        }

        private ICollection<T> CreateWallsFromRoomsFunction()
        {
            var updatedRooms = wallsOperation.CreateWallsFromRooms(listControl.Data.CheckedListedItems, component.Data, listControl.Service);

            // Counts distinct wall ids the same way, so a wall bounding two rooms counts once.
            var wallCount = updatedRooms.SelectMany(r => r.Children).GroupBy(w => w.IdValue).Select(g => g.FirstOrDefault()).Count();

            if (wallCount > 0)
            {
                // Finishings are cleared only when at least one wall was created.
                wallsOperation.ClearFinishings();
            }

            listControl.Service.SetOperationsCount(wallCount);
            // The updated rooms, not the walls, are what the list service receives.
            return updatedRooms;
        }
        #endregion FUNCTIONS FOR LIST FILLING/UPDATING

        #region SETTERS
        private void SetGlobalParameters(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.ParametersManager.UpdateGlobalParameters();
            }

            // With length global parameters available, each of the five length parameters without
            // a name gets the first one; when selectFirstOrDefault is true, all five get it. Given
            // names H1 and H2, a HeightParam already set to H2 keeps it, and a null ElevationParam
            // becomes H1.
            if (App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                var firstLengthParameterName = App.ParametersManager.Storage.AllLengthGlobalParameterNames.FirstOrDefault();

                if (selectFirstOrDefault || component.Data.HeightParam.UIName == null)
                    component.Data.HeightParam.UIName = firstLengthParameterName;

                if (selectFirstOrDefault || component.Data.ElevationParam.UIName == null)
                    component.Data.ElevationParam.UIName = firstLengthParameterName;

                if (selectFirstOrDefault || component.Data.MinWallWidthParam.UIName == null)
                    component.Data.MinWallWidthParam.UIName = firstLengthParameterName;

                if (selectFirstOrDefault || component.Data.MaxWallWidthParam.UIName == null)
                    component.Data.MaxWallWidthParam.UIName = firstLengthParameterName;

                if (selectFirstOrDefault || component.Data.AlignmentToleranceParam.UIName == null)
                    component.Data.AlignmentToleranceParam.UIName = firstLengthParameterName;
            }
            else
            {
                // Without length global parameters, all five switch to local values.
                component.Data.HeightParam.IsGlobal = false;
                component.Data.ElevationParam.IsGlobal = false;
                component.Data.MinWallWidthParam.IsGlobal = false;
                component.Data.MaxWallWidthParam.IsGlobal = false;
                component.Data.AlignmentToleranceParam.IsGlobal = false;
            }

            if (App.ParametersManager.Storage.AllIntGlobalParameterNames?.Count > 0)
            {
                // The rounding parameter ignores selectFirstOrDefault and is filled only while its
                // name is null.
                if (component.Data.RoundingPlacesParam.UIName == null)
                    component.Data.RoundingPlacesParam.UIName = App.ParametersManager.Storage.AllIntGlobalParameterNames.FirstOrDefault();
            }
            else
            {
                component.Data.RoundingPlacesParam.IsGlobal = false;
            }
        }

        private void SetLevels(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                retriever.UpdateLocalLevels();
            }

            // Level_Above is always the first entry, so a forced or first selection picks it
            // rather than a model level.
            var localLevelNames = new System.Collections.ObjectModel.ObservableCollection<string>(){ GeneralStrings.Level_Above };
            localLevelNames.AddRange(retriever.GetLocalLevelNames());
            // Storage receives a new collection on each call, replacing the previous one.
            App.ParametersManager.Storage.LocalTopLevelNames = localLevelNames;

            if (selectFirstOrDefault || component.Data.HeightParam.LevelName == null)
            {
                component.Data.HeightParam.LevelName = App.ParametersManager.Storage.LocalTopLevelNames.FirstOrDefault();
            }
        }

        private void SetWallTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                retriever.UpdateLocalWallTypesData();
            }

            var wallTypeNames = new System.Collections.ObjectModel.ObservableCollection<string>();
            wallTypeNames.AddRange(retriever.GetLocalFamilyPlusWallTypeNames());
            App.ParametersManager.Storage.LocalWallTypeNames = wallTypeNames;

            // If no wall types exist, FirstOrDefault sets TypeName to null.
            if (selectFirstOrDefault || component.Data.TypeName == null)
            {
                component.Data.TypeName = App.ParametersManager.Storage.LocalWallTypeNames.FirstOrDefault();
            }
        }

        private void InitializeParameters()
        {
            // Defaults: height 3000 locked to a level, elevation 0 built without the retriever,
            // tolerance 7 (zero allowed), wall widths 80 to 250 (positive), rounding 3 places.
            component.Data.HeightParam = ParamsFactory.CreateMillimeterLockToLevelParam(in retriever, 3000, ValueRequirement.Number);
            component.Data.ElevationParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.Number);
            component.Data.AlignmentToleranceParam = ParamsFactory.CreateMillimeterParam(in retriever, 7, ValueRequirement.ZeroPositive);
            component.Data.MinWallWidthParam = ParamsFactory.CreateMillimeterParam(in retriever, 80, ValueRequirement.Positive);
            component.Data.MaxWallWidthParam = ParamsFactory.CreateMillimeterParam(in retriever, 250, ValueRequirement.Positive);
            component.Data.RoundingPlacesParam = ParamsFactory.CreateIntParam(3, ValueRequirement.ZeroPositive);
        }
        #endregion SETTERS
    }
}
