/*
 * Splits, excludes, re-materials, offsets and merges Revit Part elements on the document from the
 * injected app, and turns the resulting parts into list items of type T for a list control.
 * SetDivisionGroupsForDividingElements fills the shared groups field with one DivisionGroup per
 * dividing element, and DivideAndExcludePartsByDividingElements then consumes those stored groups;
 * the offset and picking divisions clear and refill the same field themselves. Every
 * model-changing path opens a TransactionGroup, runs one or more Transactions inside it, isolates
 * each risky element step in a SubTransaction with caught exceptions, and assimilates the group
 * into one undo step. Errors go either to the app exception handler or to FailureHandler
 * preprocessors whose text is sent to the list service once the work is done. Where a list service
 * is given, its progress bar is sized up front and advanced once per processed input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Filters;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
    /// <summary>
    /// Revit API features for Operating with Part Elements.
    /// </summary>
    public class PartsOperation<T> : IPartsOperation<T>, IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Supplies the document, the UI document, the data retriever, the exception handler and
        /// the state manager used to move focus between the plugin window and the Revit viewport.
        /// </summary>
        private readonly IRevitApp app;
        /// <summary>
        /// Division groups shared between calls: filled by SetDivisionGroupsForDividingElements and
        /// read by DivideAndExcludePartsByDividingElements. The offset and picking divisions clear
        /// and refill it, so SetDivisionGroupsForDividingElements must run again before the next
        /// division by dividing elements.
        /// </summary>
        private readonly ICollection<DivisionGroup<T>> groups;
        /// <summary>
        /// Starts with an empty group list, so a division by dividing elements called before any
        /// group setup finds nothing to divide.
        /// </summary>
        public PartsOperation(IRevitApp app)
        {
            this.app = app;
            groups = new List<DivisionGroup<T>>();
        }

        /// <summary>
        /// Public entry that delegates to the private implementation. It returns the dividing items
        /// that end up with part children, and in addition mode it keeps the groups stored by
        /// earlier calls.
        /// </summary>
        public List<T> SetDivisionGroupsForDividingElements(
            bool isAdditionOperation,
            ICollection<T> dividingItems, 
            IPartsEditionData operationData,
            ListControlCoreService<T> listService)
        {
            return P_SetDivisionGroupsForDividingElements(
                isAdditionOperation, 
                dividingItems, 
                operationData,
                listService);            
        }

        /// <summary>
        /// Delegates to the private implementation that divides the parts recorded in the stored
        /// groups. hasFailed reports any division, exclusion or replacement failure.
        /// </summary>
        public List<T> DivideAndExcludePartsByDividingElements(
            ICollection<T> dividingItems, 
            IPartsEditionData operationData, 
            out bool hasFailed,
            ListControlCoreService<T> listService)
        {
            return P_DivideAndExcludePartsByDividingElements(
                dividingItems,
                operationData,
                out hasFailed,
                listService);
        }

        /// <summary>
        /// Delegates to the private implementation that divides each given part at an offset; it
        /// replaces the stored groups with the new ones.
        /// </summary>
        public List<T> DivideAndExcludePartsByOffset(
            ICollection<T> partItems, 
            IPartsEditionData operationData, 
            out bool hasFailed,
            ListControlCoreService<T> listService)
        {
            return P_DivideAndExcludePartsByOffset(
                partItems,
                operationData,
                out hasFailed,
                listService);
        }

        /// <summary>
        /// Delegates to the private implementation that asks the user to pick part faces and
        /// divides at an offset from each picked face.
        /// </summary>
        public List<T> DivideAndExcludePartsByPicking(
            IPartsEditionData operationData, 
            out bool hasFailed,
            ListControlCoreService<T> listService)
        {
            return P_DivideAndExcludePartsByPicking(
                operationData,
                out hasFailed,
                listService);
        }

        /// <summary>
        /// Delegates to the private implementation that offsets the faces the user picks and
        /// returns one item per successful offset.
        /// </summary>
        public List<T> OffsetPartsFacesByPicking(
            IPartsEditionData operationData,
            ListControlCoreService<T> listService)
        {
            return P_OffsetPartsFacesByPicking(
                operationData, 
                listService);
        }

        /// <summary>
        /// Delegates to the private implementation that offsets the base, top or end faces of each
        /// given part.
        /// </summary>
        public void OffsetPartsFaces(
            ICollection<T> partItems,
            IPartsEditionData operationData,
            ListControlCoreService<T> listService)
        {
            P_OffsetPartsFaces(
               partItems,
               operationData,
               listService);
        }

        /// <summary>
        /// Delegates to the picking merge; false means nothing was merged or a cluster merge threw.
        /// </summary>
        public bool MergePartsByPicking(ListControlCoreService<T> listService)
        {
            return P_MergePartsByPicking(listService);
        }

        /// <summary>
        /// Delegates to the filtering merge for the given part items.
        /// </summary>
        public bool MergePartsByFiltering(ICollection<T> partItems, ListControlCoreService<T> listService)
        {
            return P_MergePartsByFiltering(partItems, listService);
        }

        #region Parameters
        /// <summary>
        /// Builds one DivisionGroup per valid dividing element from the intersections between that
        /// element and all parts of the configured material, attaches the intersected original
        /// parts as children of the dividing item, and stores every group that brought new
        /// children. Nothing is divided here; the transactions only hold the view visibility switch
        /// and whatever SetPartsIntersections writes.
        /// </summary>
        private List<T> P_SetDivisionGroupsForDividingElements(
            bool isAdditionOperation, 
            ICollection<T> dividingItems,
            IPartsEditionData operationData,
            ListControlCoreService<T> listService)
        {
            // All transactions below run on this document; its active view is the one whose part
            // visibility is switched and restored.
            var document = app.GetDocument();

            // Final items to add to list backup.
            var retrievedItems = new List<T>();

            // True only for the two linked dividing-edge modes. It is handed to
            // SetPartsIntersections together with the transform from the element data, so the
            // intersection step knows whether that transform applies.
            var considerLinkedTransform =
                operationData.DividingEdgeMode == 
                DividingEdgeMode.SelectedElementLinkedJoined ||
                operationData.DividingEdgeMode == 
                DividingEdgeMode.SelectedElementLinkedSeparate;

            // At adding operation, gets previously included parts elements ids.
            var alreadyIncludedPartIds = new List<long>();
            // A replace run drops every stored group. An addition run keeps them and gathers their
            // original part ids; for example, if stored groups hold parts 101 and 102, a new
            // divider crossing 102 and 103 lists only 103 as a new child.
            if (!isAdditionOperation) groups?.Clear();
            else alreadyIncludedPartIds
                    .AddRange(groups
                        ?.SelectMany(g => g
                            .PartDivisions
                            .Select(d => d.OriginalPartIdValue)));

            // Update progress bar value.
            listService?.ProgressIncrementUpdate(dividingItems.Count);

            // The user's part visibility is captured here and written back after the main
            // transaction.
            var currentView = document.ActiveView;
            // Restored in the closing sub-transaction even though the view is switched to show
            // parts and originals meanwhile.
            var currentPartVisibility = currentView.PartsVisibility;

            // The visibility switch, the main work and the visibility restore are three
            // transactions in this group, and Assimilate folds them into a single undo step named
            // after SetDivisionGroups.
            using var transactionGroup = new TransactionGroup(document, TransactionStrings.SetDivisionGroups);
            transactionGroup.Start();

            // Committed on its own before the main transaction opens, so the view shows both parts
            // and their original elements while intersections are computed.
            using (var subTrans = new Transaction(document, "Set Walls Visibility"))
            {
                subTrans.Start();
                document.ActiveView.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;
                subTrans.Commit();
            }

            // Holds the work done for all dividers; it is committed once after the loop.
            using var trans = new Transaction(document, TransactionStrings.SetDivisionGroups);
            trans.Start();

            // Create new division instance for each divider.
            foreach (var dividingItem in dividingItems)
            {
                // Get divider element.
                var elementData = dividingItem.GetElementData<T, Element>(document);
                // The element data also carries the transform used later for linked elements.
                var dividingElement = elementData?.Element;
                // Missing or deleted dividers are skipped but still count toward progress, so the
                // bar still reaches its total.
                if (dividingElement is null || 
                    !dividingElement?.IsValidObject == true) 
                { 
                    // Keeps the progress count in step with the dividing items.
                    listService?.ProgressIncrement(1);
                    continue; 
                }

                // If not addition operations, clears previously children items.
                if (!isAdditionOperation) dividingItem.Children?.Clear();

                // Create new division instance.
                var newGroup = new DivisionGroup<T>(document, dividingElement);
                // Parts are re-queried for every divider, filtered by the configured part material
                // name, so each group tests against the current set of parts.
                var allParts = ((RevitDataRetriever)app.Retriever).PartsRetrievalByFiltering(operationData.PartMaterialName);

                // Computes the part divisions for this divider; the error text it produces is
                // appended to the app exception log and does not stop the loop.
                newGroup.SetPartsIntersections(
                    allParts,
                    elementData.Transform,
                    considerLinkedTransform,
                    out string errorMessage);
                // Appends whatever SetPartsIntersections reported, including an empty message when
                // nothing failed.
                app.ExceptionHandler.AppendToExceptionMessage(errorMessage);

                // If not valid and has no items, skip.
                if (newGroup is null)
                {
                    // A divider that still has children from earlier additions is returned even
                    // when it yields nothing new.
                    if (dividingItem.Children?.Count > 0)
                    {
                        retrievedItems.Add(dividingItem);
                    }

                    listService?.ProgressIncrement(1);
                    continue;
                }

                // Set only when this divider contributes at least one child, and decides whether
                // the whole group is stored.
                var hasNewChildren = false;

                /* Add all the new children items to visual list.
                 * The group is kept only when it brings new children.
                 */

                var parts = isAdditionOperation ? 
                    newGroup.PartDivisions
                    .Where(d => !alreadyIncludedPartIds.Contains(d.OriginalPartIdValue))
                    .Select(d => d.OriginalPart.CreateItem<T>())
                    : newGroup.PartDivisions.Select(d => d.OriginalPart.CreateItem<T>());

                // The query is deferred, so counting here and the AddRange below each enumerate it
                // and each create items from the original parts.
                if (parts != null && parts.Count() > 0)
                {
                    // Children are the original parts crossed by this divider, not the parts
                    // produced by a later division.
                    dividingItem.Children?.AddRange(parts);
                    hasNewChildren = true;
                }

                // The group is stored with all of its part divisions, including those whose parts
                // were already listed under another divider.
                if (hasNewChildren)
                {
                    // Only groups that brought new children become part of the shared state read
                    // by the division step.
                    groups?.Add(newGroup);
                }

                // Include into retrieved items the dividing items that have children.
                if (dividingItem.Children?.Count > 0)
                {
                    // Dividers with no children at all are left out of the returned list.
                    retrievedItems.Add(dividingItem);
                }

                // One increment per divider, matching the size set before the loop.
                listService?.ProgressIncrement(1);
            }

            // Commits the work for all dividers before the view is restored.
            trans.Commit();

            // Writes back the part visibility captured before the switch.
            using (var subTrans = new Transaction(document, "Set User Visibility"))
            {
                subTrans.Start();
                // Uses the value saved at the start, so the user's setting survives the temporary
                // ShowPartsAndOriginal.
                document.ActiveView.PartsVisibility = currentPartVisibility;
                subTrans.Commit();
            }

            // Merges the three transactions into one undo entry.
            transactionGroup.Assimilate();

            // Holds the dividing items with children; the caller uses them as the list backup.
            return retrievedItems;
        }

        /// <summary>
        /// Divides the parts recorded in the stored groups, then either lists the new parts under
        /// their dividing element (Division mode) or excludes or re-materials the chosen sub-parts
        /// (other modes). The stored groups must have been set by
        /// SetDivisionGroupsForDividingElements first.
        /// </summary>
        private List<T> P_DivideAndExcludePartsByDividingElements(
            ICollection<T> dividingItems, 
            IPartsEditionData operationData, 
            out bool hasFailed,
            ListControlCoreService<T> listService)
        {
            // List to receive failure messages.
            var failureHandlers = new List<FailureHandler>();

            // Set to true if any group reports a division failure or any exclusion or replacement
            // step fails.
            hasFailed = false;
            var resultItemsList = new List<T>();
            // Original part ids already divided during this call; shared across all groups so a
            // part crossed by two dividers is divided only by the first one.
            var alreadyDividedPartIds = new List<long>();
            // The same document is used for division, the part lookup and exclusion.
            var document = app.GetDocument();

            // Get all operation data
            var revitOperationData = operationData
                .GetRevitClass(app.Retriever as RevitDataRetriever);

            // Replace mode needs a target material; without it the method returns an empty list
            // before opening any transaction, with hasFailed still false.
            if (revitOperationData.OperationMode == PartsOperationMode.Replace &&
                revitOperationData.Material is null) return resultItemsList;

            // Divide and exclude parts.
            using var transactionGroup = new TransactionGroup(document, TransactionStrings.DivideExcludePartsByFiltering);
            // The divide transaction and, outside Division mode, the exclude transaction both run
            // inside this group and end as one undo step.
            transactionGroup.Start();

            // All divisions happen in this one transaction; each individual division is wrapped in
            // a SubTransaction inside DivideParts.
            using (var trans = new Transaction(document, "Divide Parts"))
            {
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // A new handler per transaction; all handlers are kept in a list so their messages
                // can be reported after the group is assimilated.
                var fHandler = new FailureHandler();
                failureHandlers.Add(fHandler);

                // Installs the handler as the failures preprocessor for this transaction only.
                failureHandlingOptions.SetFailuresPreprocessor(fHandler);
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Update progress bar.
                var divisionGrouping = groups.GroupBy(g => g.DividingElement?.Id?.GetValue()).ToList();
                // Groups are bucketed by dividing element id so progress counts dividers rather
                // than groups: three stored groups, two of them from the same wall, give a total
                // of 2. Groups without a dividing element share a single null key.
                listService?.ProgressIncrementUpdate(divisionGrouping.Count);

                // Divide parts.
                foreach (var grouping in divisionGrouping)
                {
                    foreach (var divisionGroup in grouping)
                    {
                        // Links the stored part divisions to the given dividing items before the
                        // division runs.
                        divisionGroup.MatchPartsAndDivisions(dividingItems);
                        // The shared id list is passed by ref so parts divided by an earlier group
                        // are skipped here.
                        DivideParts(document, divisionGroup, ref alreadyDividedPartIds, out bool hasDivisionFailure);
                        // Any group failing marks the whole call as failed, while later groups
                        // still run.
                        if (hasDivisionFailure) { hasFailed = true; }
                    }

                    // One increment per dividing element bucket.
                    listService?.ProgressIncrement(1);
                }

                // Committed before the part lookup below, so the new parts exist in the document
                // when it is queried.
                trans.Commit();
            }

            // Get all current document parts, already divided ones.
            var documentParts = document.GetElementsOfClass<Part>().ToList();

            // Exclude Parts.
            if (revitOperationData.OperationMode == PartsOperationMode.Division)
            {
                // Get all parts resulting from previous divide operation.
                foreach (var divisionGroup in groups)
                {
                    // May be null for a group without a dividing element; then no item is built
                    // and the group contributes nothing.
                    var dividingElement = divisionGroup.DividingElement;
                    // A fresh item per group, so a divider with several groups appears once per
                    // group in the result.
                    var element = dividingElement?.CreateItem<T>();

                    // Get all parts into all previously divided ones.
                    foreach (var partDivision in divisionGroup.PartDivisions)
                    {
                        // A new part belongs to this division when the host id of its first source
                        // element equals the original part id; for example, dividing part 500
                        // yields parts whose first source points to host 500.
                        partDivision.NewParts = documentParts
                            .Where(p =>
                            p.GetSourceElementIds()
                            .FirstOrDefault()?.HostElementId?.GetValue() ==
                            partDivision.OriginalPart.Id?.GetValue())
                            .Select(e => e)
                            .ToList();
                        // Each new part is added as a child of the dividing element item.
                        foreach (var item in partDivision.NewParts)
                        {
                            // The original parts themselves are not listed here, only the parts
                            // created by the division.
                            element?.Children.Add(item.CreateItem<T>());
                        }
                    }

                    /* If group was returned (even those with no items found), 
                     * include into list control data backup.*/
                    if (element?.Children?.Count > 0)
                    {
                        // Only groups that produced at least one new part are returned.
                        resultItemsList.Add(element);
                    }
                }
            }
            else
            {
                // Exclusion or replacement changes run in their own transaction, with its own
                // failure handler.
                using var trans = new Transaction(document, "Exclude Parts");
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // Second handler of this call; its messages are reported together with the divide
                // handler's.
                var fHandler = new FailureHandler();
                failureHandlers.Add(fHandler);

                // Installs this handler as the failures preprocessor for the exclude transaction.
                failureHandlingOptions.SetFailuresPreprocessor(fHandler);
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Each stored group is processed against the full list of parts queried after the
                // divide commit.
                foreach (var divisionGroup in groups)
                {
                    // Used only to create the parent item under which the output parts are listed.
                    var dividingElement = divisionGroup.DividingElement;
                    // Null when the group has no dividing element, in which case its output parts
                    // are not listed.
                    var element = dividingElement?.CreateItem<T>();
                    // Returns the parts chosen for replacement or the companion parts of excluded
                    // ones, and reports whether any step threw.
                    var outputParts = ExcludeReplaceParts(
                        document, 
                        divisionGroup,
                        documentParts, 
                        revitOperationData,
                        out bool hasExcludingReplacingFailed);
                    // Add outputs to list control backup.
                    foreach (var item in outputParts)
                    {
                        // A null output part yields a null child because the item creation is
                        // null-conditional.
                        element?.Children?.Add(item?.CreateItem<T>());
                        // The failure flag is only copied while iterating output parts, so a group
                        // that fails and returns no parts does not set hasFailed.
                        if (hasExcludingReplacingFailed) { hasFailed = true; }
                    }

                    /* If group was returned (even those with no items found), 
                     * include into list control data backup.*/
                    if (element?.Children?.Count > 0)
                    {
                        // Dividers whose groups produced no output are not returned.
                        resultItemsList.Add(element);
                    }
                }

                // Commits all exclusions and replacements before the group is assimilated.
                trans.Commit();
            }

            // Folds the divide and exclude transactions into one undo step.
            transactionGroup.Assimilate();

            // Add internal operation messages to progress bar.
            foreach(var failureHandler in failureHandlers)
            {
                // One error message per collected handler: one after a Division-mode run, two
                // otherwise.
                listService?.UpdateIncomingMessage(
                    failureHandler?.GetFailureString(), 
                    DialogType.Error);
            }

            // Dividing items with their resulting parts as children.
            return resultItemsList;
        }

        /// <summary>
        /// Divides each given part at an offset, building a fresh group per part, then returns
        /// either all new parts (Division mode) or the parts chosen for exclusion or replacement.
        /// It needs a material in every mode and replaces the stored groups.
        /// </summary>
        private List<T> P_DivideAndExcludePartsByOffset(
            ICollection<T> partItems,
            IPartsEditionData operationData,
            out bool hasFailed,
            ListControlCoreService<T> listService)
        {
            // Stays false unless a division or exclusion step reports a failure.
            hasFailed = false;

            // List to receive failure messages.
            var failureHandlers = new List<FailureHandler>();

            // Flat list of part items; unlike the dividing-element variant, results are not nested
            // under a parent item.
            var resultItemsList = new List<T>();
            // Shared across every part of the call so an original part is divided at most once.
            var alreadyDividedPartIds = new List<long>();
            // The parts are looked up in this document through their item data.
            var document = app.GetDocument();

            // Get all operation data
            var revitOperationData = operationData
                .GetRevitClass(app.Retriever as RevitDataRetriever);

            // Get divisions data for those parts to be divided.
            if (revitOperationData.Material is null) 
                return resultItemsList;

            // Clear previous divisions.
            groups.Clear();

            // Divide and exclude parts.
            using var transactionGroup = new TransactionGroup(document, TransactionStrings.PartsOperationByOffset);
            // At this point a missing material has already returned an empty list and the stored
            // groups have been cleared, so the groups below come only from this call.
            transactionGroup.Start();

            /* Parts are first divided in all cases. 
             * Then, if "Division" mode is active, original and part divided are splitted.
             * If "Replace" mode, new parts replace original ones at parent walls.
             */
            using (var trans = new Transaction(document, "Divide Parts"))
            {
                // All offset divisions of this call are made in this transaction.
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // This handler's messages are reported to the list service after assimilation.
                var fHandler = new FailureHandler();
                failureHandlers.Add(fHandler);
                // Installs the handler as the failures preprocessor for the divide transaction.
                failureHandlingOptions.SetFailuresPreprocessor(fHandler);
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Update progress bar.
                listService?.ProgressIncrementUpdate(partItems.Count);

                // One iteration and one progress step per given item.
                foreach (var item in partItems)
                {
                    // The item resolves to a Part in this document; null when it does not.
                    var part = item.GetElementData<T,Part>(document)?.Element;
                    // Deleted or unresolved parts are skipped but still advance the progress bar.
                    if (part is null || part?.IsValidObject != true)
                    {
                        // Keeps the progress total in step with the given items.
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // Get parameters data for dividing, including offset.
                    var divisionGroup = new DivisionGroup<T>(document);
                    // SetOffset reports problems through this message instead of throwing; an
                    // empty message means none.
                    string errorMessage;
                    // No picked face is given here, so the offset is based on the part, the offset
                    // value and the location mode alone.
                    divisionGroup.SetOffset(
                        part, 
                        revitOperationData.Offset,
                        revitOperationData.LocationMode, 
                        null,
                        out errorMessage);
                    // The message is appended to the log and processing continues with the group
                    // as built.
                    app.ExceptionHandler.AppendToExceptionMessage(errorMessage);

                    // If not valid, skip.
                    if (divisionGroup is null)
                    {
                        // Keeps the progress count aligned for the skip branch.
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // Add group to list backup.
                    groups.Add(divisionGroup);

                    // Divide parts but no append.
                    DivideParts(document, divisionGroup, ref alreadyDividedPartIds, out bool hasDivisionFailure);
                    // A failure on one part marks the whole call as failed, but the loop
                    // continues.
                    if (hasDivisionFailure) { hasFailed = true; }

                    // One increment per processed part.
                    listService?.ProgressIncrement(1);
                }

                // Committed before the document parts are queried below.
                trans.Commit();
            }

            // Get all current document parts, already divided ones.
            var documentParts = document.GetElementsOfClass<Part>().ToList();

            // Offset sub parts.
            if (revitOperationData.OperationMode == PartsOperationMode.Division)
            {
                // Get all parts resulting from previous divide operation.
                foreach (var divisionGroup in groups)
                {
                    // Each division of each group is matched to the parts it produced.
                    foreach (var partDivision in divisionGroup.PartDivisions)
                    {
                        // Same ownership rule as the dividing-element path: the first source
                        // element's host id must equal the original part id.
                        partDivision.NewParts = documentParts
                            .Where(p =>
                            p.GetSourceElementIds()
                            .FirstOrDefault()?.HostElementId?.GetValue() ==
                            partDivision.OriginalPart.Id?.GetValue())
                            .Select(e => e)
                            .ToList();
                        // All new parts are returned, not only one side of the division.
                        foreach (var item in partDivision.NewParts)
                        {
                            // Each new part becomes its own top-level item in the result.
                            resultItemsList.Add(item.CreateItem<T>());
                        }
                    }
                }
            }
            else
            {
                // Exclusion or replacement runs in a second transaction within the same group.
                using var trans = new Transaction(document, "Exclude Parts");
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // A separate handler for the exclude transaction, reported alongside the divide
                // one.
                var fHandler = new FailureHandler();
                failureHandlers.Add(fHandler);
                // Installs the handler as the failures preprocessor for the exclude transaction.
                failureHandlingOptions.SetFailuresPreprocessor(fHandler);
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Every group built in this call goes through exclusion or replacement.
                foreach (var divisionGroup in groups)
                {
                    // The location and operation modes in the operation data decide which new
                    // parts are selected.
                    var outputParts = ExcludeReplaceParts(
                        document, 
                        divisionGroup,
                        documentParts, 
                        revitOperationData,
                        out bool hasExcludingReplacingFailed);
                    // The items are created without a null check on the output part.
                    foreach (var item in outputParts)
                    {
                        // Output parts are listed flat, one item per part.
                        resultItemsList.Add(item.CreateItem<T>());
                        // Set only while iterating, so a failing group without output parts leaves
                        // hasFailed false.
                        if(hasExcludingReplacingFailed) { hasFailed = true; }
                    }
                }

                // Commits every exclusion and replacement of this call.
                trans.Commit();
            }

            // Both transactions become one undo entry.
            transactionGroup.Assimilate();

            // Add internal operation messages to progress bar.
            foreach (var failureHandler in failureHandlers)
            {
                // Reports each handler's collected failures as an error message.
                listService?.UpdateIncomingMessage(
                    failureHandler?.GetFailureString(),
                    DialogType.Error);
            }

            // Returned items are the new parts in Division mode, otherwise the parts selected for
            // change.
            return resultItemsList;
        }

        /// <summary>
        /// Lets the user pick part faces and divides each picked part at an offset from its picked
        /// face, then lists or excludes the results as in the offset division. During the pick the
        /// view shows parts only and walls semi-transparent; those settings are restored in a
        /// finally block.
        /// </summary>
        private List<T> P_DivideAndExcludePartsByPicking(
            IPartsEditionData operationData, 
            out bool hasFailed,
            ListControlCoreService<T> listService)
        {
            // Stays false unless a division or exclusion reports a failure.
            hasFailed = false;

            // List to receive failure messages.
            var failureHandlers = new List<FailureHandler>();

            // Filled only after a successful pick.
            var resultItemsList = new List<T>();
            // Prevents a part picked on several faces from being divided more than once.
            var alreadyDividedPartIds = new List<long>();
            // The UI document is needed for the face selection.
            var uiDocument = app.GetUIDocument();
            // All transactions below run on the document of the UI document.
            var document = uiDocument.Document;

            // Get all operation data.
            var revitOperationData = operationData
                .GetRevitClass(app.Retriever as RevitDataRetriever);

            // Get divisions data for those parts to be divided.
            if (revitOperationData.Material is null) 
                return resultItemsList;
            
            // Pick Parts Faces
            var currentView = document.ActiveView;
            // Captured before the view is switched to parts only, and written back in the finally
            // block.
            var currentPartVisibility = currentView.PartsVisibility;
            // Reuses the offset transaction name, so the undo entry reads the same as the offset
            // division.
            using var transactionGroup = new TransactionGroup(document, TransactionStrings.PartsOperationByOffset);
            transactionGroup.Start();

            // Wall category overrides are read from the active view so they can be changed during
            // the pick and restored afterwards.
            var wallsCat = Category.GetCategory(
                document,
                BuiltInCategory.OST_Walls);
            // Used to read and write the walls' category overrides on the active view.
            ElementId wallsCatId = wallsCat.Id;
            // The same settings object is changed for the pick and changed back for the restore.
            OverrideGraphicSettings wallOvverideGraphicSettings =
                uiDocument.Document.ActiveView.GetCategoryOverrides(wallsCatId);
            // The user's wall surface transparency, written back after the pick.
            int previousTransparency = wallOvverideGraphicSettings.Transparency;

            // Committed before the pick so the user sees only parts, with wall surfaces at
            // transparency 75.
            using (var trans = new Transaction(document, "Set Walls Visibility"))
            {
                // Opens the transaction that applies the temporary view settings.
                trans.Start();
                // Switches the active view to show parts only for the duration of the pick.
                document.ActiveView.PartsVisibility = PartsVisibility.ShowPartsOnly;
                // Walls are drawn at transparency 75 while faces are picked.
                wallOvverideGraphicSettings.SetSurfaceTransparency(75);
                // Applies the changed overrides to the walls category in the active view.
                document.ActiveView.SetCategoryOverrides(wallsCatId, wallOvverideGraphicSettings);
                // Committed before PickObjects so the user sees the temporary settings during the
                // selection.
                trans.Commit();
            }

            // Stays null if the pick throws, for instance when the user cancels it.
            List<Reference> selectedReferences = null;

            // Ensure removal of the filter.
            try
            {
                //Select Part Faces                
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectPartFaces);
                // Only faces accepted by FaceSelectionFilter for the Parts category can be
                // selected; the prompt is shown in the status bar.
                selectedReferences = uiDocument.Selection.PickObjects(
                    Autodesk.Revit.UI.Selection.ObjectType.Face, 
                    new FaceSelectionFilter(document, BuiltInCategory.OST_Parts),
                    MessageStrings.SelectPartFaces).ToList();
            }
            catch (Exception exc)
            {
                // Cancellation and any other pick exception are logged rather than rethrown.
                app.ExceptionHandler?.AppendToExceptionMessage(MessageUtils
                        .FormatErrorLogMessagePart(string.Empty,
                        "Pick Part Face",
                        exc.Message,
                        exc.StackTrace));
            }
            finally
            {
                // Runs whether or not the pick succeeded, returning focus and restoring
                // transparency and part visibility in its own transaction.
                app.StateManager?.RestoreMainContainerFocus();
                // A separate transaction inside the same group, so both view changes end up in the
                // single undo step or are discarded together.
                using (var trans = new Transaction(document, "Set User Visibility"))
                {
                    // Opens the transaction that writes back the saved settings.
                    trans.Start();
                    // Writes back the transparency saved before the pick.
                    wallOvverideGraphicSettings.SetSurfaceTransparency(previousTransparency);
                    // Reapplies the restored overrides to the walls category.
                    uiDocument.Document.ActiveView.SetCategoryOverrides(wallsCatId, wallOvverideGraphicSettings);
                    // Returns the view to the user's original part visibility.
                    document.ActiveView.PartsVisibility = currentPartVisibility;
                    // Committed even when the pick failed.
                    trans.Commit();
                }
            }

            // Divide Parts
            if (selectedReferences is null)
            {
                // With no selection the whole group is rolled back, discarding the two visibility
                // transactions so no undo entry remains.
                transactionGroup.RollBack();
                // An empty list and hasFailed false tell the caller nothing was done.
                return resultItemsList;
            }

            // Clear previous divisions.
            groups.Clear();

            // The stored groups were cleared just before this, only after a successful pick, so a
            // cancelled pick leaves the previous groups in place.
            using (var trans = new Transaction(document, "Divide Parts"))
            {
                // All picked-face divisions run in this transaction.
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // This handler's text is reported after the group is assimilated.
                var fHandler = new FailureHandler();
                failureHandlers.Add(fHandler);
                // Installs the handler as the failures preprocessor for the divide transaction.
                failureHandlingOptions.SetFailuresPreprocessor(fHandler);
                // The options take effect for this transaction only.
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Update progress bar.
                listService?.ProgressIncrementUpdate(selectedReferences.Count);

                // One iteration and one progress step per picked face.
                foreach (var selectedReference in selectedReferences)
                {
                    // A reference whose element is not a Part yields null and is skipped.
                    var part = (uiDocument.Document.GetElement(selectedReference) as Part);
                    // Covers both non-part elements and deleted parts.
                    if (part?.IsValidObject != true) 
                    { 
                        // Skips still advance the progress bar.
                        listService?.ProgressIncrement(1);
                        continue; 
                    }

                    // The face geometry is taken from the reference; it is null when the reference
                    // is not a face.
                    var picketFace = part
                        .GetGeometryObjectFromReference(selectedReference) as Face;

                    // Get parameters data for dividing, including offset.
                    var divisionGroup = new DivisionGroup<T>(uiDocument.Document, part);
                    // Filled by SetOffset with any error text.
                    string errorMessage;
                    // Passing the picked face makes the offset relative to that face instead of to
                    // the part alone.
                    divisionGroup.SetOffset(
                        part,
                        revitOperationData.Offset,
                        revitOperationData.LocationMode,
                        picketFace,
                        out errorMessage);
                    // The message is logged and the loop continues.
                    app.ExceptionHandler.AppendToExceptionMessage(errorMessage);

                    // If not valid, skip.
                    if (divisionGroup is null)
                    {
                        // Keeps the progress count aligned for the skip branch.
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // Add group to list backup.
                    groups.Add(divisionGroup);

                    // Divide parts but no append.
                    DivideParts(document, divisionGroup, ref alreadyDividedPartIds, out bool hasDivisionFailure);
                    // One failing part marks the call failed while the rest continue.
                    if (hasDivisionFailure) { hasFailed = true; }

                    // One increment per picked reference.
                    listService?.ProgressIncrement(1);
                }

                // New parts exist in the document only after this commit, so the lookup below
                // follows it.
                trans.Commit();
            }

            // Get all current document parts, already divided ones.
            var documentParts = document.GetElementsOfClass<Part>().ToList();

            // Offset or Exclude sub parts.
            if (revitOperationData.OperationMode == PartsOperationMode.Division)
            {
                // Get all parts resulting from previous divide operation.
                foreach (var divisionGroup in groups)
                {
                    // Matches each division to its new parts.
                    foreach (var partDivision in divisionGroup.PartDivisions)
                    {
                        // Same first-source host id test used by the other divisions.
                        partDivision.NewParts = documentParts
                            .Where(p =>
                            p.GetSourceElementIds()
                            .FirstOrDefault()?.HostElementId?.GetValue() ==
                            partDivision.OriginalPart.Id?.GetValue())
                            .Select(p => p)
                            .ToList();
                        // Every new part of every division is returned in Division mode.
                        foreach (var item in partDivision.NewParts)
                        {
                            // Each new part becomes a top-level result item.
                            resultItemsList.Add(item.CreateItem<T>());
                        }
                    }
                }
            }
            else
            {
                // Runs only outside Division mode, inside the same transaction group.
                using var trans = new Transaction(document, "Exclude Parts");
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // A second handler whose text is reported with the divide handler's.
                var fHandler = new FailureHandler();
                // Kept for reporting after assimilation.
                failureHandlers.Add(fHandler);
    
                // Installs the handler as the failures preprocessor for the exclude transaction.
                failureHandlingOptions.SetFailuresPreprocessor(fHandler);
                // The options take effect for this transaction only.
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Each picked-face group is excluded or replaced using its picked face.
                foreach (var divisionGroup in groups)
                {
                    // The picked face recorded in each division selects the sub-part that crosses
                    // the reference curve.
                    var outputParts = ExcludeReplaceParts(
                        document, 
                        divisionGroup,
                        documentParts, 
                        revitOperationData,
                        out bool hasExcludingReplacingFailed);
                    // Each output part becomes a result item.
                    foreach (var item in outputParts)
                    {
                        // The output part is used without a null check.
                        resultItemsList.Add(item.CreateItem<T>());
                        // Copied only while iterating output parts.
                        if (hasExcludingReplacingFailed) { hasFailed = true; }
                    }
                }

                // Commits the exclusions and replacements.
                trans.Commit();
            }

            // All five transactions of this call become one undo entry.
            transactionGroup.Assimilate();

            // Add internal operation messages to progress bar.
            foreach (var failureHandler in failureHandlers)
            {
                // One message per handler.
                listService?.UpdateIncomingMessage(
                    failureHandler?.GetFailureString(),
                    DialogType.Error);
            }

            // New parts in Division mode, otherwise the selected parts.
            return resultItemsList;
        }

        /// <summary>
        /// Lets the user pick part faces and offsets each offsettable picked face by the configured
        /// value, or by half the host wall width or height when the value is zero. One failure
        /// handler covers the whole call.
        /// </summary>
        private List<T> P_OffsetPartsFacesByPicking(
            IPartsEditionData operationData,
            ListControlCoreService<T> listService)
        {
            // Shared by the single offset transaction and reported once at the end.
            var failureHandler = new FailureHandler();
            
            // One entry per successfully offset face.
            var resultItemsList = new List<T>();
            // Needed for the face selection.
            var uiDocument = app.GetUIDocument();
            // All transactions below run on this document.
            var document = uiDocument.Document;

            // Get all operation data.
            var revitOperationData = operationData
                .GetRevitClass(app.Retriever as RevitDataRetriever);

            // Pick Parts Faces
            var currentView = document.ActiveView;
            // Saved for the restore after the offset transaction.
            var currentPartVisibility = currentView.PartsVisibility;
            // The visibility change, the offsets and the restore are assimilated under
            // OffsetPartFaceByPicking.
            using var transactionGroup = new TransactionGroup(document, TransactionStrings.OffsetPartFaceByPicking);
            transactionGroup.Start();

            // Wall overrides are adjusted for the pick as in the picking division.
            var wallsCat = Category.GetCategory(
                document,
                BuiltInCategory.OST_Walls);
            // Category id used to read and write the wall overrides.
            ElementId wallsCatId = wallsCat.Id;
            // The same settings object is reused for the restore below.
            OverrideGraphicSettings wallOvverideGraphicSettings =
                uiDocument.Document.ActiveView.GetCategoryOverrides(wallsCatId);
            // Written back after the offsets.
            int previousTransparency = wallOvverideGraphicSettings.Transparency;

            // Committed before the pick: parts only, walls at transparency 75.
            using (var trans = new Transaction(document, "Set Walls Visibility"))
            {
                // Opens the transaction for the temporary view settings.
                trans.Start();
                // The view shows parts only while faces are picked.
                document.ActiveView.PartsVisibility = PartsVisibility.ShowPartsOnly;
                // Wall surfaces drawn at transparency 75 during the pick.
                wallOvverideGraphicSettings.SetSurfaceTransparency(75);
                // Applies the changed overrides to the walls category.
                document.ActiveView.SetCategoryOverrides(wallsCatId, wallOvverideGraphicSettings);
                // Committed before PickObjects so the settings are visible during the selection.
                trans.Commit();
            }

            // Null if the pick throws or is cancelled.
            List<Reference> selectedReferences = null;

            // Ensure removal of the filter.
            try
            {
                //Select Part Faces
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectPartFaces);
                // Only Parts-category faces pass the selection filter.
                selectedReferences = uiDocument.Selection.PickObjects(
                    Autodesk.Revit.UI.Selection.ObjectType.Face,
                    new FaceSelectionFilter(document,BuiltInCategory.OST_Parts),
                    MessageStrings.SelectPartFaces).ToList();
            }
            catch(Exception exc) 
            {
                // The pick exception is logged and not rethrown.
                app.ExceptionHandler?.AppendToExceptionMessage(MessageUtils
                        .FormatErrorLogMessagePart(string.Empty, 
                        "Pick Part Face", 
                        exc.Message, 
                        exc.StackTrace));
            }

            // This path has no finally block; focus is restored here. When the pick yields no
            // references the method returns with an empty list, before the offset transaction and
            // the visibility restore further down.
            app.StateManager?.RestoreMainContainerFocus();

            // Offset Face            
            if (selectedReferences is null) 
                return resultItemsList;

            // All face offsets of this call run in this transaction.
            using (var trans = new Transaction(document, TransactionStrings.OffsetPartFaceByPicking))
            {
                // Opens the transaction holding every face offset.
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // The shared handler collects failures raised while this transaction commits.
                failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                // The options take effect for this transaction only.
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Update progress bar.
                listService?.ProgressIncrementUpdate(selectedReferences.Count);

                // One iteration and one progress step per picked face.
                foreach (var selectedReference in selectedReferences)
                {
                    // Elements.
                    var part = (uiDocument.Document.GetElement(selectedReference) as Part);
                    // Non-part or deleted elements are skipped with a progress step.
                    if (part?.IsValidObject != true) 
                    { 
                        // Keeps the progress count aligned for the skip branch.
                        listService?.ProgressIncrement(1);
                        continue; 
                    }
                    // With Offset 0 and a Wall host, the offset defaults to half the wall width in
                    // horizontal mode or half the unconnected height otherwise; for example a
                    // width of 0.8 ft gives 0.4 ft. A nonzero Offset is used as is, as is a zero
                    // Offset when the host is not a Wall.
                    var wall = part.GetHostWallFromPart();

                    // Variables.
                    double offsetValue = wall is not null && 
                        wall is Wall && 
                        revitOperationData.Offset == 0 ?
                        (revitOperationData.IsDivideByHorizontalOffset ?
                        wall.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).AsDouble() / 2 :
                        wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() / 2) :
                        revitOperationData.Offset;
                    // The face comes from the picked reference, so only that face is offset.
                    var faceToOffset = part.GetGeometryObjectFromReference(selectedReference) as Face;

                    // Faces that cannot be offset are skipped silently, with no message and no
                    // result item.
                    if (part.CanOffsetFace(faceToOffset))
                    {
                        using SubTransaction subTransaction = new SubTransaction(document);
                        // Isolates this face's offset; an exception is logged and the
                        // sub-transaction is still committed.
                        subTransaction.Start();

                        // Exceptions from the offset are caught so the remaining faces are still
                        // processed.
                        try
                        {
                            // Check if Face OffSet Direction is valid for vertical or horizontal face
                            part.SetFaceOffset(faceToOffset, offsetValue);
                            // Added per successful face, so a part picked on two faces appears
                            // twice.
                            resultItemsList.Add(part.CreateItem<T>());
                        }
                        catch(Exception exc) 
                        {
                            // Logs the failed offset with its exception details.
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                                .FormatErrorLogMessagePart(string.Empty, 
                                "Perform Part Face Offset by Picking", 
                                exc.Message, 
                                exc.StackTrace));
                        }

                        // Committed whether or not the offset threw.
                        subTransaction.Commit();
                    }

                    // Advances once per reference, including skipped faces.
                    listService?.ProgressIncrement(1);
                }

                // Commits all face offsets.
                trans.Commit();
            }

            // Restores transparency and part visibility after the offsets.
            using (var trans = new Transaction(document, "Set User Visibility"))
            {
                // Opens the transaction that writes back the saved settings.
                trans.Start();
                // Writes back the transparency captured before the pick.
                wallOvverideGraphicSettings.SetSurfaceTransparency(previousTransparency);                
                // Reapplies the restored wall overrides to the active view.
                document.ActiveView.SetCategoryOverrides(wallsCatId, wallOvverideGraphicSettings);                
                // Returns the view to the user's part visibility.
                document.ActiveView.PartsVisibility = currentPartVisibility;
                // Committed before the group is assimilated.
                trans.Commit();
            }

            // Merges the visibility and offset transactions into one undo step.
            transactionGroup.Assimilate();

            // Add internal operation messages to progress bar.
            listService?.UpdateIncomingMessage(
                failureHandler?.GetFailureString(), 
                DialogType.Error);

            // Items for the parts whose faces were offset.
            return resultItemsList;
        }

        /// <summary>
        /// Offsets faces of each given part without picking: in horizontal mode the end faces
        /// nearest one end of the host wall's location curve, otherwise the lowest bottom or
        /// highest top faces. Base mode selects the lowest faces or the end-point-1 side, otherwise
        /// the highest faces or the end-point-0 side.
        /// </summary>
        private void P_OffsetPartsFaces(
           ICollection<T> partItems,
           IPartsEditionData operationData,
           ListControlCoreService<T> listService)
        {
            // PreventRollBackInError is set on this handler before it becomes the failures
            // preprocessor of the offset transaction.
            var failureHandler = new FailureHandler
            {
                PreventRollBackInError = true
            };
            
            // Provides the document used throughout.
            var uiDocument = app.GetUIDocument();
            // All transactions below run on this document.
            var document = uiDocument.Document;

            // Get all operation data.
            var revitOperationData = operationData
                .GetRevitClass(app.Retriever as RevitDataRetriever);

            // The active view's part visibility is saved and restored around the offsets.
            var currentView = document.ActiveView;
            // Written back in the last transaction.
            var currentPartVisibility = currentView.PartsVisibility;
            // All three transactions are assimilated under OffsetPartsFaceByFiltering.
            using var transactionGroup = new TransactionGroup(document, TransactionStrings.OffsetPartsFaceByFiltering);
            // Starts the group that holds the visibility switch, the offsets and the restore.
            transactionGroup.Start();

            // Switches the view to show parts and originals in its own committed transaction
            // before the offsets.
            using (var trans = new Transaction(document,TransactionStrings.SetWallsFinishings))
            {
                // Opens the transaction for the visibility switch.
                trans.Start();
                // Parts and original elements are both shown while the offsets run.
                uiDocument.Document.ActiveView.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;                
                // Committed before the offset transaction opens.
                trans.Commit();
            }

            // Every face offset of every part runs in this transaction.
            using (var trans = new Transaction(uiDocument.Document, TransactionStrings.OffsetPartsFaceByFiltering))
            {
                // Opens the transaction holding every face offset.
                trans.Start();

                // Exceptions handling.
                var failureHandlingOptions = trans.GetFailureHandlingOptions();
                // The shared handler collects failures raised while this transaction commits.
                failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                // The options take effect for this transaction only.
                trans.SetFailureHandlingOptions(failureHandlingOptions);

                // Update progress bar.
                listService?.ProgressIncrementUpdate(partItems.Count);

                // Offset Face
                foreach (var partItem in partItems)
                {
                    // Elements.
                    var element = partItem.GetElementData<T, Part>(document);
                    // Null when the item no longer resolves to a Part.
                    var part = element?.Element;
                    // Skips missing or deleted parts with one progress step.
                    if (part is null || part?.IsValidObject != true) 
                    { 
                        // Keeps the progress count aligned for the skip branch.
                        listService?.ProgressIncrement(1);
                        continue; 
                    }

                    // Variables.
                    var wall = part.GetHostWallFromPart();
                    // Parts without a host wall are skipped, since the face choice depends on the
                    // wall's curve and faces.
                    if (wall is null) 
                    { 
                        // Keeps the progress count aligned for the skip branch.
                        listService?.ProgressIncrement(1);
                        continue; 
                    }
                    // Wraps the wall so the location curve helper can read it.
                    var wallData = new ElementData<HostObject>(wall);
                    // The location curve is requested with the flag true for FaceWall and false
                    // otherwise; its end points anchor the horizontal face choice.
                    var wallCurve = wall is FaceWall ? GeometryUtils.GetLocationCurve(
                        wallData, 
                        uiDocument.Document, 
                        true): 
                        GeometryUtils.GetLocationCurve(
                        wallData,
                        uiDocument.Document,
                        false);
                    // The reference point used to orient the normals of the wall's interior and
                    // exterior side faces.
                    XYZ wallCentroid = wall.GetBiggestSolidCentroid();
                    // Only the first interior side face is used; with none, its normal is null.
                    var refList = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior);
                    // Each side face reference is turned into its face geometry.
                    var faceList = refList.Select(r => 
                        (wall.GetGeometryObjectFromReference(r)) as Face);
                    // Null when the wall has no interior side face.
                    var internalWallFace = faceList.FirstOrDefault();
                    // The interior normal is later compared with each candidate face normal in
                    // horizontal mode.
                    var internalWallFaceNormal = internalWallFace is not null ?
                        internalWallFace.GetNormalByReferencePoint(wallCentroid) :
                        null;

                    // Same lookup for the exterior side.
                    var exRefList = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior);
                    // Each exterior side face reference is turned into its face geometry.
                    var exFaceList = exRefList.Select(r =>
                        (wall.GetGeometryObjectFromReference(r)) as Face);
                    // Null when the wall has no exterior side face.
                    var externalWallFace = exFaceList.FirstOrDefault();
                    // The exterior normal is later compared with each candidate face normal in
                    // horizontal mode.
                    var externalWallFaceNormal = externalWallFace is not null ?
                        externalWallFace.GetNormalByReferencePoint(wallCentroid) :
                        null;

                    // Default before the mode decides the value.
                    double offsetValue = 0;
                    // The zero-offset default applies only when the host is a Wall.
                    if (wall is not null &&
                        wall is Wall &&
                        revitOperationData.Offset == 0)
                    {
                        // Half the wall width or half its unconnected height, as in the picking
                        // offset.
                        offsetValue =
                            revitOperationData.IsDivideByHorizontalOffset ?
                            wall.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).AsDouble() / 2 :
                            wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() / 2;
                        // Unlike the picking offset, the default is negated: a width of 0.8 ft
                        // gives -0.4 ft. A nonzero Offset is used unchanged.
                        offsetValue = -offsetValue;
                    }
                    else { offsetValue = revitOperationData.Offset; }

                    // Get Faces from Solids
                    var options = new Options() { DetailLevel = ViewDetailLevel.Fine };
                    // Every solid of the part's fine-detail geometry is searched independently,
                    // and faces are offset per solid.
                    foreach (var geometryObject in part.get_Geometry(options))
                    {
                        // Non-solid geometry objects are ignored.
                        if (geometryObject is Solid solid)
                        {
                            // Any exception while choosing faces for this solid is logged and the
                            // next solid is tried.
                            try
                            {                                
                                // Candidate faces for the current mode.
                                IEnumerable<Face> faceToOffsetList = null;
                                // Final faces to offset; null or empty means nothing is offset for
                                // this solid.
                                var faceToOffset = new List<Face>();
                                // Offset side faces, those not parallel to wall side faces nor horizontal.
                                if (revitOperationData.IsDivideByHorizontalOffset)
                                {
                                    // Find faces closest in plan to the wall location curve end point.
                                    faceToOffsetList = solid.Faces.OfType<Face>()
                                    // Ignore if it is not in the set of "OST_Part" faces or is valid for offset.
                                    .Where(f => part.CanOffsetFace(f) &&
                                    !f.ComputeNormal(new UV(0.5, 0.5)).IsAlmostEqualTo(internalWallFaceNormal) &&
                                    !f.ComputeNormal(new UV(0.5, 0.5)).IsAlmostEqualTo(externalWallFaceNormal) &&
                                    !f.ComputeNormal(new UV(0.5, 0.5)).IsAlmostEqualTo(XYZ.BasisZ) &&
                                    !f.ComputeNormal(new UV(0.5, 0.5)).IsAlmostEqualTo(XYZ.BasisZ.Negate()));

                                    // In horizontal mode candidates are offsettable faces whose
                                    // normal at the face centre matches neither wall side normal
                                    // nor ±Z. Base mode takes the candidate whose point, flattened
                                    // to the height of curve end point 1, is closest to that end
                                    // point, then keeps every candidate flattened to the same
                                    // point within tolerance.
                                    if (revitOperationData.IsPartOperationByBase)
                                    {
                                        // The reference point of the nearest candidate, flattened
                                        // to end point 1's height; null when there are no
                                        // candidates.
                                        var faceToOffsetXYPoint = faceToOffsetList?
                                        .OrderBy(f => f.PointOnFace().WithNewZValue(wallCurve.GetEndPoint(1).Z)
                                        .DistanceTo(wallCurve.GetEndPoint(1)))
                                        .FirstOrDefault()?.PointOnFace().WithNewZValue(wallCurve.GetEndPoint(1).Z);

                                        // Initial parts
                                        faceToOffset = faceToOffsetList is not null ?
                                        faceToOffsetList
                                        .Where(f => f.PointOnFace().WithNewZValue(wallCurve.GetEndPoint(1).Z)
                                        .IsAlmostEqualTo(faceToOffsetXYPoint)).ToList() : null;
                                    }
                                    else
                                    {
                                        // Same selection measured from curve end point 0 instead
                                        // of end point 1.
                                        var faceToOffsetXYPoint = faceToOffsetList?
                                        .OrderBy(f => f.PointOnFace().WithNewZValue(wallCurve.GetEndPoint(0).Z)
                                        .DistanceTo(wallCurve.GetEndPoint(0))).FirstOrDefault()?
                                        .PointOnFace().WithNewZValue(wallCurve.GetEndPoint(0).Z);

                                        // Final parts
                                        faceToOffset = faceToOffsetList is not null ?
                                        faceToOffsetList
                                        .Where(f => f.PointOnFace().WithNewZValue(wallCurve.GetEndPoint(0).Z)
                                        .IsAlmostEqualTo(faceToOffsetXYPoint)).ToList() : null;
                                    }
                                }
                                else
                                {
                                    // Heights are compared as strings rounded to four decimals, so
                                    // faces at nearly the same level count as one level: 3.00001
                                    // and 2.99999 both become "3.0000".
                                    string faceToOffsetZValue;
                                    // Base mode looks only at offsettable faces pointing straight
                                    // down and picks the lowest of them.
                                    if (revitOperationData.IsPartOperationByBase)
                                    {
                                        // Find Faces with the lowest Z Value, with normal at negative Z axis.
                                        faceToOffsetList = solid.Faces.OfType<Face>()
                                        // Ignore if it is not in the set of "OST_Part" faces or is valid for offset.
                                        .Where(f => part.CanOffsetFace(f) && f.ComputeNormal(new UV(0.5, 0.5))
                                        .IsAlmostEqualTo(XYZ.BasisZ.Negate()));

                                        // Height of the lowest downward face at its UV centre, or
                                        // null if none.
                                        faceToOffsetZValue = faceToOffsetList?
                                               .OrderBy(f => f.Evaluate(new UV(0.5, 0.5)).Z)
                                               .FirstOrDefault()?.Evaluate(new UV(0.5, 0.5)).Z.ToString("F4");
                                    }
                                    else
                                    {
                                        // Find Faces with the highest Z Value, with normal at positive Z axis.
                                        faceToOffsetList = solid.Faces.OfType<Face>()
                                        // Ignore if it is not in the set of "OST_Part" faces or is valid for offset.
                                        .Where(f => part.CanOffsetFace(f) && f.ComputeNormal(new UV(0.5, 0.5))
                                        .IsAlmostEqualTo(XYZ.BasisZ));

                                        // Height of the highest upward face, picked among
                                        // offsettable faces pointing straight up.
                                        faceToOffsetZValue = faceToOffsetList?
                                          .OrderByDescending(f => f.Evaluate(new UV(0.5, 0.5)).Z)
                                          .FirstOrDefault()?.Evaluate(new UV(0.5, 0.5)).Z.ToString("F4");
                                    }

                                    // Keeps every candidate at the chosen rounded height; when no
                                    // candidate exists the height is null and the filter matches
                                    // nothing.
                                    faceToOffset = faceToOffsetList is not null ?
                                    faceToOffsetList
                                    .Where(f => f.Evaluate(new UV(0.5, 0.5)).Z.ToString("F4") == faceToOffsetZValue).ToList() : null;
                                }

                                // Solids with no matching face are left unchanged.
                                if (faceToOffset?.Count > 0)
                                {
                                    // Each matching face gets the same offset value.
                                    foreach (var face in faceToOffset)
                                    {
                                        using SubTransaction subTransaction = new SubTransaction(document);
                                        // Each face offset is isolated; a thrown offset is logged
                                        // and the sub-transaction still committed.
                                        subTransaction.Start();
                                        // Exceptions are caught per face so the remaining faces
                                        // still get offset.
                                        try
                                        {
                                            // Applies the offset computed for this part to the
                                            // face.
                                            part.SetFaceOffset(face, offsetValue);
                                            // Counts successful face offsets, separately from the
                                            // per-part progress.
                                            listService?.OperationsCountIncrement(1);
                                        }
                                        catch (Exception exc)
                                        {
                                            // Logs the failed offset with its exception details.
                                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                                                .FormatErrorLogMessagePart(string.Empty,
                                                "Perform Part Face Offset",
                                                exc.Message,
                                                exc.StackTrace));
                                        }

                                        // Committed whether or not the offset threw.
                                        subTransaction.Commit();
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // Logs failures from the face selection itself, such as geometry
                                // queries that throw.
                                app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                                .FormatErrorLogMessagePart(string.Empty, 
                                "Settings for Part Face Offset", 
                                exc.Message, 
                                exc.StackTrace));
                            }
                        }
                    }

                    // One increment per part item, regardless of how many faces were offset.
                    listService?.ProgressIncrement(1);
                }
                // Commits all face offsets.
                trans.Commit();
            }

            // Writes back the saved part visibility.
            using (var trans = new Transaction(document, TransactionStrings.SetWallsFinishings))
            {
                // Opens the restore transaction.
                trans.Start();
                // Uses the value saved before the ShowPartsAndOriginal switch.
                uiDocument.Document.ActiveView.PartsVisibility = currentPartVisibility;
                // Committed before the group is assimilated.
                trans.Commit();
            }

            // One undo step for the switch, offsets and restore.
            transactionGroup.Assimilate();

            // Add internal operation messages to progress bar.
            listService?.UpdateIncomingMessage(
                failureHandler?.GetFailureString(), 
                DialogType.Error);
        }

        /// <summary>
        /// Lets the user pick part faces and merges the picked parts grouped by material. No view
        /// settings are changed and no transaction is opened around the pick.
        /// </summary>
        private bool P_MergePartsByPicking(ListControlCoreService<T> listService)
        {
            // Needed for the face selection.
            var uiDocument = app.GetUIDocument();
            // The merge runs on this document.
            var document = uiDocument.Document;

            // Pick Parts Faces
            List<Reference> selectedReferences = null;
            
            // The pick may throw, for instance on cancellation.
            try
            {
                //Select Part Faces          
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectPartFaces);
                // Several faces of one part yield the same part more than once in the list built
                // below.
                selectedReferences = uiDocument.Selection.PickObjects(
                    Autodesk.Revit.UI.Selection.ObjectType.Face,
                    new FaceSelectionFilter(uiDocument.Document,BuiltInCategory.OST_Parts),
                    MessageStrings.SelectPartFaces).ToList();
            }
            catch (Exception exc) 
            {
                // Logged and not rethrown; the selection stays null.
                app.ExceptionHandler?.AppendToExceptionMessage(MessageUtils
                        .FormatErrorLogMessagePart(string.Empty, 
                        "Pick Part Face", 
                        exc.Message, 
                        exc.StackTrace));
            }

            // Focus returns to the plugin whether or not the pick succeeded.
            app.StateManager?.RestoreMainContainerFocus();

            // Merge Parts
            if (selectedReferences is null)
                return false;

            // Valid Part elements behind the picked references.
            var selectedParts = new List<Part>();
            // Each picked reference is resolved to its element.
            foreach (var selectedReference in selectedReferences)
            {
                // Null for elements that are not parts.
                var part = (uiDocument.Document.GetElement(selectedReference) as Part);
                // Only valid parts take part in the merge.
                if (part?.IsValidObject == true)
                {
                    // A part picked on several faces is added once per face.
                    selectedParts.Add(part);
                }
            }

            // Without any valid part there is nothing to merge.
            if(selectedParts.Count < 1)
                return false;

            // Groups by the material parameter's display string: picking three parts of one
            // material and two of another gives two groups, each merged separately.
            var groupsOfPartsByMaterial = selectedParts.GroupBy( p =>
                p.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM)
                .AsValueString()).Select(g => g.ToList()).ToList();

            // Returns false when no group was formed.
            if (groupsOfPartsByMaterial is null ||
                groupsOfPartsByMaterial?.Count == 0) return false;

            // The result is MergeParts' result, which is false only when a cluster merge threw.
            return MergeParts(document, groupsOfPartsByMaterial, listService);
        }

        /// <summary>
        /// Merges the given part items grouped by material, with no picking and no view change.
        /// </summary>
        private bool P_MergePartsByFiltering(
            ICollection<T> partItems,
            ListControlCoreService<T> listService)
        {
            // The merge runs on this document.
            var document = app.GetDocument();
            
            // Items that do not resolve to a valid Part are skipped. The grouping reads a material
            // parameter from each element.
            var groupsOfPartsByMaterial = partItems
                .Select(i => i.GetElement(document) as Part)
                .Where(p => p?.IsValidObject == true)
                .GroupBy(p =>
                p.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM)
                .AsValueString()).Select(g => g.ToList()).ToList();

            // When no item resolves to a valid part there are no groups and the method returns
            // false.
            if (groupsOfPartsByMaterial is null ||
                groupsOfPartsByMaterial?.Count == 0) return false;

            // Same merge routine as the picking path.
            return MergeParts(document, groupsOfPartsByMaterial, listService);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Divides each part division of a group with its curves on its sketch plane, skipping
        /// originals divided earlier in the same call. It runs inside the caller's open
        /// transaction.
        /// </summary>
        private void DivideParts(
            Document document,
            DivisionGroup<T> group,
            ref List<long> alreadyDividedPartIds,
            out bool hasFailed)
        {
            // Reset per group; set by any skipped or failed division.
            hasFailed = false;

            // Passed as the intersecting-references argument of PartUtils.DivideParts and left
            // empty, so only the curve array on the sketch plane defines the division.
            var deleted = new List<ElementId>();
            // Divide parts
            foreach (var partDivision in group.PartDivisions)
            {
                // Originals divided by an earlier group in this call are skipped without marking a
                // failure.
                if (!alreadyDividedPartIds.Contains(partDivision.OriginalPartIdValue))
                {
                    // Parts not valid for division or divisions without a plane mark a failure
                    // without a log message.
                    if (PartUtils.ArePartsValidForDivide(document,partDivision.PartsIds) &&
                        partDivision.PartDivisionPlane is not null)
                    {
                        using SubTransaction subTransaction = new SubTransaction(document);
                        // Each division is isolated in its own sub-transaction.
                        subTransaction.Start();
                        // Exceptions from the division are caught so the other divisions still
                        // run.
                        try
                        {
                            // Divides the division's parts with its curve array on the sketch
                            // plane identified by the plane's id.
                            PartUtils.DivideParts(document, partDivision.PartsIds, deleted,
                                partDivision.CurveArray, partDivision.PartDivisionPlane.Id);
                            // Recorded only after a successful division, so a failed original can
                            // still be tried by a later group.
                            alreadyDividedPartIds.Add(partDivision.OriginalPartIdValue);
                        }
                        catch(Exception exc) 
                        {
                            // Marks the group failed and logs the exception.
                            hasFailed = true;
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                            .FormatErrorLogMessagePart(string.Empty,
                            "Divide Parts",
                            exc.Message,
                            exc.StackTrace));
                        }
                        // Committed whether or not the division threw.
                        subTransaction.Commit();
                    }
                    else { hasFailed = true; }
                }
            }
        }

        /// <summary>
        /// For each division with a plane, finds its new parts, selects the ones to change, and
        /// either sets the operation material on them (Replace) or marks them excluded (other
        /// modes). It returns the affected parts and runs inside the caller's transaction.
        /// </summary>
        private List<Part> ExcludeReplaceParts(
            Document document,
            DivisionGroup<T> group,
            ICollection<Part> existingParts,
            RevitPartsEditionData operationData,
            out bool hasFailed)
        {
            // Set when a replacement or exclusion throws.
            hasFailed = false;

            // In the two ExcludeRemainder modes new parts are chosen by plan distance from a wall
            // curve end point; in other modes by height.
            var alsoExcludeReplaceInMainWall =
                operationData.LocationMode == LocationMode.ExcludeRemainder ||
                operationData.LocationMode == LocationMode.ExcludeRemainderAndCut;

            // The parts returned to the caller, possibly with repeats or nulls depending on the
            // mode.
            var resultingParts = new List<Part>();
            // Get divided parts.
            var gOptions = new Options() { DetailLevel = ViewDetailLevel.Fine };
            // Every division of the group is examined.
            foreach (var partDivision in group.PartDivisions)
            {
                // Divisions without a plane are ignored.
                if (partDivision.PartDivisionPlane is not null)
                {
                    // A new part belongs to this division when its first source element's host id
                    // is the original part id.
                    partDivision.NewParts = existingParts.Where(p =>
                        p.GetSourceElementIds()
                        .FirstOrDefault()?.HostElementId?.GetValue() ==
                        partDivision.OriginalPart.Id?.GetValue()).Select(p => p).ToList();
                    // Divisions that produced no new parts are skipped.
                    if (partDivision.NewParts is not null)
                    {
                        // Only divisions with at least one new part are processed.
                        if (partDivision.NewParts?.Count > 0)
                        {
                            // Parts selected for replacement or exclusion.
                            var partsToChangeOrExclude = new List<Element>();

                            // Exclude there remainder parts of dividing process.
                            if (operationData.SelectionMode == RetrievalMode.Filtering)
                            {
                                // The host wall of the original part supplies the location curve
                                // for the plan-distance test.
                                if (alsoExcludeReplaceInMainWall)
                                {
                                    // The original part's host wall, used only for its location
                                    // curve.
                                    var wall = partDivision.OriginalPart.GetHostWallFromPart();
                                    // Wraps the wall so the location curve helper can read it.
                                    var wallData = new ElementData<HostObject>(wall);
                                    // Location curve requested with the flag true for FaceWall and
                                    // false otherwise.
                                    var wallCurve = wall is FaceWall ? GeometryUtils.GetLocationCurve(
                                        wallData,
                                        document,
                                        true) :
                                        GeometryUtils.GetLocationCurve(
                                            wallData,
                                            document,
                                            false);
                                    // Base mode keeps the parts whose solid centroid, flattened to
                                    // end point 1's height, is closer to end point 1 than the
                                    // flattened division curve midpoint: centroid 2 ft away
                                    // against a midpoint 3 ft away is selected. A part without a
                                    // solid gives null and is never selected.
                                    if (operationData.IsPartOperationByBase)
                                    {
                                        partsToChangeOrExclude.AddRange(partDivision.NewParts.Where(p =>
                                        {
                                            // Only the first solid of the part is used for its
                                            // centroid.
                                            double? pCentroidWZ = (p.get_Geometry(gOptions)?
                                            .Where(g => g is Solid)
                                            .FirstOrDefault() as Solid)?.ComputeCentroid()?
                                            .WithNewZValue(wallCurve.GetEndPoint(1).Z)
                                            .DistanceTo(wallCurve.GetEndPoint(1));

                                            // Distance of the division curve midpoint from the
                                            // same end point.
                                            double divisionCurveMidpointWZ =
                                            partDivision.DivisionCurve
                                            .GetMidPoint()
                                            .WithNewZValue(wallCurve.GetEndPoint(1).Z)
                                            .DistanceTo(wallCurve.GetEndPoint(1));

                                            // A null centroid distance compares as false, so the
                                            // part is not selected.
                                            return pCentroidWZ < divisionCurveMidpointWZ;
                                        }));
                                    }
                                    else
                                    {
                                        // Same test measured from end point 0.
                                        partsToChangeOrExclude.AddRange(partDivision.NewParts.Where(p =>
                                        {
                                            // Centroid distance measured from end point 0.
                                            double? pCentroidWZ = (p.get_Geometry(gOptions)?
                                            .Where(g => g is Solid)
                                            .FirstOrDefault() as Solid)?.ComputeCentroid()?
                                            .WithNewZValue(wallCurve.GetEndPoint(0).Z)
                                            .DistanceTo(wallCurve.GetEndPoint(0));

                                            // Midpoint distance measured from end point 0.
                                            double divisionCurveMidpointWZ =
                                            partDivision.DivisionCurve
                                            .GetMidPoint()
                                            .WithNewZValue(wallCurve.GetEndPoint(0).Z)
                                            .DistanceTo(wallCurve.GetEndPoint(0));

                                            // Closer than the midpoint means selected.
                                            return pCentroidWZ < divisionCurveMidpointWZ;
                                        }));
                                    }
                                }
                                else
                                {
                                    // Without ExcludeRemainder, base mode keeps parts whose
                                    // centroid lies below the division curve midpoint: midpoint
                                    // height 1.5 ft and centroid height 0.75 ft is selected.
                                    if (operationData.IsPartOperationByBase)
                                    {
                                        partsToChangeOrExclude.AddRange(partDivision.NewParts.Where(p =>
                                        {
                                            // Height of the first solid's centroid, or null
                                            // without a solid.
                                            double? pCentroidWZ = (p.get_Geometry(gOptions)?
                                            .Where(g => g is Solid)
                                            .FirstOrDefault() as Solid)
                                            ?.ComputeCentroid()?.Z;

                                            // Null when the division has no curve, which makes the
                                            // comparison false.
                                            double? divisionCurveMidpointWZ =
                                            partDivision.DivisionCurve?.GetMidPoint().Z;

                                            // Below the midpoint means selected.
                                            return pCentroidWZ < divisionCurveMidpointWZ;
                                        }));
                                    }
                                    else
                                    {
                                        // Otherwise the parts whose centroid lies above the
                                        // midpoint are selected.
                                        partsToChangeOrExclude.AddRange(partDivision.NewParts.Where(p =>
                                        {
                                            // Height of the first solid's centroid, or null
                                            // without a solid.
                                            double? pCentroidWZ = (p.get_Geometry(gOptions)?
                                            .Where(g => g is Solid)
                                            .FirstOrDefault() as Solid)?.ComputeCentroid()?.Z;

                                            // Null when the division has no curve.
                                            double? divisionCurveMidpointWZ =
                                            partDivision.DivisionCurve?.GetMidPoint().Z;

                                            // Above the midpoint means selected.
                                            return pCentroidWZ > divisionCurveMidpointWZ;
                                        }));
                                    }
                                }
                            }
                            else if (partDivision.PickedFace is not null)
                            {
                                // For picked faces only the first new part whose solid intersects
                                // the reference curve is taken; if none intersects, a null is
                                // added and later dropped by OfType.
                                partsToChangeOrExclude.Add(
                                    partDivision.NewParts?.Where(p =>
                                {
                                    // The part's first solid, or null if it has none.
                                    var pSolid = p.get_Geometry(gOptions)
                                        .Where(g => g is Solid)
                                        .FirstOrDefault() as Solid;

                                    // Parts without a solid are not considered.
                                    if (pSolid is null) return false;

                                    // Check if Intersects with Face
                                    var curveIntersection =
                                        pSolid.IntersectWithCurve(
                                            partDivision.ReferenceCurveForOriginalFace,
                                            null);
                                    // Any intersection point counts as crossing the curve.
                                    return curveIntersection?.Count() > 0;
                                }).FirstOrDefault());
                            }

                            // Nothing is changed when no part was selected.
                            if (partsToChangeOrExclude?.Count > 0)
                            {
                                // OfType drops the null entries added by the picked-face branch.
                                foreach (var part in partsToChangeOrExclude.OfType<Part>())
                                {
                                    // The selected part to re-material or exclude.
                                    var partToChange = part;

                                    // Replace same parameter values at part element with analogical at host element.
                                    if (operationData.OperationMode == PartsOperationMode.Replace)
                                    {
                                        using SubTransaction subTransaction = new SubTransaction(document);
                                        // Replace: switches off material-by-original when writable
                                        // and sets the operation material, then adds all new parts
                                        // of the division, once per selected part.
                                        subTransaction.Start();
                                        // Failures mark hasFailed and leave the loop running.
                                        try
                                        {
                                            // Update dividing process function according to edition data.
                                            if (!partToChange.get_Parameter(
                                                BuiltInParameter.DPART_MATERIAL_BY_ORIGINAL).IsReadOnly)
                                                partToChange.get_Parameter(
                                                    BuiltInParameter.DPART_MATERIAL_BY_ORIGINAL)?
                                                .Set(0);

                                            // Material
                                            partToChange.get_Parameter(
                                                BuiltInParameter.DPART_MATERIAL_ID_PARAM)
                                                ?.Set(operationData.Material?.Id);
                                            // Adds every new part of the division, not only the
                                            // changed one.
                                            resultingParts.AddRange(partDivision.NewParts);
                                        }
                                        catch
                                        {
                                            // Swallowed apart from the flag.
                                            hasFailed = true;
                                        }
                                        // Committed whether or not the change threw.
                                        subTransaction.Commit();
                                    }
                                    else
                                    {
                                        using SubTransaction subTransaction = new SubTransaction(document);
                                        // Exclude: the selected part is flagged Excluded and the
                                        // first other new part of the division is returned
                                        // instead; with no other part, null is added.
                                        subTransaction.Start();
                                        // Failures mark hasFailed and leave the loop running.
                                        try
                                        {
                                            // Exclude item to divide and not removing it.
                                            var partToExclude = partDivision.NewParts
                                            .Where(p => p != partToChange).FirstOrDefault();
                                            // Excluded parts remain in the document.
                                            partToChange.Excluded = true;
                                            // The returned part is the one not excluded.
                                            resultingParts.Add(partToExclude);
                                        }
                                        catch
                                        {
                                            // Swallowed apart from the flag.
                                            hasFailed = true;
                                        }
                                        // Committed whether or not the exclusion threw.
                                        subTransaction.Commit();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The parts the callers turn into list items.
            return resultingParts;
        }

        /// <summary>
        /// Merges each material group, first as one merged part and, if that is not valid or
        /// throws, as the mergeable clusters Revit finds. Returns false only when a cluster merge
        /// throws.
        /// </summary>
        private bool MergeParts(
            Document document, 
            List<List<Part>> groupsOfPartsByMaterial,
            ListControlCoreService<T> listService)
        {
            // Becomes false only in the cluster merges; a failed first attempt alone leaves it
            // true.
            var isReady = true;
            // Shared by every first-attempt transaction; cluster transactions do not use it.
            var failureHandler = new FailureHandler();

            // Merge the parts of each material group.
            using var mainTransactionGroup = new TransactionGroup(document, TransactionStrings.MergeParts);
            // Every merge transaction below is assimilated into one undo step.
            mainTransactionGroup.Start();
            // Each material group is merged independently.
            foreach (var partsGroup in groupsOfPartsByMaterial)
            {
                // Excluded parts are left out; groups with fewer than two remaining parts are
                // skipped.
                var partIdsToMerge = partsGroup
                    .Where(p => !p.Excluded)
                    .Select(p => p.Id)
                    .ToList();
                // A single part cannot be merged.
                if (partIdsToMerge is null || partIdsToMerge?.Count < 2)
                    continue;
                // A valid group is merged as a whole first; an invalid one goes straight to
                // clusters.
                if (PartUtils.ArePartsValidForMerge(document, partIdsToMerge))
                {
                    // One transaction per whole-group attempt.
                    using var trans = new Transaction(document, TransactionStrings.MergeParts);
                    // Opens the whole-group merge transaction.
                    trans.Start();

                    // Exceptions handling.
                    var failureHandlingOptions = trans.GetFailureHandlingOptions();
                    // The shared handler collects failures raised while this transaction commits.
                    failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                    // The options take effect for this transaction only.
                    trans.SetFailureHandlingOptions(failureHandlingOptions);

                    // Set when the whole-group merge throws, triggering the cluster fallback.
                    bool hasFailed = false;

                    // The exception is logged and the fallback below runs.
                    try 
                    { 
                        // Creates one merged part from all remaining ids of the group.
                        PartUtils.CreateMergedPart(document, partIdsToMerge);
                    }
                    catch (Exception exc) 
                    {
                        // Marks the whole-group attempt failed.
                        hasFailed = true;
                        // Logged under the first-attempt label.
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                            .FormatErrorLogMessagePart(string.Empty,
                            "Merge Parts First Attempt",
                            exc.Message,
                            exc.StackTrace));
                    }

                    // A thrown merge is rolled back, a successful one committed.
                    if (hasFailed)
                    {
                        // Discards the failed whole-group attempt.
                        trans.RollBack();
                    }
                    else
                    {
                        // Keeps the merged part.
                        trans.Commit();
                    }

                    // Falls back to clusters of the same ids.
                    if (hasFailed)
                    {
                        // Revit returns subsets that can be merged together; each subset with at
                        // least two parts is merged in its own transaction.
                        var clusters = PartUtils.FindMergeableClusters(document, partIdsToMerge).ToList();
                        // Nothing is merged when no cluster is found.
                        if (clusters?.Count > 0)
                        {
                            // Each cluster is merged separately.
                            foreach (var cluster in clusters)
                            {
                                // Null clusters are skipped.
                                if (cluster is not null)
                                {
                                    // Clusters of one part are skipped.
                                    if (cluster == null || cluster.Count >= 2)
                                    {
                                        // No failure preprocessor is installed on the cluster
                                        // transactions.
                                        using var trans2 = new Transaction(document, TransactionStrings.MergeParts);
                                        // Opens the cluster merge transaction.
                                        trans2.Start();
                                        // A thrown cluster merge is logged and the next cluster is
                                        // tried.
                                        try 
                                        { 
                                            // Creates one merged part from this cluster.
                                            PartUtils.CreateMergedPart(document, cluster); 
                                        }
                                        catch (Exception exc) 
                                        { 
                                            // A cluster failure makes the whole call return false.
                                            isReady = false;
                                            // Logged under the second-attempt label.
                                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                                            .FormatErrorLogMessagePart(string.Empty,
                                            "Merge Parts Second Attempt",
                                            exc.Message,
                                            exc.StackTrace));
                                        }
                                        // Committed even when the merge threw.
                                        trans2.Commit();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Groups not valid for a single merge are split into clusters directly.
                    var clusters = PartUtils.FindMergeableClusters(document, partIdsToMerge).ToList();
                    // Nothing is merged when no cluster is found.
                    if (clusters?.Count > 0)
                    {
                        // Each cluster is merged separately.
                        foreach (var cluster in clusters)
                        {
                            // Null clusters are skipped.
                            if (cluster is not null)
                            {
                                // Clusters of one part are skipped.
                                if (cluster == null || cluster.Count >= 2)
                                {
                                    // One transaction per cluster, without the failure
                                    // preprocessor.
                                    using var trans2 = new Transaction(document, TransactionStrings.MergeParts);
                                    // Opens the cluster merge transaction.
                                    trans2.Start();
                                    // A thrown cluster merge is logged and the next cluster is
                                    // tried.
                                    try 
                                    { 
                                        // Creates one merged part from this cluster.
                                        PartUtils.CreateMergedPart(document, cluster); 
                                    }
                                    catch (Exception exc) 
                                    { 
                                        // Marks the call as not fully merged.
                                        isReady = false; 
                                        // Logged under the clusters-found label.
                                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                                            .FormatErrorLogMessagePart(string.Empty,
                                            "Merge Parts After Clusters Found",
                                            exc.Message,
                                            exc.StackTrace));
                                    }
                                    // Committed even when the merge threw.
                                    trans2.Commit();
                                }
                            }
                        }
                    }
                }
            }

            // All merges of all groups become one undo entry.
            mainTransactionGroup.Assimilate();

            // Add internal operation messages to progress bar.
            listService?.UpdateIncomingMessage(
                failureHandler?.GetFailureString(), 
                DialogType.Error);

            // True unless a cluster merge threw, even when nothing was merged.
            return isReady;
        }
        #endregion
    }
}
