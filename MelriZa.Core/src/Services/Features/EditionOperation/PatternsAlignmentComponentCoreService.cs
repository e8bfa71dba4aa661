/*
 * Aligns patterns on the checked list items through a host patterns operation, run by the list
 * service's PerformActionWithCountedOperations. This component sets no initial values, asks for no
 * retrieval categories, has no collections to refresh and switches the linked-models option off.
 */
using System.Collections.Generic;

using MelriZa.Abstractions.Interfaces.Application;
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
    public class PatternsAlignmentComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
    where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IPatternsAlignmentComponent<T> component;
        private readonly IListControl<T> listControl;


        public readonly IPatternsOperation<T> patternsOperation;




        public PatternsAlignmentComponentCoreService(IApp app, IPatternsAlignmentComponent<T> component)
            : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;


            // The operation is created once per service from the app's operation initializer,
            // typed by the same T as the list.
            patternsOperation = app.OperationInitializer.InitializeHostOperation<IPatternsOperation<T>, T>();
        }

        /// <summary>
        /// There are no parameters or modes to seed for alignment.
        /// </summary>
        public void SetInitialValues() { }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>();
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false) { }

        public void SetPropertiesValueOfListingData()
        {
            var listingData = component.ListOwner.ListingComponent?.GetData();
            if (listingData != null)
                listingData.MakeLinkedModelsOptionAvailable = false;
        }

        public void AlignPatterns()
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.AligningPatterns,
                MessageStrings.MessagePart_PatternsAligned,
                MessageStrings.NoPossiblePatternToAlign
            };

            // If listControl or its Service is null, nothing runs; otherwise the checked items are
            // read only when the service invokes the lambda.
            listControl?.Service?.PerformActionWithCountedOperations(successMessageParts, ()
                => patternsOperation.AlignPatterns(listControl.Data.CheckedListedItems, listControl.Service));
        }
    }
}
