/*
 * Backs a feature that lists walls related to checked dividing elements and then adjusts their
 * heights by those elements. Initial values set the dividing-edge mode, which is stored on the
 * component data and shown on its drop-down. RetrieveWallsFromDividingElements fills the list by
 * asking the walls operation to build division groups from the checked items.
 * AdjustWallsHeightByDividingElements then runs the height adjustment over every listed item and
 * counts the changes. SetCollections keeps the stored wall type names in step with the model.
 */
namespace MelriZa.Services.Features.EditionOperation
{
    using System.Collections.Generic;
    using System.Linq;
    using MelriZa.Abstractions.Interfaces.Application;
    using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
    using MelriZa.Abstractions.Interfaces.Services;
    using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
    using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
    using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
    using MelriZa.Services.Features.Base;
    using MelriZa.Enums;
    using MelriZa.Extensions;
    using MelriZa.Resources.Strings;

    public class WallHeightAdjustmentComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : MelriZa.Model.Tree.Items.Generic.BimListItem<T>, IListItem<T>, new()
    {
        private readonly IWallHeightAdjustmentComponent<T> component;
        private readonly IListControl<T> listControl;

        /// <summary>
        /// Created by the application's operation initializer for item type T; it both builds the
        /// groups and adjusts the heights.
        /// </summary>
        public readonly IWallsOperation<T> wallsOperation;

        public WallHeightAdjustmentComponentCoreService(IApp app, IWallHeightAdjustmentComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;

            this.wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            this.SetDividingEdgeMode(mode: Enums.Modes.DividingEdgeMode.InferiorAbove);
        }

        public List<RetrievalCategory> GetCategories()
        {
            // Only instanced wall and curtain types are offered for retrieval.
            return new List<RetrievalCategory>() { RetrievalCategory.InstancedWallAndCurtainTypes };
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            this.SetInstancedWallTypes(selectFirstOrDefault, update);
        }

        public void SetPropertiesValueOfListingData()
        {
            var data = this.component.ListOwner.ListingComponent?.GetData();

            if (data != null)
            {
                data.MakeLinkedModelsOptionAvailable = true;
            }
        }

        /// <summary>
        /// Stores the mode and shows its enum name on the drop-down button keyed
        /// "DividingEdgeMode".
        /// </summary>
        public void SetDividingEdgeMode(Enums.Modes.DividingEdgeMode mode)
        {
            this.component.Data.DividingEdgeMode = mode;
            this.component.ApplyMenuItemTemplateToDropDownButton(this.component.Data.DividingEdgeMode.ToString(), "DividingEdgeMode");
        }

        public void RetrieveWallsFromDividingElements()
        {
            List<string> messagesFunction = new List<string>() { StatusStrings.RetrievingElements, StatusStrings.Walls, NoRetrievedElementsMessage };

            this.listControl?.Service?.FillListByFunction(messages: messagesFunction,
                                                          getFillingItems: () => { return this.wallsOperation.SetDivisionGroupsForDividingElements(isAdditionOperation: false, dividingItems: this.listControl.Data.CheckedListedItems, operationData: this.component.Data, listService: this.listControl.Service); });
        }

        public void AdjustWallsHeightByDividingElements()
        {
            List<string> messagesProcess = new List<string>() { StatusStrings.AdjustingHeights, MessageStrings.MessagePart_ModifiedWalls, MessageStrings.NoPossibleWallHeightToAdjust };

            // Works on ListedItems, not the checked subset, so everything retrieved by the
            // previous step is adjusted.
            this.listControl?.Service?.PerformActionWithCountedOperations(messagesProcess,
                                                                          () => { this.wallsOperation.AdjustWallsHeightByDividingElements(this.listControl.Data.ListedItems, this.listControl.Service); });
        }

        /// <summary>
        /// When update is true, refreshes instanced wall and curtain types from the model before
        /// the names are read.
        /// </summary>
        private void SetInstancedWallTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                this.App.Retriever.UpdateInstancedWallAndCurtainTypes();
            }

            // The "all types" entry always comes first, so a reset or empty selection picks it
            // rather than a specific type.
            var storageBaseTypes = new System.Collections.ObjectModel.ObservableCollection<string>() { GeneralStrings.Type_AllTypes };
            storageBaseTypes.AddRange(this.App.Retriever.GetInstancedFamilyPlusWallTypeNames());

            this.App.ParametersManager.Storage.InstancedWallTypeNames = storageBaseTypes;

            // Selects the first name either when asked to or when no type is set yet, so an
            // existing choice survives a plain refresh.
            if (selectFirstOrDefault || this.component.Data.TypeName == null)
            {
                this.component.Data.TypeName = this.App.ParametersManager.Storage.InstancedWallTypeNames.FirstOrDefault();
            }
        }
    }
}
