/*
 * Splits the checked walls vertically using a height and a vertical gap. These can be typed values
 * or length global parameters, and the new parts can be given a local wall type. SetInitialValues
 * must run before SetCollections, because SetGlobalParameters reads the height and gap parameters
 * that InitializeParameters creates. It also sets the location mode and join, miter and
 * room-bounding options. SplitWalls then hands all of this to the walls operation through the list
 * service, which counts the splits.
 */
namespace MelriZa.Services.Features.EditionOperation
{
    using System.Collections.Generic;
    using System.Linq;
    using MelriZa.Abstractions.Interfaces.Application;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
    using MelriZa.Abstractions.Interfaces.Services;
    using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
    using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
    using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
    using MelriZa.Services.Features.Base;
    using MelriZa.Enums;
    using MelriZa.Extensions;
    using MelriZa.Factory;
    using MelriZa.Model.Dtos.Features.EditionOperation;
    using MelriZa.Resources.Strings;

    public class WallsSplitComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : MelriZa.Model.Tree.Items.Generic.BimListItem<T>, IListItem<T>, new()
    {
        private readonly IWallsSplitComponent<T> component;
        private readonly IListControl<T> listControl;

        /// <summary>
        /// Created by the application's operation initializer for item type T.
        /// </summary>
        public readonly IWallsOperation<T> wallsOperation;

        public WallsSplitComponentCoreService(IApp app, IWallsSplitComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;

            this.wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            this.InitializeParameters();
            // Base location is the default, and its name is shown on the "LocationMode" drop-down.
            this.SetLocationMode(mode: Enums.Modes.LocationMode.Base);
            this.component.Data.IsJoinGeometryAllowed = true;
            this.component.Data.IsJoinEndAllowed = true;
            // Miter joins start off while geometry and end joins start on.
            this.component.Data.IsMiterJoinAllowed = false;
            this.component.Data.IsRoomBoundingAllowed = true;
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>() { RetrievalCategory.LocalWallTypes };
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // Runs global parameters before wall types; each part refreshes from the model only
            // when update is true.
            this.SetGlobalParameters(selectFirstOrDefault, update);
            this.SetWallTypes(selectFirstOrDefault, update);
        }

        public void SetLocationMode(Enums.Modes.LocationMode mode)
        {
            this.component.Data.LocationMode = mode;
            this.component.ApplyMenuItemTemplateToDropDownButton(this.component.Data.LocationMode.ToString(), "LocationMode");
        }

        public void SetPropertiesValueOfListingData()
        {
            var data = this.component.ListOwner.ListingComponent?.GetData();

            if (data != null)
            {
                data.MakeLinkedModelsOptionAvailable = false;
            }
        }

        public void SplitWalls()
        {
            List<string> messagesProcess = new List<string>() { StatusStrings.SplittingWalls, MessageStrings.MessagePart_SplitsPerformed, MessageStrings.NoPossibleWallSplitToPerform };

            this.listControl?.Service?.PerformActionWithCountedOperations(messagesProcess,
                                                                          delegate () { this.wallsOperation.SplitWalls(this.listControl.Data.CheckedListedItems, this.component.Data, this.listControl.Service); });
        }

        private void SetGlobalParameters(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                this.App.ParametersManager.UpdateGlobalParameters();
            }

            // A missing name list gives a null count, which is not greater than 0, so it falls to
            // the else branch like an empty list.
            if (this.App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                // Both the height and the gap take this same first name when selected, so they
                // start pointing at one parameter.
                string firstOrDefault = this.App.ParametersManager.Storage.AllLengthGlobalParameterNames.FirstOrDefault();
                if (selectFirstOrDefault || this.component.Data.HeightParam.UIName == null)
                {
                    this.component.Data.HeightParam.UIName = firstOrDefault;
                }

                if (selectFirstOrDefault || this.component.Data.VerticalGapParam.UIName == null)
                {
                    this.component.Data.VerticalGapParam.UIName = firstOrDefault;
                }
            }
            else
            {
                // With no length global parameters available, both values switch to plain numeric
                // input.
                this.component.Data.HeightParam.IsGlobal = false;
                this.component.Data.VerticalGapParam.IsGlobal = false;
            }
        }

        private void SetWallTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                this.App.Retriever.UpdateLocalWallTypesData();
            }

            // Unlike the instanced list in the height feature, there is no "all types" entry here.
            // The first local type is selected, or null if none exist.
            var storageBaseTypes = new System.Collections.ObjectModel.ObservableCollection<string>();
            storageBaseTypes.AddRange(this.App.Retriever.GetLocalFamilyPlusWallTypeNames());

            this.App.ParametersManager.Storage.LocalWallTypeNames = storageBaseTypes;

            if (selectFirstOrDefault || this.component.Data.TypeName == null)
            {
                this.component.Data.TypeName = this.App.ParametersManager.Storage.LocalWallTypeNames.FirstOrDefault();
            }
        }

        private void InitializeParameters()
        {
            IWallsSplitData data = this.component.Data;

            // Both start at 0 millimetres, and any number is accepted.
            data.HeightParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.Number);
            data.VerticalGapParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.Number);
        }
    }
}
