/*
 * Drives a list-based solids feature that first finds which listed elements intersect, are joined
 * or cut each other, and then performs a join, unjoin, join-order switch, cut or cut removal on
 * them. The list is filled in ListInteractions through InteractionCheckFunction, which uses the
 * interaction checker on the checked items. The AllowPerform flags on the component data gate the
 * operations: ResetAllowPerfom clears them, and InteractionCheckConsequence and
 * OperationConsequence set them again once the list service has run. Before either step runs, the
 * interaction mode and category must be chosen.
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
    using MelriZa.Abstractions.Interfaces.UI.Features;
    using MelriZa.Services.Features.Base;
    using MelriZa.Enums;
    using MelriZa.Resources.Strings;

    public class SolidsOperationComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : MelriZa.Model.Tree.Items.Generic.BimListItem<T>, IListItem<T>, new()
    {
        private readonly ISolidsOperationComponent<T> component;
        private readonly IListControl<T> listControl;

        /// <summary>
        /// Obtained from the application's operation initializer for item type T;
        /// InteractionCheckFunction queries it for interacting items.
        /// </summary>
        public readonly IInteractionChecker<T> interactionChecker;
        /// <summary>
        /// Obtained the same way; PerformOperation runs it on every listed item, not only the
        /// checked ones.
        /// </summary>
        public readonly ISolidsOperation<T> solidsOperation;

        public SolidsOperationComponentCoreService(IApp app, ISolidsOperationComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;

            this.interactionChecker = app.OperationInitializer.InitializeHostOperation<IInteractionChecker<T>, T>();
            this.solidsOperation = app.OperationInitializer.InitializeHostOperation<ISolidsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            // Clears the flags before setting the default mode, so no operation is enabled until a
            // listing has run.
            this.ResetAllowPerfom();

            this.SetInteraction(SolidsInteraction.Intersections);
        }

        public List<RetrievalCategory> GetCategories()
        {
            // A single entry: this feature retrieves from all categories.
            return new List<RetrievalCategory>() { RetrievalCategory.All };
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // Forwards its own defaults, so a plain call does not refresh the stored category
            // names unless update is true.
            this.SetCategories(selectFirstOrDefault, update);
        }

        public void SetPropertiesValueOfListingData()
        {
            var data = this.component.ListOwner.ListingComponent?.GetData();

            if (data != null)
            {
                data.MakeLinkedModelsOptionAvailable = true;
            }
        }

        public void SetInteraction(SolidsInteraction mode)
        {
            this.component.Data.Interaction = mode;
            this.component.ApplyMenuItemTemplateToDropDownButton(this.component.Data.Interaction.ToString(), "Interaction");
        }

        public void SetInteractionRetrievalMode(Enums.Modes.RetrievalMode mode)
        {
            this.component.Data.InteractionRetrievalMode = mode;
            this.component.ApplyMenuItemTemplateToDropDownButton(this.component.Data.InteractionRetrievalMode.ToString(), "InteractionRetrievalMode");
        }

        /// <summary>
        /// Guards the chosen mode and category, then fills the list with interacting items. In
        /// TLFilter mode a call without ids only opens the filter view and returns. When ids are
        /// supplied they are stored on the component data, and InteractionCheckFunction later uses
        /// them to prune children.
        /// </summary>
        public void ListInteractions(ICollection<long> limitingIds = null)
        {
            if (this.component.Data.Interaction == SolidsInteraction.SelectInteractionMode)
            {
                // "Select interaction mode" is the placeholder value, so listing is refused until
                // a real mode is picked.
                this.App.DialogLauncher.ShowCancelDialog(MessageStrings.SolidsInteractionMode, Enums.DialogType.Failure);
                return;
            }

            if (this.component.Data.InteractionCategoryName == GeneralStrings.Category_SelectCategory)
            {
                this.App.DialogLauncher.ShowCancelDialog(MessageStrings.CategorySelectionRequired, Enums.DialogType.Failure);
                return;
            }

            // Clears the flags before the TLFilter early return as well, so opening the filter
            // view alone leaves every operation disabled.
            this.ResetAllowPerfom();

            if (this.component.Data.InteractionRetrievalMode == Enums.Modes.RetrievalMode.TLFilter && limitingIds == null)
            {
                this.App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<MelriZa.Model.Tree.Items.ElementItem>>(Direction.Right);
                return;
            }
            else if (limitingIds != null)
            {
                // Kept on the component data across calls. Stored ids only take effect while the
                // retrieval mode is TLFilter.
                this.component.Data.LimitingIds = limitingIds;
            }

            // Status texts for retrieving, interacting and no result, handed to the list service;
            // how each is shown is decided there.
            List<string> messagesFunction = new List<string>() { StatusStrings.RetrievingElements, StatusStrings.InteractingElements, MessageStrings.NoInteraction };

            // InteractionCheckFunction supplies the items. InteractionCheckConsequence then sets
            // the AllowPerform flags to match the mode that was listed.
            this.listControl?.Service?.FillListByFunction(messages: messagesFunction,
                                                               getFillingItems: this.InteractionCheckFunction,
                                                               runConsequences: this.InteractionCheckConsequence);
        }

        /// <summary>
        /// Stores the requested operation on the data, picks its status text, and hands the solids
        /// operation to the list service with OperationConsequence as follow-up. Every operation
        /// except SwitchJoinOrder clears all flags first. After a switch the flags stay as they
        /// were, because OperationConsequence has no branch for it.
        /// </summary>
        public void PerformOperation(SolidsOperation operation)
        {
            this.component.Data.Operation = operation;

            string statusMessage = "";

            if (this.component.Data.Operation == SolidsOperation.Join)
            {
                statusMessage = StatusStrings.JoiningElements;
                this.ResetAllowPerfom();
            }
            else if (this.component.Data.Operation == SolidsOperation.Unjoin)
            {
                statusMessage = StatusStrings.UnjoiningElements;
                this.ResetAllowPerfom();
            }
            else if (this.component.Data.Operation == SolidsOperation.SwitchJoinOrder)
            {
                statusMessage = StatusStrings.SwitchingJoinOrder;
            }
            else if (this.component.Data.Operation == SolidsOperation.RemoveCut)
            {
                statusMessage = StatusStrings.RemovingCuts;
                this.ResetAllowPerfom();
            }
            else if (this.component.Data.Operation == SolidsOperation.AddCut)
            {
                statusMessage = StatusStrings.CuttingElements;
                this.ResetAllowPerfom();
            }

            List<string> messagesFunction = new List<string>() { statusMessage, MessageStrings.SolidsOperationPerformed, MessageStrings.NoSolidsOperation };

            this.listControl?.Service?.PerformFunctionWithSuccessCheck(messages: messagesFunction,
                                                                            function: () => { return this.solidsOperation.PerformOperation(items: this.listControl.Data.ListedItems, operationData: this.component.Data, listService: this.listControl.Service); },
                                                                            runConsequences: this.OperationConsequence);
        }

        /// <summary>
        /// Disables all five operations. Each listing or operation result later enables only the
        /// ones that fit its outcome.
        /// </summary>
        private void ResetAllowPerfom()
        {
            this.component.Data.AllowPerformJoin = false;
            this.component.Data.AllowPerformUnjoin = false;
            this.component.Data.AllowPerformSwitch = false;
            this.component.Data.AllowPerformRemoveCut = false;
            this.component.Data.AllowPerformCut = false;
        }

        /// <summary>
        /// Routes the checked items to one of two checker queries by mode. Intersections, CanCut
        /// and CanBeCut find possible interactions. Joined, Cut and BeingCut find existing ones.
        /// </summary>
        private ICollection<T> InteractionCheckFunction()
        {
            ICollection<T> selectedItems = null;

            if (this.component.Data.Interaction == SolidsInteraction.Intersections || this.component.Data.Interaction == SolidsInteraction.CanCut || this.component.Data.Interaction == SolidsInteraction.CanBeCut)
            {
                selectedItems = this.interactionChecker.GetIntersectingOrCanCutItems(this.listControl.Data.CheckedListedItems, this.component.Data);
            }
            else if (this.component.Data.Interaction == SolidsInteraction.Joined || this.component.Data.Interaction == SolidsInteraction.Cut || this.component.Data.Interaction == SolidsInteraction.BeingCut)
            {
                selectedItems = this.interactionChecker.GetJoinedOrCuttingItems(this.listControl.Data.CheckedListedItems, this.component.Data);
            }

            // In TLFilter mode with stored ids, each result keeps only children whose IdValue is
            // among the ids. For example, ids {5, 7} with children 5 and 6 leave only child 5.
            if (this.component.Data.InteractionRetrievalMode == Enums.Modes.RetrievalMode.TLFilter && this.component.Data.LimitingIds != null)
            {
                foreach (var item in selectedItems!)
                {
                    item.Children = item.Children?.Where(i => this.component.Data.LimitingIds.Contains(i.IdValue)).ToList();
                }
            }

            return selectedItems;
        }

        /// <summary>
        /// Maps the listed mode to what can be done next. Intersections allows join. Joined allows
        /// unjoin and switch. CanCut or CanBeCut allows cut. Cut or BeingCut allows switch and cut
        /// removal.
        /// </summary>
        private void InteractionCheckConsequence()
        {
            if (this.component.Data.Interaction == SolidsInteraction.Intersections)
            {
                this.component.Data.AllowPerformJoin = true;
            }
            else if (this.component.Data.Interaction == SolidsInteraction.Joined)
            {
                this.component.Data.AllowPerformUnjoin = true;
                this.component.Data.AllowPerformSwitch = true;
            }
            else if (this.component.Data.Interaction == SolidsInteraction.CanCut || this.component.Data.Interaction == SolidsInteraction.CanBeCut)
            {
                this.component.Data.AllowPerformCut = true;
            }
            else if (this.component.Data.Interaction == SolidsInteraction.Cut || this.component.Data.Interaction == SolidsInteraction.BeingCut)
            {
                this.component.Data.AllowPerformSwitch = true;
                this.component.Data.AllowPerformRemoveCut = true;
            }
        }

        /// <summary>
        /// Enables the operations that can follow a successful one. Join allows unjoin and switch,
        /// unjoin allows join again, removing a cut allows cutting, and adding a cut allows switch
        /// and removal.
        /// </summary>
        private void OperationConsequence()
        {
            if (this.component.Data.Operation == SolidsOperation.Join)
            {
                this.component.Data.AllowPerformUnjoin = true;
                this.component.Data.AllowPerformSwitch = true;
            }
            else if (this.component.Data.Operation == SolidsOperation.Unjoin)
            {
                this.component.Data.AllowPerformJoin = true;
            }
            else if (this.component.Data.Operation == SolidsOperation.RemoveCut)
            {
                this.component.Data.AllowPerformCut = true;
            }
            else if (this.component.Data.Operation == SolidsOperation.AddCut)
            {
                this.component.Data.AllowPerformSwitch = true;
                this.component.Data.AllowPerformRemoveCut = true;
            }

        }

        /// <summary>
        /// When update is true, refreshes the stored model category names from the retriever. The
        /// first name is then selected if asked for, or if none is selected yet; an empty list
        /// yields null.
        /// </summary>
        private void SetCategories(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                this.App.ParametersManager.Storage.CategoryNames = this.App.Retriever.GetModelCategoriesNames(false);
            }

            if (selectFirstOrDefault || this.component.Data.InteractionCategoryName == null)
            {
                this.component.Data.InteractionCategoryName = this.App.ParametersManager.Storage.CategoryNames.FirstOrDefault();
            }
        }
    }
}
