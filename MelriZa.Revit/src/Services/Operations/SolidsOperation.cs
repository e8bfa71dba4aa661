using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
    /// <inheritdoc />
    /// <typeparam name="T">The type of the items processed by the operation. Must inherit from BimListItem<T>
    /// and implement IListItem<T>.</typeparam>
    public class SolidsOperation<T> : MelriZa.Abstractions.Interfaces.Services.Host.Operations.ISolidsOperation<T>
        where T : MelriZa.Model.Tree.Items.Generic.BimListItem<T>, MelriZa.Abstractions.Interfaces.Model.Tree.Generic.IListItem<T>, new()
    {
        #region Defenitions
        private readonly IRevitApp app;
        #endregion

        #region Constructors
        public SolidsOperation(IRevitApp app)
        {
            this.app = app;
        }
        #endregion

        #region Contracts
        public bool PerformOperation(ICollection<T> items, ISolidsOperationData operationData, ListControlCoreService<T> listService) => P_PerformOperation(items, operationData, listService);
        #endregion

        #region Main Methods

        /// <summary>
        ///     Performs the specified operation on the given collection of items.
        /// </summary>
        /// <param name="items">The collection of items to process.</param>
        /// <param name="operationData">The data related to the operation to perform.</param>
        /// <returns>True if the operation was performed successfully, false otherwise.</returns>
        private bool P_PerformOperation(ICollection<T> items, ISolidsOperationData operationData, ListControlCoreService<T> listService)
        {
            var hasUpdated = false;
            // PreventRollBackInError keeps failures from rolling back the transaction. Messages
            // collected here are shown only after commit.
            var failureHandler = new FailureHandler()
                { PreventRollBackInError = true };

            var document = app.GetDocument();
            // All items share one transaction, so a single undo reverts the whole operation.
            using (var transaction = new Transaction(document, TransactionStrings.SolidsOperation))
            {
                transaction.Start();

                // The preprocessor must be set after Start and before any change, so that it sees
                // every failure raised in this transaction.
                var failureHandlingOptions = transaction.GetFailureHandlingOptions();
                failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failureHandlingOptions);

                // Already processed items
                var alreadyProcessedInteractions = new Dictionary<long, List<long>>();

                foreach (var item in items)
                {
                    // Items without children are skipped here but are still recorded below.
                    if (item.Children?.Count > 0)
                    {
                        bool? success = false;

                        // Elements that cannot be resolved are skipped without a warning.
                        var itemElement = item.GetElementData(document)?.Element;
                        if (itemElement == null)
                        {
                            continue;
                        }

                        // An element deleted or invalidated earlier in this transaction is
                        // skipped.
                        if (itemElement?.IsValidObject != true)
                        {
                            continue;
                        }

                        if (operationData.Operation == SolidsOperation.Join)
                        {
                            success = JoinElements(document, item, operationData.IsJoinPermissionAllowed, alreadyProcessedInteractions);
                        }

                        if (operationData.Operation == SolidsOperation.Unjoin ||
                            operationData.Operation == SolidsOperation.UnjoinAndRemoveCut)
                        {
                            success = UnjoinElements(document, item, operationData.IsJoinPermissionAllowed, alreadyProcessedInteractions);
                        }

                        if (operationData.Operation == SolidsOperation.SwitchJoinOrder)
                        {
                            success = SwitchJoinOrder(document, item, alreadyProcessedInteractions);
                        }

                        if (operationData.Operation == SolidsOperation.Cut)
                        {
                            success = AddCutBetweenElements(document, item, operationData.Interaction, operationData.IsCutSplitFaces, alreadyProcessedInteractions);
                        }

                        // UnjoinAndRemoveCut also runs the unjoin above. The success of that
                        // unjoin is overwritten here, so only the cut removal result decides the
                        // warning.
                        if (operationData.Operation == SolidsOperation.RemoveCut ||
                            operationData.Operation == SolidsOperation.UnjoinAndRemoveCut)
                        {
                            success = RemoveCutBetweenElements(document, item, operationData.Interaction, alreadyProcessedInteractions);
                        }


                        // A null result is neither an update nor a failure, so fully skipped items
                        // raise no warning.
                        if (success == true)
                        {
                            hasUpdated = true;
                        }

                        if (success == false)
                        {
                            listService?.UpdateIncomingMessage(MessageStrings.Warning_SomeOperationsFailed, DialogType.Error);
                        }
                    }

                    // Every item is recorded after its pass, even one without children or with no
                    // element. A later item then skips any child whose recorded list holds that
                    // later item, so a pair listed from both sides is handled only once. The
                    // dictionary is keyed by the item id, and that id must appear only once in the
                    // items.
                    alreadyProcessedInteractions.Add(item.IdValue, item.Children?.Select(c => c.IdValue).ToList() ?? new List<long>());
                }

                transaction.Commit();
            }

            // This runs after the transaction is disposed, so it reports every failure the
            // preprocessor gathered across all items.
            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
            return hasUpdated;
        }

        /// <summary>
        ///     Joins two elements in the specified Revit document.
        /// </summary>
        /// <param name="document">The Revit document in which the elements exist.</param>
        /// <param name="item">The element to join with its children.</param>
        /// <returns>True if the elements are successfully joined, false otherwise.</returns>
        private bool? JoinElements(Document document, T item, bool isJoinPermissionAllowed, Dictionary<long, List<long>> alreadyProcessedInteractions)
        {
            bool? success = false;

            var itemElement = item.GetElementData(document)?.Element;
            if (itemElement == null)
            {
                return success;
            }

            if (itemElement?.IsValidObject != true)
            {
                return success;
            }

            var children = item.Children;
            foreach (var child in children)
            {
                var childElement = child.GetElement(document);
                // Children whose elements are gone or invalid are passed over without marking the
                // result.
                if (childElement?.IsValidObject != true)
                {
                    continue;
                }

                // Check if it should be processed
                var isAlreadyProcessed = alreadyProcessedInteractions.TryGetValue(child.IdValue, out var list);
                // Null marks a skipped pair. The last skip or success wins, so the method returns
                // true, null or false depending on the order of the children. False survives only
                // when no pair was skipped or changed.
                if (!child.IsChecked || isAlreadyProcessed && list?.Contains(item.IdValue) == true)
                {
                    success = null;
                    continue;
                }

                // Check if already joined
                if (JoinGeometryUtils.AreElementsJoined(document, itemElement, childElement))
                {
                    continue;
                }

                // Join the elements
                try
                {
                    // Without join permission, only geometry is joined, and framing and wall
                    // end-join settings stay as they are.
                    if (isJoinPermissionAllowed)
                    {
                        // Join at the framing end nearest the other element is enabled before
                        // joining geometry.
                        if (itemElement.Category.Id.GetValue() == (int)BuiltInCategory.OST_StructuralFraming)
                        {
                            ChangeFramingJoin(itemElement as FamilyInstance, childElement);
                        }

                        if (childElement.Category.Id.GetValue() == (int)BuiltInCategory.OST_StructuralFraming)
                        {
                            ChangeFramingJoin(childElement as FamilyInstance, itemElement);
                        }

                        // Two walls are handled through their end joins only. Every other pair
                        // goes through JoinGeometry.
                        if (itemElement is Wall wall1 && childElement is Wall wall2)
                        {
                            ChangeWallJoin(wall1, wall2);
                        }
                        else
                        {
                            JoinGeometryUtils.JoinGeometry(document, itemElement, childElement);
                        }
                    }
                    else
                    {
                        JoinGeometryUtils.JoinGeometry(document, itemElement, childElement);
                    }

                    success = true;
                }
                catch (Exception e)
                {
                    // One failed pair is logged and the loop goes on, so the other children are
                    // still processed.
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Join Elements", e.Message, e.StackTrace));
                }
            }

            return success;
        }

        /// <summary>
        ///     Unjoins two elements in a Revit document.
        /// </summary>
        /// <param name="document">The Revit document containing the elements to be unjoined.</param>
        /// <param name="item">The element to be unjoined.</param>
        /// <returns>True if the elements were successfully unjoined, false otherwise.</returns>
        private bool? UnjoinElements(Document document, T item, bool isJoinPermissionAllowed, Dictionary<long, List<long>> alreadyProcessedInteractions)
        {
            bool? success = false;

            var itemElement = item.GetElementData(document)?.Element;
            if (itemElement == null)
            {
                return success;
            }

            if (itemElement?.IsValidObject != true)
            {
                return success;
            }

            var children = item.Children;

            foreach (var child in children)
            {
                var childElement = child.GetElement(document);
                if (childElement?.IsValidObject != true)
                {
                    continue;
                }

                // Check if it should be processed
                var isAlreadyProcessed = alreadyProcessedInteractions.TryGetValue(child.IdValue, out var list);
                if (!child.IsChecked || isAlreadyProcessed && list?.Contains(item.IdValue) == true)
                {
                    success = null;
                    continue;
                }

                // Check if it is already joined
                if (!JoinGeometryUtils.AreElementsJoined(document, itemElement, childElement))
                {
                    continue;
                }

                // Unjoin the elements
                try
                {
                    if (isJoinPermissionAllowed)
                    {
                        // Disallowing the framing end join comes before unjoining geometry,
                        // mirroring the order used when joining.
                        if (itemElement.Category.Id.GetValue() == (int)BuiltInCategory.OST_StructuralFraming)
                        {
                            ChangeFramingJoin(itemElement as FamilyInstance, childElement, false);
                        }

                        if (childElement.Category.Id.GetValue() == (int)BuiltInCategory.OST_StructuralFraming)
                        {
                            ChangeFramingJoin(childElement as FamilyInstance, itemElement, false);
                        }

                        // For two walls, disallowing the nearest end joins replaces
                        // UnjoinGeometry.
                        if (itemElement is Wall wall1 && childElement is Wall wall2)
                        {
                            ChangeWallJoin(wall1, wall2, false);
                        }
                        else
                        {
                            JoinGeometryUtils.UnjoinGeometry(document, itemElement, childElement);
                        }
                    }
                    else
                    {
                        JoinGeometryUtils.UnjoinGeometry(document, itemElement, childElement);
                    }

                    success = true;
                }
                catch (Exception e)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Unjoin Elements", e.Message, e.StackTrace));
                }
            }

            return success;
        }

        /// <summary>
        ///     Switches the join order of two elements in a Revit document.
        /// </summary>
        /// <param name="document">The Revit document.</param>
        /// <param name="item">The element to switch the join order for.</param>
        /// <returns>True if the join order is successfully switched, otherwise false.</returns>
        private bool? SwitchJoinOrder(Document document, T item, Dictionary<long, List<long>> alreadyProcessedInteractions)
        {
            bool? success = false;

            var itemElement = item.GetElementData(document)?.Element;
            if (itemElement == null)
            {
                return success;
            }

            if (itemElement?.IsValidObject != true)
            {
                return success;
            }

            var children = item.Children;

            foreach (var child in children)
            {
                var childElement = child.GetElement(document);
                if (childElement?.IsValidObject != true)
                {
                    continue;
                }

                // Check if it should be processed
                var isAlreadyProcessed = alreadyProcessedInteractions.TryGetValue(child.IdValue, out var list);
                if (!child.IsChecked || isAlreadyProcessed && list?.Contains(item.IdValue) == true)
                {
                    success = null;
                    continue;
                }

                // Check if already joined
                if (!JoinGeometryUtils.AreElementsJoined(document, itemElement, childElement))
                {
                    continue;
                }

                // Switch the join order
                try
                {
                    // Switching swaps which element cuts the other in the existing join. Running
                    // it twice restores the first order.
                    JoinGeometryUtils.SwitchJoinOrder(document, itemElement, childElement);
                    success = true;
                }
                catch (Exception e)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Switch Join Order", e.Message, e.StackTrace));
                }
            }

            return success;
        }

        /// <summary>
        ///     Adds a cut between two elements in a Revit document.
        /// </summary>
        /// <param name="document">The Revit document.</param>
        /// <param name="item">The element to cut.</param>
        /// <param name="solidsInteraction">The interaction type for cutting the solids.</param>
        /// <param name="isCutSplitFaces">Indicates whether to split the faces when cutting.</param>
        /// <returns>True if the cut is successful, false otherwise.</returns>
        private bool? AddCutBetweenElements(Document document, T item, SolidsInteraction solidsInteraction, bool isCutSplitFaces, Dictionary<long, List<long>> alreadyProcessedInteractions)
        {
            bool? success = false;

            var itemElement = item.GetElementData(document)?.Element;
            if (itemElement == null)
            {
                return success;
            }

            if (itemElement?.IsValidObject != true)
            {
                return success;
            }

            var children = item.Children;

            foreach (var child in children)
            {
                var childElement = child.GetElement(document);
                if (childElement?.IsValidObject != true)
                {
                    continue;
                }

                // Check if it should be processed
                var isAlreadyProcessed = alreadyProcessedInteractions.TryGetValue(child.IdValue, out var list);
                if (!child.IsChecked || isAlreadyProcessed && list?.Contains(item.IdValue) == true)
                {
                    success = null;
                    continue;
                }

                Element cuttingElement;
                Element cuttedElement;
                // With CanBeCut or BeingCut, the checked item is the cutter
                // and each child is cut. Any other interaction reverses the roles.
                if (solidsInteraction is SolidsInteraction.CanBeCut or SolidsInteraction.BeingCut)
                {
                    cuttingElement = itemElement;
                    cuttedElement = childElement;
                }
                else
                {
                    cuttingElement = childElement;
                    cuttedElement = itemElement;
                }

                // Add cut between elements
                try
                {
                    if (SolidSolidCutUtils.CanElementCutElement(cuttingElement, cuttedElement, out var failureReason))
                    {
                        // The element being cut is passed first and the cutter second. Swapping
                        // them reverses which solid loses volume.
                        SolidSolidCutUtils.AddCutBetweenSolids(document, cuttedElement, cuttingElement, isCutSplitFaces);
                    }
                    else if (InstanceVoidCutUtils.CanBeCutWithVoid(cuttedElement))
                    {
                        InstanceVoidCutUtils.AddInstanceVoidCut(document, cuttedElement, cuttingElement);
                    }
                    else
                    {
                        // If neither kind of cut applies, the pair is left alone and the result
                        // keeps its previous value.
                        continue;
                    }

                    success = true;
                }
                catch (Exception e)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Cut Elements", e.Message, e.StackTrace));
                }
            }

            return success;
        }

        /// <summary>
        ///     Removes the cut between two elements in a Revit document.
        /// </summary>
        /// <param name="document">The Revit document.</param>
        /// <param name="item">The element to remove the cut from.</param>
        /// <param name="solidsInteraction">The interaction between the solids.</param>
        /// <returns>True if the cut is successfully removed, otherwise false.</returns>
        private bool? RemoveCutBetweenElements(Document document, T item, SolidsInteraction solidsInteraction, Dictionary<long, List<long>> alreadyProcessedInteractions)
        {
            bool? success = false;

            var itemElement = item.GetElementData(document)?.Element;
            if (itemElement == null)
            {
                return success;
            }

            if (itemElement?.IsValidObject != true)
            {
                return success;
            }

            var children = item.Children;

            foreach (var child in children)
            {
                var childElement = child.GetElement(document);
                if (childElement?.IsValidObject != true)
                {
                    continue;
                }

                // Check if it should be processed
                var isAlreadyProcessed = alreadyProcessedInteractions.TryGetValue(child.IdValue, out var list);
                if (!child.IsChecked || isAlreadyProcessed && list?.Contains(item.IdValue) == true)
                {
                    success = null;
                    continue;
                }

                Element cuttingElement;
                Element cuttedElement;
                // This uses the same role mapping as adding a cut, so a cut made with one
                // interaction is looked up with the same one.
                if (solidsInteraction is SolidsInteraction.BeingCut or SolidsInteraction.CanBeCut)
                {
                    cuttingElement = itemElement;
                    cuttedElement = childElement;
                }
                else
                {
                    cuttingElement = childElement;
                    cuttedElement = itemElement;
                }

                // Remove cut between elements
                try
                {
                    // Both solid cuts and void cuts are checked, because either kind may have been
                    // added by the cut operation.
                    if (SolidSolidCutUtils.CutExistsBetweenElements(cuttedElement, cuttingElement, out var firstElementIsCutter))
                    {
                        SolidSolidCutUtils.RemoveCutBetweenSolids(document, cuttedElement, cuttingElement);
                    }
                    else if (InstanceVoidCutUtils.InstanceVoidCutExists(cuttedElement, cuttingElement))
                    {
                        InstanceVoidCutUtils.RemoveInstanceVoidCut(document, cuttedElement, cuttingElement);
                    }
                    else
                    {
                        continue;
                    }

                    success = true;
                }
                catch (Exception e)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Remove Cut Between Elements", e.Message, e.StackTrace));
                }
            }

            return success;
        }

        /// <summary>
        ///     Changes the wall join status for two walls.
        /// </summary>
        /// <param name="wall1">The first wall.</param>
        /// <param name="wall2">The second wall.</param>
        /// <param name="isAllow">Specifies whether to allow or disallow the join between the walls. Default is true.</param>
        private void ChangeWallJoin(Wall wall1, Wall wall2, bool isAllow = true)
        {
            // Get closest wall ends and join it
            var line1 = (wall1.Location as LocationCurve)?.Curve;
            var pointsFromWall1 = new List<XYZ> { line1.GetEndPoint(0), line1.GetEndPoint(1) };

            var line2 = (wall2.Location as LocationCurve).Curve;
            var pointsFromWall2 = new List<XYZ> { line2.GetEndPoint(0), line2.GetEndPoint(1) };

            // The largest double acts as "not yet set", so the first pair measured always sets it. Example: wall
            // 1 runs from (0,0) to (10,0) and wall 2 from (12,0) to (12,5). The distances are 12,
            // 13, 2 and about 5.39, so the ends chosen are index 1 on wall 1 and index 0 on wall
            // 2.
            var shortestDistance = double.MaxValue;
            var wallEndIndexStart = -1;
            var wallEndIndexEnd = -1;

            // Indices 0 and 1 match the wall end numbering that WallUtils expects.
            for (int i = 0; i < pointsFromWall1.Count; i++)
            {
                for (int j = 0; j < pointsFromWall2.Count; j++)
                {
                    var length = pointsFromWall1[i].DistanceTo(pointsFromWall2[j]);
                    if (shortestDistance > length)
                    {
                        shortestDistance = length;
                        wallEndIndexStart = i;
                        wallEndIndexEnd = j;
                    }
                }
            }

            // Failures in changing the end joins are ignored, so the caller still counts the pair
            // as processed.
            try
            {
                if (isAllow)
                {
                    WallUtils.AllowWallJoinAtEnd(wall1, wallEndIndexStart);
                    WallUtils.AllowWallJoinAtEnd(wall2, wallEndIndexEnd);
                }
                else
                {
                    WallUtils.DisallowWallJoinAtEnd(wall1, wallEndIndexStart);
                    WallUtils.DisallowWallJoinAtEnd(wall2, wallEndIndexEnd);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Changes the framing join status.
        /// </summary>
        /// <param name="framing">The framing element.</param>
        /// <param name="element">The element to compare distance with.</param>
        /// <param name="isAllow">Specifies whether to allow or disallow the join at the end. Default is true.</param>
        private void ChangeFramingJoin(FamilyInstance framing, Element element, bool isAllow = true)
        {
            // Find closest end
            var line = (framing.Location as LocationCurve)?.Curve;
            // Each framing end is measured to the nearest end point of the other element.
            var pointAStart = line?.GetEndPoint(0).DistanceTo(GeometryUtils.GetClosestEndPoint(element, line.GetEndPoint(0)));
            var pointAEnd = line?.GetEndPoint(1).DistanceTo(GeometryUtils.GetClosestEndPoint(element, line.GetEndPoint(1)));
            int normalizedEndIndex;

            // Example: the start is 3 units away and the end is 0.5, so end 1 is chosen. On a tie,
            // end 0 is used.
            if (pointAStart > pointAEnd)
            {
                normalizedEndIndex = 1;
            }
            else
            {
                normalizedEndIndex = 0;
            }

            // A refused end-join change is ignored, and the geometry join or unjoin in the caller
            // still runs.
            try
            {
                if (isAllow)
                {
                    StructuralFramingUtils.AllowJoinAtEnd(framing, normalizedEndIndex);
                }
                else
                {
                    StructuralFramingUtils.DisallowJoinAtEnd(framing, normalizedEndIndex);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
