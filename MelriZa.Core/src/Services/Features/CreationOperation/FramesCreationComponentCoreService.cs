/*
 * Drives a frame creation panel for doors and windows. It fills the component's Data with
 * defaults, name lists and modes, and hands the work to an IFramesOperation<T> from the app's
 * OperationInitializer. SetInitialValues builds the parameter objects and default modes, so it
 * must run before SetCollections, which reads those objects while it fills global parameter names
 * and the frame type list. OnListUpdate switches between picking and filtering as the owner list
 * gains or loses items. CreateFrames chooses one of three operation calls from the placement and
 * retrieval modes, and each mode change is also passed to the component's drop-down button.
 */
#region NAMESPACES

using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

#endregion

namespace MelriZa.Services.Features.CreationOperation
{
    public class FramesCreationComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService where T : BimListItem<T>, IListItem<T>, new()
    {

        /// <summary>
        /// The panel whose Data every method here reads and writes. The list control is taken from
        /// it once, at construction.
        /// </summary>
        readonly IFramesCreationComponent<T> component;
        readonly IListControl<T> listControl;
        /// <summary>
        /// Host operation resolved for T that does the actual frame creation on behalf of
        /// CreateFrames.
        /// </summary>
        public readonly IFramesOperation<T> framesOperation;

        public FramesCreationComponentCoreService(IApp app, IFramesCreationComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;
            framesOperation = app.OperationInitializer.InitializeHostOperation<IFramesOperation<T>, T>();
        }

        /// <summary>
        /// InitializeParameters runs first because SetGlobalParameters later reads UIName on the
        /// parameter objects it creates. Starting in Doors mode makes the first SetFrameTypes load
        /// door type names.
        /// </summary>
        public void SetInitialValues()
        {
            InitializeParameters();
            component.Data.FrameMode = FrameMode.Doors;
            SetFramePlacementMode(FramePlacementMode.FromCenterToEnd);
            SetCreationByRetrievalMode(CreationByRetrievalMode.Picking);
            // These two flags are cleared to null, not set to true or false, so neither option
            // starts out chosen.
            component.Data.IsInsertionDimensionLocked = null;
            component.Data.IsInteriorFacingExternal = null;
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it freely.
        /// </summary>
        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory> { RetrievalCategory.LocalDoorTypes, RetrievalCategory.LocalWindowTypes };
        }

        /// <summary>
        /// Passing update as true refreshes the host data before the names are read. Passing
        /// selectFirstOrDefault as true replaces names already chosen with the first available
        /// ones.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            SetGlobalParameters(selectFirstOrDefault, update);
            SetFrameTypes(selectFirstOrDefault, update);
        }

        public void SetPropertiesValueOfListingData()
        {
            // This is a hard cast, so a ListOwner of another type throws. A missing
            // ListingComponent just leaves the data untouched.
            var listingData = ((IMainListOwnerUserControl<T>)component.ListOwner).ListingComponent?.GetData();

            if(listingData != null)
            {
                listingData.MakeLinkedModelsOptionAvailable = false;
            }
        }

        /// <summary>
        /// Any listed item switches the panel to Filtering, and an emptied list switches it back to
        /// Picking.
        /// </summary>
        public void OnListUpdate()
        {
            if (listControl.Data.ListedItems.Count > 0)
            {
                SetCreationByRetrievalMode(CreationByRetrievalMode.Filtering);
            }
            else if (listControl.Data.ListedItems.Count == 0)
            {
                SetCreationByRetrievalMode(CreationByRetrievalMode.Picking);
            }
        }

