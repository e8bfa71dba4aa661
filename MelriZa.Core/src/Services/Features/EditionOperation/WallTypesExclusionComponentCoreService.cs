/*
 * Lists wall types and deletes the checked ones. RetrieveWallTypes fills the list from the
 * retriever's wall type items at no tree level and then unchecks everything, so each refill starts
 * with nothing selected. DeleteWallTypes asks for confirmation when a checked type still has
 * elements, runs the deletion through the list service, and then retrieves the types again. The
 * same retrieval runs whenever collections are set.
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
    using MelriZa.Resources.Strings;

    public class WallTypesExclusionComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : MelriZa.Model.Tree.Items.Generic.BimListItem<T>, IListItem<T>, new()
    {
        private readonly IWallTypesExclusionComponent<T> component;
        private readonly IListControl<T> listControl;

        /// <summary>
        /// Created by the application's operation initializer for item type T; used only for the
        /// deletion.
        /// </summary>
        public readonly IWallsOperation<T> wallsOperation;

        public WallTypesExclusionComponentCoreService(IApp app, IWallTypesExclusionComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;

            this.wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            // Sets up the list's initial values with the wall types status text.
            this.listControl?.SetListInitialValues(StatusStrings.WallTypes);
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>();
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // Ignores both flags and refills the list each time.
            this.RetrieveWallTypes();
        }

        public void SetPropertiesValueOfListingData()
        {
            var data = this.component.ListOwner.ListingComponent?.GetData();

            if (data != null)
            {
                data.MakeLinkedModelsOptionAvailable = true;
            }
        }

        public void RetrieveWallTypes()
        {
            // The second slot is left null; the other two give the retrieval status and the text
            // for no wall types.
            List<string> messagesFunction = new List<string>() { StatusStrings.RetrievingElements, null, MessageStrings.NoWallTypesToRetrieve };

            this.listControl?.Service?.FillListByFunction(messagesFunction,
                                                          getFillingItems: () => { return this.App.Retriever.WallTypeItemsByFiltering<T>(false); },
                                                          runConsequences: this.RetrievalConsequences,
                                                          turnToLevel: ListLevel.None);
        }

        public void DeleteWallTypes()
        {
            // Prompts only when some checked item is an ElementItem with more than zero elements;
            // other item types count as none. Any answer except Yes stops the deletion. With no
            // checked items the expression is not true, so no prompt is shown.
            if (this.listControl.Data.CheckedListedItems?.Any(i => ((object)i as MelriZa.Model.Tree.Items.ElementItem)?.ElementsCount > 0) == true &&
                this.App.DialogLauncher.ShowYesNoDialog(MessageStrings.Question_TypeWithElementsExclusion, DialogType.Warning) != DialogResponse.Yes)
            {
                return;
            }

            List<string> messagesProcess = new List<string>() { StatusStrings.AdjustingHeights, null, MessageStrings.NoDeletedTypes };

            this.listControl?.Service?.PerformSimpleAction(messagesProcess,
                                                           () => { this.wallsOperation.DeleteWallTypes(this.listControl.Data.CheckedListedItems, this.listControl.Service); });
            // Refills the list after the action, so deleted types drop out and, through
            // RetrievalConsequences, every check is cleared.
            this.RetrieveWallTypes();
        }

        /// <summary>
        /// Unchecks every listed item after retrieval, so a deletion cannot run on a stale
        /// selection.
        /// </summary>
        private void RetrievalConsequences()
        {
            this.listControl.Service?.SetListedCheckAllPropertyValue(false);
        }
    }
}
