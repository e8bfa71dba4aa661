/*
 * Runs a floor-merging operation for an edition view. The constructor captures the component, the
 * list control it owns, and a horizontal-elements host operation obtained from the app's operation
 * initializer. The category, initial-value and collection members required by the interface do
 * nothing or return an empty category list. SetPropertiesValueOfListingData turns on the
 * linked-models option in the owning listing component's data. MergeFloorsByFrame passes the list
 * control's checked items to the host operation, wrapped in the list service's counted-operation
 * helper.
 */
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

namespace MelriZa.Services.Features.EditionOperation
{
    public class FloorsMergenceComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IFloorsMergenceComponent<T> component;
        private readonly IListControl<T> listControl;

        public readonly IHorizontalElemsOperation<T> horizontalElementsOperation;

        public FloorsMergenceComponentCoreService(
            IApp app,
            IFloorsMergenceComponent<T> component) : base(app)
        {
            this.component = component;
            // The list control is read once here, so a later change of the component's
            // OwnerListControl is not seen by this service.
            listControl = component.OwnerListControl;
            horizontalElementsOperation = app.OperationInitializer.InitializeHostOperation<IHorizontalElemsOperation<T>, T>();
        }

        public void SetInitialValues() { }
        public List<RetrievalCategory> GetCategories() => new List<RetrievalCategory> { };
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false) { }

        public void SetPropertiesValueOfListingData() 
        {
            // The list owner must be an IMainListOwnerUserControl<T>, or the cast throws; a
            // missing listing component or null data skips the flag.
            var listingData = ((IMainListOwnerUserControl<T>)component.ListOwner).ListingComponent?.GetData();
            if (listingData != null) listingData.MakeLinkedModelsOptionAvailable = true;
        }

        public void MergeFloorsByFrame() 
        {
            // The status text and the two result messages are handed to the helper in this order.
            var plannedOperations = new List<string> { StatusStrings.MergingFloors, MessageStrings.MessagePart_MergesPerformed, MessageStrings.NoPossibleFloorsToMerge };
            // When the list control or its service is null, nothing runs. The lambda reads
            // CheckedListedItems only when the service invokes it, so it uses the check state at
            // that moment.
            listControl?.Service?.PerformActionWithCountedOperations(
                plannedOperations, 
                () => horizontalElementsOperation.MergeFloorsByFrames(listControl.Data.CheckedListedItems, listControl.Service),
                null);
        } 
    }
}