        /// <summary>
        /// The enum name is passed to the drop-down with the key "PlacementMode", so
        /// FromCenterToEnd is passed as "FromCenterToEnd".
        /// </summary>
        public void SetFramePlacementMode(FramePlacementMode mode)
        {
            component.Data.PlacementMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.PlacementMode.ToString(), "PlacementMode");
        }

        public void SetCreationByRetrievalMode(CreationByRetrievalMode mode)
        {
            component.Data.CreationByRetrievalMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.CreationByRetrievalMode.ToString(), "CreationByRetrievalMode");
        }

        /// <summary>
        /// The three strings are passed in this order to PerformActionWithCountedOperations. If the
        /// list control or its Service is null, nothing runs.
        /// </summary>
        public void CreateFrames()
        {
            var messages = new List<string>
            {
                StatusStrings.CreatingFrames,
                MessageStrings.MessagePart_FramesCreated,
                MessageStrings.NoPossibleFrameToCreate
            };

            // Equidistant placement takes precedence over the retrieval mode and always works on
            // the checked list items.
            if (component.Data.PlacementMode == FramePlacementMode.Equidistant)
            {
                listControl?.Service?.PerformActionWithCountedOperations(messages, () =>
                {
                    framesOperation.CreateMultipleFramesByFiltering(listControl.Data.CheckedListedItems, component.Data, listControl.Service);
                });
            }
            else if (component.Data.CreationByRetrievalMode == CreationByRetrievalMode.Filtering)
            {
                listControl?.Service?.PerformActionWithCountedOperations(messages, () =>
                {
                    framesOperation.CreateFramesByFiltering(listControl.Data.CheckedListedItems, component.Data, listControl.Service);
                });
            }
            else
            {
                // Picking mode passes no list items, only the panel data and the list service.
                listControl?.Service?.PerformActionWithCountedOperations(messages, () =>
                {
                    framesOperation.CreateFramesByPicking(component.Data, listControl.Service);
                });
            }
        }

        /// <summary>
        /// If length parameters exist, the first name fills the elevation and horizontal offset
        /// slots when they are empty or when a reset is asked for. Otherwise both are marked as not
        /// global.
        /// </summary>
        void SetGlobalParameters(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.ParametersManager.UpdateGlobalParameters();
            }

            if (App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                string globalParam = App.ParametersManager.Storage.AllLengthGlobalParameterNames.FirstOrDefault();

                if (selectFirstOrDefault || component.Data.ElevationParam.UIName == null)
                {
                    component.Data.ElevationParam.UIName = globalParam;
                }

                if (selectFirstOrDefault || component.Data.HorizontalOffsetParam.UIName == null)
                {
                    component.Data.HorizontalOffsetParam.UIName = globalParam;
                }
            }
            else
            {
                component.Data.ElevationParam.IsGlobal = false;
                component.Data.HorizontalOffsetParam.IsGlobal = false;
            }

            // Unlike the length slots, the frame count slot ignores selectFirstOrDefault, so a
            // name already set here is kept.
            if (App.ParametersManager.Storage.AllIntGlobalParameterNames?.Count > 0)
            {
                if (component.Data.NumberOfFramesParam.UIName == null)
                {
                    component.Data.NumberOfFramesParam.UIName = App.ParametersManager.Storage.AllIntGlobalParameterNames.FirstOrDefault();
                }
            }
            else
            {
                component.Data.NumberOfFramesParam.IsGlobal = false;
            }
        }

        /// <summary>
        /// The frame mode is reduced to a bool, where Doors is true and any other mode is false,
        /// for both the refresh call and the name lookup.
        /// </summary>
        void SetFrameTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateFrameTypes(component.Data.FrameMode == FrameMode.Doors);
            }

            // A new collection replaces LocalFrameTypeNames on each call, and is not cleared and
            // refilled in place.
            var tempList = new System.Collections.ObjectModel.ObservableCollection<string>();
            tempList.AddRange(App.Retriever.GetLocalFrameTypeNames(component.Data.FrameMode == FrameMode.Doors));
            App.ParametersManager.Storage.LocalFrameTypeNames = tempList;

            // A type name that the list no longer offers, such as a door type after the frame mode
            // turns to windows, is replaced too.
            if (selectFirstOrDefault || component.Data.TypeName == null || !tempList.Contains(component.Data.TypeName))
            {
                component.Data.TypeName = App.ParametersManager.Storage.LocalFrameTypeNames.FirstOrDefault();
            }
        }

        /// <summary>
        /// Both length parameters start with no global name and a value of 0. The frame count
        /// starts at 2 and is required to be greater than 1.
        /// </summary>
        void InitializeParameters()
        {
            component.Data.ElevationParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.Number);
            component.Data.HorizontalOffsetParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.Number);
            component.Data.NumberOfFramesParam = ParamsFactory.CreateIntParam(2, ValueRequirement.GreaterThan1);
        }
    }
}
