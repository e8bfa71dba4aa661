/*
 * Drives a creation panel for floors, ceilings and sills, filling its choices and running the host
 * operation on the owning list's checked items. The constructor captures the panel, its owner list
 * control and a host operation created once. SetInitialValues must run before SetCollections,
 * because SetGlobalParameters and SetLevels write into the ElevationParam and OutlineOffsetParam
 * objects that InitializeParameters creates. SetCollections refreshes the shared
 * ParametersManager.Storage lists and picks defaults into component.Data, and
 * CreateHorizontalElements chooses an operation from SourceElements and runs it through the list
 * service's counted-operation call with three messages.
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
using MelriZa.Enums.Host;
using MelriZa.Enums.MainStructure;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

#endregion

namespace MelriZa.Services.Features.CreationOperation
{
    /// <summary>
    /// Panel service shared by floor, ceiling and sill creation. Ceiling panels are told apart by
    /// implementing ICeilingsCreationComponent&lt;T&gt;.
    /// </summary>
    public class HorizontalElemsCreationComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService where T : BimListItem<T>, IListItem<T>, new()
    {

        /// <summary>
        /// The panel whose Data carries every setting that this service reads and writes.
        /// </summary>
        readonly IHorizontalElemsCreationComponent<T> component;
        readonly IListControl<T> listControl;
        /// <summary>
        /// Created once in the constructor, and every CreateHorizontalElements call on this
        /// instance reuses it.
        /// </summary>
        public readonly IHorizontalElemsOperation<T> horizontalElemsOperation;

        /// <summary>
        /// The owner list control is read once here, so this service keeps that reference even if
        /// the panel's OwnerListControl changes later.
        /// </summary>
        public HorizontalElemsCreationComponentCoreService(IApp app, IHorizontalElemsCreationComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;
            horizontalElemsOperation = app.OperationInitializer.InitializeHostOperation<IHorizontalElemsOperation<T>, T>();
        }

        /// <summary>
        /// The outline limit starts at the interior finish face and the sill at the wall
        /// centerline. Each setter also updates its drop-down.
        /// </summary>
        public void SetInitialValues()
        {
            InitializeParameters();
            SetOutlineLimit(TLWallLocationLine.FinishFaceInterior);
            SetSillPosition(TLWallLocationLine.WallCenterline);
            component.Data.PreventCurtainWallOffset = false;
        }

        /// <summary>
        /// All three categories are returned whatever the panel kind, so a floor panel still lists
        /// ceiling types and a ceiling panel still lists floor types.
        /// </summary>
        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>
            {
                RetrievalCategory.LocalLevels,
                RetrievalCategory.LocalFamilyFloorType,
                RetrievalCategory.LocalCeilingTypes
            };
        }

        /// <summary>
        /// With update false, the default here, the cached retriever and parameter data are reused.
        /// The private methods default update to true, but this call always passes its own value.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            SetGlobalParameters(selectFirstOrDefault, update);
            // Levels are filled before types because SetLevels writes ElevationParam.LevelName,
            // which needs the parameter from SetGlobalParameters' earlier setup.
            SetLevels(selectFirstOrDefault, update);

            // A ceiling panel gets ceiling types and returns early; every other panel gets floor
            // types.
            if (component is ICeilingsCreationComponent<T>)
            {
                SetCeilingTypes(selectFirstOrDefault, update);
                return;
            }

            SetFloorTypes(selectFirstOrDefault, update);
        }

        /// <summary>
        /// The cast throws if the list owner is not an IMainListOwnerUserControl&lt;T&gt;. A null
        /// ListingComponent makes this a no-op.
        /// </summary>
        public void SetPropertiesValueOfListingData()
        {
            var listingData = ((IMainListOwnerUserControl<T>)component.ListOwner).ListingComponent?.GetData();

            if (listingData != null)
            {
                // Floors and ceilings allow linked models, unlike frames and profiles.
                listingData.MakeLinkedModelsOptionAvailable = true;
            }
        }

        /// <summary>
        /// List changes have no effect on this panel, because creation always uses the checked
        /// items rather than switching between filtering and picking.
        /// </summary>
        public void OnListUpdate()
        {

        }

        /// <summary>
        /// The drop-down template is keyed by the enum member's name, for example
        /// FinishFaceInterior under the "OutlineLimit" group.
        /// </summary>
        public void SetOutlineLimit(TLWallLocationLine limit)
        {
            component.Data.OutlineLimit = limit;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.OutlineLimit.ToString(), "OutlineLimit");
        }

        /// <summary>
        /// This works like SetOutlineLimit, but under the "SillPosition" group.
        /// </summary>
        public void SetSillPosition(TLWallLocationLine position)
        {
            component.Data.SillPosition = position;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.SillPosition.ToString(), "SillPosition");
        }

        public void CreateHorizontalElements()
        {
            // Ceiling creation does nothing at all on host versions before 2022, without any
            // message.
            if (component.Data.IsCeilingOperation && App.HostInfo.VersionNumber < 2022) return;

            // Any SourceElements other than Rooms or Frames creates nothing.
            if (component.Data.SourceElements == SourceElements.Rooms)
            {
                // One message set serves both floors and ceilings, choosing the wording by
                // IsCeilingOperation.
                var messages = new List<string>
                {
                    component.Data.IsCeilingOperation ? StatusStrings.CreatingCeilings : StatusStrings.CreatingFloors,
                    component.Data.IsCeilingOperation ? MessageStrings.MessagePart_CeilingsCreated : MessageStrings.MessagePart_FloorsCreated,
                    component.Data.IsCeilingOperation ? MessageStrings.NoPossibleCeilingToCreate : MessageStrings.NoPossibleFloorToCreate
                };

                // If listControl or its Service is null, the action never runs and no message is
                // shown.
                listControl?.Service?.PerformActionWithCountedOperations(messages, () =>
                {
                    // Only the checked listed items are used, together with the whole panel Data
                    // and the list service.
                    horizontalElemsOperation.CreateHorizontalElementsForRooms(listControl.Data.CheckedListedItems, component.Data, listControl.Service);
                });
            }
            else if (component.Data.SourceElements == SourceElements.Frames)
            {
                // Frames as the source produce sills, whether the panel is for floors or ceilings.
                var messages = new List<string>
                {
                    StatusStrings.CreatingSills,
                    MessageStrings.MessagePart_SillsCreated,
                    MessageStrings.NoPossibleSillToCreate
                };

                listControl?.Service?.PerformActionWithCountedOperations(messages, () =>
                {
                    // Sills are made from the checked items, which in this branch are expected to
                    // be frames.
                    horizontalElemsOperation.CreateSills(listControl.Data.CheckedListedItems, component.Data, listControl.Service);
                });
            }
        }

        /// <summary>
        /// The same rule as in the other panels applies: without length global parameters, both
        /// values are switched off global.
        /// </summary>
        void SetGlobalParameters(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                // This refreshes the global parameter names from the host before the Storage lists
                // are read.
                App.ParametersManager.UpdateGlobalParameters();
            }

            // The ?.Count > 0 test is false for a null list as well as an empty one, so both cases
            // take the else branch.
            if (App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                // Elevation and outline offset both receive the same first name. With names
                // ["A","B"], each unset value becomes "A".
                string globalParam = App.ParametersManager.Storage.AllLengthGlobalParameterNames.FirstOrDefault();

                // When selectFirstOrDefault is false, an existing name is kept even if it is no
                // longer in the list.
                if (selectFirstOrDefault || component.Data.ElevationParam.UIName == null)
                {
                    component.Data.ElevationParam.UIName = globalParam;
                }

                if (selectFirstOrDefault || component.Data.OutlineOffsetParam.UIName == null)
                {
                    component.Data.OutlineOffsetParam.UIName = globalParam;
                }
            }
            else
            {
                // Only IsGlobal is cleared here, and any earlier UIName stays as it was.
                component.Data.ElevationParam.IsGlobal = false;
                component.Data.OutlineOffsetParam.IsGlobal = false;
            }
        }

        void SetLevels(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                // This refreshes the level data from the host before the names are read.
                App.Retriever.UpdateLocalLevels();
            }

            // The room-level entry is always placed first, so a default LevelName resolves to it
            // rather than to an actual level.
            var tempList = new System.Collections.ObjectModel.ObservableCollection<string>
            {
                GeneralStrings.Level_RoomLevel
            };
            // With levels ["L1","L2"], the list becomes [room-level entry, L1, L2].
            tempList.AddRange(App.Retriever.GetLocalLevelNames());
            // The shared list is replaced rather than cleared, so bindings to the old collection
            // will not see the new names.
            App.ParametersManager.Storage.ReferenceRoomLevelNames = tempList;

            // Unlike the type name in the frames panel, a stale LevelName is not checked against
            // the new list, so it stays unless selectFirstOrDefault is true.
            if (selectFirstOrDefault || component.Data.ElevationParam.LevelName == null)
            {
                component.Data.ElevationParam.LevelName = App.ParametersManager.Storage.ReferenceRoomLevelNames.FirstOrDefault();
            }
        }

        void SetFloorTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                App.Retriever.UpdateLocalFloorTypes();
            }

            var tempList = new System.Collections.ObjectModel.ObservableCollection<string>();
            // The list combines family names and floor type names as the retriever returns them.
            tempList.AddRange(App.Retriever.GetLocalFamilyPlusFloorTypeNames());
            App.ParametersManager.Storage.LocalFloorTypeNames = tempList;

            // TypeName is not checked against the new list. An empty list leaves it null only when
            // a reset happens here.
            if (selectFirstOrDefault || component.Data.TypeName == null)
            {
                component.Data.TypeName = App.ParametersManager.Storage.LocalFloorTypeNames.FirstOrDefault();
            }
        }

        void SetCeilingTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                // This refreshes the ceiling types from the host. The result goes into a separate
                // storage list, but both kinds of panel share the same TypeName field.
                App.Retriever.UpdateCeilingTypes();
            }

            var tempList = new System.Collections.ObjectModel.ObservableCollection<string>();
            tempList.AddRange(App.Retriever.GetLocalFamilyPlusCeilingTypeNames());
            App.ParametersManager.Storage.LocalCeilingTypeNames = tempList;

            // This keeps the same rule as floors: an existing name survives a refresh unless
            // selectFirstOrDefault is true.
            if (selectFirstOrDefault || component.Data.TypeName == null)
            {
                component.Data.TypeName = App.ParametersManager.Storage.LocalCeilingTypeNames.FirstOrDefault();
            }
        }

        void InitializeParameters()
        {
            // The panel's type, not a data flag, decides the elevation default here.
            if (component is ICeilingsCreationComponent<T>)
            {
                // Ceilings start 2500 mm above the level and are given the retriever; floors start
                // at 0 with no retriever.
                component.Data.ElevationParam = ParamsFactory.CreateMillimeterLockToLevelParam(App.Retriever, 2500D, ValueRequirement.Number);
            }
            else
            {
                component.Data.ElevationParam = ParamsFactory.CreateMillimeterLockToLevelParam(null, 0D, ValueRequirement.Number);
            }

            // The outline offset starts at 0 mm as a plain number with no level lock, for both
            // floors and ceilings.
            component.Data.OutlineOffsetParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.Number);
        }

    }
}
