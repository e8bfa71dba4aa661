/*
 * Drives a wall-finish creation component. It seeds the component's data with defaults and fills
 * shared name lists for global length parameters, levels, wall types and materials, which the
 * component's pickers read. It also turns user commands into calls on a host walls operation, run
 * through the owning list control's service. SetInitialValues must run before SetCollections,
 * because the collection setters write names into parameter objects that InitializeParameters
 * creates. Commands read items from the captured list control and, where a completion callback is
 * given, reload wall type names afterwards without changing the current selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Tree;

namespace MelriZa.Services.Features.CreationOperation
{
    /// <summary>
    /// T must be a self-referencing list item with a parameterless constructor, matching what the
    /// host operation initializer and the list control are typed on.
    /// </summary>
    public class WallFinishesCreationComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IWallFinishesCreationComponent<T> component;
        private readonly IListControl<T> listControl;
        /// <summary>
        /// Built once by the app's operation initializer in the constructor; every execution method
        /// below routes its host work through this instance.
        /// </summary>
        public readonly IWallsOperation<T> wallsOperation;
        private IWallEndOperation<T> wallEndOperation;

        public WallFinishesCreationComponentCoreService(IApp app, IWallFinishesCreationComponent<T> component) : base(app)
        {
            this.component = component;
            // The owner's list control is captured here once, so every later command reads checked
            // and listed items from this same control.
            this.listControl = component.OwnerListControl;

            this.wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            // Parameters are created first so that SetCollections can later fill their UI names;
            // the flags below then overwrite whatever the placement setter changed.
            InitializeParameters();
            component.Data.Mode = WallFinishMode.Compound;
            // Goes through the setter rather than assigning the fields, so the drop-down also gets
            // its template, keyed "AdditionInterior".
            SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Interior);
            component.Data.CreationByRetrievalMode = CreationByRetrievalMode.Filtering;
            component.Data.LayerFunction = TLLayerFunction.Finish2;
            component.Data.IsLockedLayerThickness = false;
            component.Data.IsJoinGeometryAllowed = true;
            component.Data.IsJoinEndAllowed = true;
            component.Data.IsMiterJoinAllowed = false;
            component.Data.IsRoomBoundingAllowed = true;
            component.Data.IsCreateContinuousWalls = true;

            component.Data.IsTypeRenamingAllowed = false;
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory> { RetrievalCategory.LocalLevels, RetrievalCategory.LocalWallTypes, RetrievalCategory.LocalMaterials };
        }

        /// <summary>
        /// Each setter refreshes its source only when update is true. When selectFirstOrDefault is
        /// true it resets its selection to the first entry; otherwise it fills only a null
        /// selection. Here update defaults to false, while the private setters default it to true.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            SetGlobalParameters(selectFirstOrDefault, update);
            SetLevels(selectFirstOrDefault, update);
            SetWallTypes(selectFirstOrDefault, update);
            SetMaterialNames(selectFirstOrDefault, update);
        }

        public void SetPropertiesValueOfListingData()
        {
            // The direct cast throws InvalidCastException if the list owner is not an element-item
            // owner; only a missing listing component is tolerated.
            var listingComponent = ((IMainListOwnerUserControl<ElementItem>)component.ListOwner).ListingComponent?.GetData();
            if (listingComponent != null)
            {
                listingComponent.MakeLinkedModelsOptionAvailable = true;
            }
        }

        public void OnListUpdate()
        {
            // An empty list switches the component to picking in the host, and any listed item
            // switches it back to filtering. A count cannot be negative, so the two branches cover
            // every case.
            if (listControl.Data.ListedItems.Count > 0)
            {
                component.Data.CreationByRetrievalMode = CreationByRetrievalMode.Filtering;
            }
            else if (listControl.Data.ListedItems.Count == 0)
            {
                component.Data.CreationByRetrievalMode = CreationByRetrievalMode.Picking;
            }
        }

        // COMPONENT OPERATOR METHODS -------------------------------------------------------------------------------

        public void SetPlacementAndTargetSideMode(PlacementMode mode, TargetSide side)
        {
            component.Data.PlacementMode = mode;
            component.Data.TargetSide = side;

            // Substitution always unlocks layer thickness; Addition leaves the current lock as it
            // is.
            if (mode == PlacementMode.Substitution)
            {
                component.Data.IsLockedLayerThickness = false;
            }

            // The template key is the two enum names joined, e.g. Addition with Interior gives
            // "AdditionInterior".
            component.ApplyMenuItemTemplateToDropDownButton(
                component.Data.PlacementMode.ToString() + component.Data.TargetSide.ToString(), nameof(component.Data.PlacementMode));
        }

        public void RetrieveRoomBoundaries()
        {
            // Three messages are passed in a fixed order: a status text, the subject, and the text
            // shown when nothing is retrieved.
            var messages = new List<string> { StatusStrings.RetrievingElements, StatusStrings.Boundaries, NoRetrievedElementsMessage };
            // The lambda is handed over, not run here; nothing happens if the list control or its
            // service is null. Results are listed at level two.
            listControl?.Service?.FillListByFunction(messages, () => wallsOperation.SetBoundaryFinishingsForRooms(
                listControl.Data.CheckedListedItems, component.Data, listControl.Service, false), false, null, ListLevel.Two, false);
        }

        public void CreateWallLayers()
        {
            // The lifted comparison is false when the control is null, the checked list is null,
            // or the count is zero, so all three cases show the dialog and stop.
            if (!(listControl?.Data.CheckedListedItems?.Count > 0))
            {
                App.DialogLauncher.ShowOkDialog(MessageStrings.NoCheckedListItemsFailure, DialogType.Info);
                return;
            }
            var messages = new List<string> { StatusStrings.CreatingFinishes, null, MessageStrings.NoPossibleFinishToCreate };
            // After the function runs, the callback reloads wall type names with update set to
            // true without reselecting, since new layered types may now exist.
            listControl?.Service?.FillListByFunction(messages, () => CreateWallLayersFunction(), false, () =>
            {
                SetWallTypes(false, true);
            }, ListLevel.None, false);
        }

        public void CreateWalls()
        {
            if (!(listControl?.Data.CheckedListedItems?.Count > 0))
            {
                App.DialogLauncher.ShowOkDialog(MessageStrings.NoCheckedListItemsFailure, DialogType.Info);
                return;
            }
            var messages = new List<string> { StatusStrings.CreatingWalls, MessageStrings.MessagePart_WallsCreated, MessageStrings.NoPossibleWallCreation };
            // Unlike layer creation, this path reports counted operations instead of refilling the
            // list from a returned collection.
            listControl?.Service?.PerformActionWithCountedOperations(messages, () => CreateWallsFunction(), () =>
            {
                SetWallTypes(false, true);
            });
        }

        public void CreateFinishInWallEnds()
        {
            // No checked-item guard here, because in picking mode the function works without any
            // list items.
            var messages = new List<string> { StatusStrings.CreatingFinishes, MessageStrings.MessagePart_WallsCreated, MessageStrings.NoPossibleFinishToCreate };
            listControl?.Service?.PerformActionWithCountedOperations(messages, () => CreateFinishInWallEndsFunction(), () =>
            {
                SetWallTypes(false, true);
            });
        }

        // EXECUTION METHODS -------------------------------------------------------------------------------

        private ICollection<T> CreateWallLayersFunction()
        {
            // For non-room sources matchesAll stays true, so finishes are always set from the
            // checked walls.
            var matchesAll = true;
            var isRooms = component.Data.SourceElements == SourceElements.Rooms;

            ICollection<T> wallsToLayerIfNeeded = null;

            if (isRooms)
            {
                wallsOperation.MatchRoomWallsAndFinishings(listControl.Data.ListedItems, component.Data, out matchesAll);
                // For rooms, the walls are split first and the split result is what gets layered;
                // for other sources every listed item is passed, not only checked ones.
                wallsToLayerIfNeeded = wallsOperation.SplitWallsOfRooms(listControl.Data.ListedItems, component.Data, listControl.Service);
            }
            else
            {
                wallsToLayerIfNeeded = listControl.Data.ListedItems;
            }
            if (matchesAll)
            {
                wallsOperation.SetFinishingsByWalls(listControl.Data.CheckedListedItems, component.Data);
                wallsOperation.MatchWallsAndFinishings(listControl.Data.CheckedListedItems);
            }

            // The returned collection is what the list service shows after the operation
            // completes.
            return wallsOperation.ApplyFinishings(wallsToLayerIfNeeded, component.Data, listControl.Service);
        }

        private void CreateWallsFunction()
        {
            bool matchesAll = true;
            if (component.Data.SourceElements == SourceElements.Rooms)
            {
                // The out value decides the branch below: only when room walls and finishes all
                // match are walls built from the checked boundaries.
                wallsOperation.MatchRoomWallsAndFinishings(listControl.Data.ListedItems, component.Data, out matchesAll);
            }
            if (matchesAll)
            {
                wallsOperation.CreateWallsFromBoundaries(listControl.Data.CheckedListedItems, component.Data, listControl.Service);
            }
            else
            {
                // The fallback takes no checked items and works from room boundaries through the
                // component data alone.
                wallsOperation.CreateWallsFromRoomBoundaries(component.Data, listControl.Service);
            }
        }

        private void CreateFinishInWallEndsFunction()
        {
            // The outer cast throws on a wrong owner type, while the "as" yields null for a
            // listing that is not a loose-walls one; the null check that follows then returns
            // silently.
            var wallComponent = (((IMainListOwnerUserControl<T>)component.ListOwner).ListingComponent as ILooseWallsListingComponent<T>);
            var wallEndOperation = wallComponent?.Service?.WallEndOperation;
            if (wallEndOperation == null) { return; }

            // Picking ignores the list entirely; filtering uses the checked items and the
            // loose-walls listing's lower/higher setting.
            if (component.Data.CreationByRetrievalMode == CreationByRetrievalMode.Picking)
            {
                wallEndOperation.CreateCoverWallByPicking(component.Data.TypeName, listControl.Service);
                return;
            }
            wallEndOperation.CreateCoverWallByFiltering(
                listControl.Data.CheckedListedItems, component.Data.TypeName, wallComponent.Data.IsLooseByLowerOrHigherWalls, listControl.Service);
        }

        // COLLECTION SETTING -------------------------------------------------------------------------------

        private void SetGlobalParameters(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.ParametersManager.UpdateGlobalParameters();
            }
            // The null-conditional makes a missing name list count as empty and take the else
            // branch.
            if (App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                var nameOfFirst = App.ParametersManager.Storage.AllLengthGlobalParameterNames.FirstOrDefault();

                // Each of the four parameters is filled independently, so one with a name kept
                // from earlier keeps it unless selectFirstOrDefault forces the first global name.
                if (selectFirstOrDefault || component.Data.HeightParam.UIName == null)
                {
                    component.Data.HeightParam.UIName = nameOfFirst;
                }
                if (selectFirstOrDefault || component.Data.ElevationParam.UIName == null)
                {
                    component.Data.ElevationParam.UIName = nameOfFirst;
                }
                if (selectFirstOrDefault || component.Data.LayerThicknessParam.UIName == null)
                {
                    component.Data.LayerThicknessParam.UIName = nameOfFirst;
                }
                if (selectFirstOrDefault || component.Data.ComputationHeightParam.UIName == null)
                {
                    component.Data.ComputationHeightParam.UIName = nameOfFirst;
                }
            }
            else
            {
                // With no global length parameters available, all four parameters are switched off
                // global mode instead of being left pointing at nothing.
                component.Data.HeightParam.IsGlobal = false;
                component.Data.ElevationParam.IsGlobal = false;
                component.Data.LayerThicknessParam.IsGlobal = false;
                component.Data.ComputationHeightParam.IsGlobal = false;
            }
        }

        private void SetLevels(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalLevels();
            }
            // The "level above" entry is put first, so the default at the end picks it rather than
            // a real level. For example, levels L1 and L2 give [Above, L1, L2], and the default is
            // Above.
            var upAndNull = new ObservableCollection<string> { GeneralStrings.Level_Above };
            upAndNull.AddRange(App.Retriever.GetLocalLevelNames());
            App.ParametersManager.Storage.LocalTopLevelNames = upAndNull;

            if (selectFirstOrDefault || component.Data.HeightParam.LevelName == null)
            {
                component.Data.HeightParam.LevelName = App.ParametersManager.Storage.LocalTopLevelNames.FirstOrDefault();
            }
        }

        private void SetWallTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalWallTypesData();
            }
            var wallTypeNames = new ObservableCollection<string>();
            wallTypeNames.AddRange(App.Retriever.GetLocalFamilyPlusWallTypeNames());
            App.ParametersManager.Storage.LocalWallTypeNames = wallTypeNames;

            // FirstOrDefault yields null on an empty list, leaving TypeName null so that the next
            // call tries again.
            if (selectFirstOrDefault || component.Data.TypeName == null)
            {
                component.Data.TypeName = App.ParametersManager.Storage.LocalWallTypeNames.FirstOrDefault();
            }
        }

        /// <summary>
        /// Unlike the other collection setters this one is protected, so derived services can call
        /// it directly.
        /// </summary>
        protected void SetMaterialNames(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalMaterials();
            }
            var materialNames = new ObservableCollection<string>();
            materialNames.AddRange(App.Retriever.GetLocalMaterialNames());
            App.ParametersManager.Storage.LocalMaterialNames = materialNames;

            if (selectFirstOrDefault || component.Data.MaterialName == null)
            {
                component.Data.MaterialName = App.ParametersManager.Storage.LocalMaterialNames.FirstOrDefault();
            }
        }

        // INITIALIZATION -------------------------------------------------------------------------------

        private void InitializeParameters()
        {
            // Defaults are in millimetres: a 3000 height locked to a level, a 0 elevation, a 10
            // layer thickness that must be positive, and a 0 computation height that may be zero
            // or positive. The retriever is passed only to height and thickness.
            component.Data.HeightParam = ParamsFactory.CreateMillimeterLockToLevelParam(App.Retriever, 3000, ValueRequirement.Number);
            component.Data.ElevationParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.Number);
            component.Data.LayerThicknessParam = ParamsFactory.CreateMillimeterParam(App.Retriever, 10, ValueRequirement.Positive);
            component.Data.ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.ZeroPositive);
        }
    }
}
