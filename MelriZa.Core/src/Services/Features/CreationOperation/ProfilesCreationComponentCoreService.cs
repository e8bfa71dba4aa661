/*
 * Drives a profile creation panel whose type list mixes local cornices, reveals and wall types,
 * and whose work is done by an IWallsOperation<T> from the app. SetInitialValues creates the three
 * millimetre parameters and the default placement mode. After that, SetCollections fills global
 * length names and profile type names into the component's Data. RetrieveRoomBoundaries fills the
 * owner list through SetBoundaryFinishingsForRooms. CreateProfiles runs CreateProfilesFunction as
 * a counted operation, and for room sources it first matches room walls with finishings. List
 * updates cause no reaction here.
 */
#region NAMESPACES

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
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

#endregion

namespace MelriZa.Services.Features.CreationOperation
{
    public class ProfilesCreationComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService where T : BimListItem<T>, IListItem<T>, new()
    {

        readonly IProfilesCreationComponent<T> component;
        readonly IListControl<T> listControl;
        /// <summary>
        /// The app's data retriever, cached so SetProfileTypes can refresh and read profile type
        /// names.
        /// </summary>
        readonly IDataRetriever retriever;
        public readonly IWallsOperation<T> wallsOperation;

        public ProfilesCreationComponentCoreService(IApp app, IProfilesCreationComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;
            this.retriever = app.Retriever;
            wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        /// <summary>
        /// Parameters are created before SetCollections can read their UIName. The default
        /// placement is Addition on the Interior side.
        /// </summary>
        public void SetInitialValues()
        {
            InitializeParameters();
            SetPlacementAndTargetSideMode(Enums.Modes.PlacementMode.Addition, TargetSide.Interior);
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>
            {
                RetrievalCategory.LocalCornices,
                RetrievalCategory.LocalReveals,
                RetrievalCategory.LocalWallTypes
            };
        }

        /// <summary>
        /// The update flag asks for a refresh of host data before reading. The selectFirstOrDefault
        /// flag overwrites names already chosen.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            SetGlobalParameters(selectFirstOrDefault, update);
            SetProfileTypes(selectFirstOrDefault, update);
        }

        public void SetPropertiesValueOfListingData()
        {
            // This hard cast throws if ListOwner is of another type. A null ListingComponent is
            // skipped.
            var listingData = ((IMainListOwnerUserControl<T>)component.ListOwner).ListingComponent?.GetData();

            if (listingData != null)
            {
                listingData.MakeLinkedModelsOptionAvailable = false;
            }
        }

        /// <summary>
        /// Left empty, so changes to the owner list do not alter any mode on this panel.
        /// </summary>
        public void OnListUpdate()
        {

        }

        /// <summary>
        /// Placement and side are combined into one drop-down key. For example, Addition with
        /// Interior is passed as "AdditionInterior" under "PlacementMode".
        /// </summary>
        public void SetPlacementAndTargetSideMode(Enums.Modes.PlacementMode mode, TargetSide side)
        {
            component.Data.PlacementMode = mode;
            component.Data.TargetSide = side;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.PlacementMode.ToString() + component.Data.TargetSide.ToString(), "PlacementMode");
        }

        /// <summary>
        /// Uses the checked items to fill the list, with the third message taken from
        /// NoRetrievedElementsMessage. Nothing happens if the list control or its Service is null.
        /// </summary>
        public void RetrieveRoomBoundaries()
        {
            var messages = new List<string>
            {
                StatusStrings.RetrievingElements,
                StatusStrings.Boundaries,
                NoRetrievedElementsMessage
            };

            listControl?.Service?.FillListByFunction(messages, () =>
            {
                return wallsOperation.SetBoundaryFinishingsForRooms(listControl.Data.CheckedListedItems, component.Data, listControl.Service, false);
            }, false, null, ListLevel.Two, false);
        }

        public void CreateProfiles()
        {
            var messages = new List<string>
            {
                StatusStrings.CreatingProfiles,
                MessageStrings.MessagePart_ProfilesCreated,
                MessageStrings.NoPossibleProfileToCreate
            };

            listControl?.Service?.PerformActionWithCountedOperations(messages, CreateProfilesFunction);
        }

        /// <summary>
        /// The flag starts as true, so for sources other than Rooms AddProfileToWalls gets false.
        /// For Rooms it gets the negation of what the matching step reports.
        /// </summary>
        void CreateProfilesFunction()
        {
            bool isOperationOrderMismatched = true;

            if(component.Data.SourceElements == SourceElements.Rooms)
            {
                // Matching looks at every listed item, while profile creation below looks only at
                // the checked ones.
                wallsOperation.MatchRoomWallsAndFinishings(listControl.Data.ListedItems, component.Data, out isOperationOrderMismatched);
            }

            wallsOperation.AddProfileToWalls(!isOperationOrderMismatched, listControl.Data.CheckedListedItems, component.Data, listControl.Service);
        }

        /// <summary>
        /// When length parameters exist, the first name fills each empty slot, or every slot on
        /// reset. Otherwise all three slots are marked as not global.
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

                if (selectFirstOrDefault || component.Data.OffsetToWallParam.UIName == null)
                {
                    component.Data.OffsetToWallParam.UIName = globalParam;
                }

                if (selectFirstOrDefault || component.Data.ComputationHeightParam.UIName == null)
                {
                    component.Data.ComputationHeightParam.UIName = globalParam;
                }
            }
            else
            {
                component.Data.ElevationParam.IsGlobal = false;
                component.Data.OffsetToWallParam.IsGlobal = false;
                component.Data.ComputationHeightParam.IsGlobal = false;
            }
        }

        /// <summary>
        /// The refresh runs only when update is true. In both cases the names are then re-read into
        /// a new collection that replaces LocalProfileTypeNames.
        /// </summary>
        void SetProfileTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                retriever.UpdateLocalProfileTypes();
            }

            var tempList = new System.Collections.ObjectModel.ObservableCollection<string>();
            tempList.AddRange(retriever.GetLocalProfileTypeNames());
            App.ParametersManager.Storage.LocalProfileTypeNames = tempList;

            // A type name that is already set is kept unless a reset is asked for, even if the new
            // list no longer contains it.
            if (selectFirstOrDefault || component.Data.TypeName == null)
            {
                component.Data.TypeName = App.ParametersManager.Storage.LocalProfileTypeNames.FirstOrDefault();
            }
        }

        /// <summary>
        /// The elevation and wall offset parameters accept any number. The computation height only
        /// accepts zero or positive values, and all three start at 0 with no global name.
        /// </summary>
        void InitializeParameters()
        {
            component.Data.ElevationParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.Number);
            component.Data.OffsetToWallParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.Number);
            component.Data.ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.ZeroPositive);
        }

    }
}
