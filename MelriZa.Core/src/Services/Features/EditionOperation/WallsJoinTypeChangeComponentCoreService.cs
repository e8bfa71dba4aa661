/*
 * Changes the join type at wall ends for the checked walls. Initial values choose miter and leave
 * ForceJoinType off. The change runs through the list service, which counts the operations. No
 * categories or collections are used, and linked models are turned off for listing, so the feature
 * acts on local walls.
 */
namespace MelriZa.Services.Features.EditionOperation
{
    using System.Collections.Generic;
    using MelriZa.Abstractions.Interfaces.Application;
    using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
    using MelriZa.Abstractions.Interfaces.Services;
    using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
    using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
    using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
    using MelriZa.Services.Features.Base;
    using MelriZa.Enums;
    using MelriZa.Enums.Host;
    using MelriZa.Resources.Strings;

    public class WallsJoinTypeChangeComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : MelriZa.Model.Tree.Items.Generic.BimListItem<T>, IListItem<T>, new()
    {
        private readonly IWallsJoinTypeChangeComponent<T> component;
        private readonly IListControl<T> listControl;

        /// <summary>
        /// Created by the application's operation initializer for item type T.
        /// </summary>
        public readonly IWallsOperation<T> wallsOperation;

        public WallsJoinTypeChangeComponentCoreService(IApp app, IWallsJoinTypeChangeComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;
            this.wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            this.component.Data.JoinType = TLJoinType.Miter;
            this.component.Data.ForceJoinType = false;
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>();
        }

        /// <summary>
        /// Left empty: this feature has no selectable collections to refresh.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
        }

        public void SetPropertiesValueOfListingData()
        {
            var data = this.component.ListOwner.ListingComponent?.GetData();

            if (data != null)
            {
                data.MakeLinkedModelsOptionAvailable = false;
            }
        }

        public void ChangeWallsJoinType()
        {
            List<string> messagesProcess = new List<string>() { StatusStrings.ChangingElements, MessageStrings.MessagePart_JoinTypeChanges, MessageStrings.FailedModification };

            // Passes the checked items and the whole component data, so JoinType and ForceJoinType
            // are read when the action runs. The null-conditional call skips the change if no
            // operation was created.
            this.listControl?.Service?.PerformActionWithCountedOperations(messagesProcess,
                                                                          delegate () { this.wallsOperation?.ChangeWallsJoinType(this.listControl.Data.CheckedListedItems, this.component.Data, this.listControl.Service); });
        }
    }
}
