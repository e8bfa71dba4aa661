/*
 * Turns checked room boundary finishings into wall type changes in a Revit document. For each
 * finishing on a wall, it finds or creates a wall type whose compound structure carries the chosen
 * finish material on the finishing's face, then switches the wall to that type. A second path
 * duplicates a wall type and widens or narrows its structural layer to reach a rounded target
 * width. Both paths look up types in the retriever's cached wall type data and register each new
 * type there, so later lookups reuse it. Layer edits run in sub-transactions whose result decides
 * whether the enclosing transaction commits or rolls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Features.Base;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

using Autodesk.Revit.DB;
using System.Collections.ObjectModel;

namespace MelriZa.Services.Operations
{
    /// <summary>
    /// Works for list items of type T, whose Children are refreshed after walls change. It keeps no
    /// state of its own between calls besides the two dependencies given to the constructor.
    /// </summary>
    internal class WallLayerOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        #region Public
        /// <summary>
        /// The app supplies the document, the cached data retriever, the exception log and the
        /// dialogs. The finishings manager supplies the checked finishings grouped by room and the
        /// dividing ids, and can rebuild room items.
        /// </summary>
        internal WallLayerOperation (IRevitApp app, WallFinishingsManager<T> finishingsManager)
        {
            this.app = app;
            this.finishingsManager = finishingsManager;
        }
        #endregion

        #region Private
        private readonly IRevitApp app;
        private readonly WallFinishingsManager<T> finishingsManager;
        #endregion

        #region Internal
        /// <summary>
        /// targetWidth is in Revit internal units. The result is the original type when the rounded
        /// width already matches or when no new type can be made.
        /// </summary>
        internal WallType GetProperWallTypeForCreationByParallelLines(WallType originalWallType, double targetWidth, int roundingPlacesValue)
        {
            return P_GetProperWallTypeForCreationByParallelLines(originalWallType, targetWidth, roundingPlacesValue);
        }

        /// <summary>
        /// The result is the items to show after the operation. It is an empty collection when no
        /// wall changed type or itemsList is empty.
        /// </summary>
        internal ObservableCollection<T> ApplyFinishings(ICollection<T> itemsList, IWallFinishesCreationData operationData, ListControlCoreService<T> listService)
        {
            return P_ApplyFinishings(itemsList, operationData, listService);
        }
        #endregion

        #region Tools
        /// <summary>
        /// Rounds the target width in document units, reuses a type already named for that width if
        /// one exists, and otherwise duplicates the original type and resizes its structural layer.
        /// </summary>
        private WallType P_GetProperWallTypeForCreationByParallelLines(WallType originalWallType, double targetWidth, int roundingPlacesValue)
        {
            Document doc = app.GetDocument();
            var revitDataRetriever = (RevitDataRetriever)app.Retriever;
            WallType? resultWallType = null;
            // The round trip from internal units to document units and back rounds in the units
            // the user sees. For example, a width that converts to 250.4 with roundingPlacesValue
            // 0 becomes 250 before it is converted back.
            targetWidth = doc.ConvertLenghtFromRevitUnits(targetWidth);
            
            var rounding = roundingPlacesValue;
            targetWidth = Math.Round(targetWidth, rounding);
            double roundedWidth = targetWidth;
            targetWidth = doc.ConvertLenghtToRevitUnits(targetWidth);

            // This is an exact comparison of the converted-back width. A match returns the
            // original type without opening a transaction.
            if (originalWallType.Width == targetWidth)
                return originalWallType;

            // The name is the original name, an underscore and the rounded width in document
            // units, so a type "Wall" and a width of 250 give "Wall_250".
            string newWallTypeName = originalWallType.Name + "_" + roundedWidth.ToString();

            // The lookup uses the retriever's cached list, not the document. A type with this name
            // is returned as it is, without a transaction.
            WallType? duplicity = revitDataRetriever.GetLocalWallTypesData().Where(i => i.WallType?.Name == newWallTypeName).FirstOrDefault()?.WallType;

            if (duplicity != null)
            {
                return duplicity;
            }

            using (var trans = new Transaction(doc, $"Duplicate Wall Type"))
            {
                trans.Start();
                try
                {
                    // Duplicate throws when the name cannot be used. The exception is logged and
                    // resultWallType stays null, which leads to the rollback below.
                    resultWallType = originalWallType.Duplicate(newWallTypeName) as WallType;
                }
                catch (Exception e)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, $"Duplicate Wall Type", e.Message, e.StackTrace));
                }

                if (resultWallType is null)
                {
                    trans.RollBack();
                    return originalWallType;
                }
                else
                {
                    bool transResult = false;
                    using (var subTrans = new SubTransaction(doc))
                    {
                        subTrans.Start();
                        // The structural layer changes by the difference between target and
                        // original width. A negative difference narrows it, so an original of 0.8
                        // and a target of 0.6 take 0.2 off the structural layer.
                        transResult = AdjustStructuralLayerThickness(resultWallType, (targetWidth - originalWallType.Width));
                        subTrans.Commit();
                    }
                    // The outer transaction commits only when the layer change was applied. The
                    // new type is then added to the cache so the name lookup above finds it on the
                    // next call.
                    if (transResult)
                    {
                        trans.Commit();
                        revitDataRetriever.AddWallTypeData(new WallTypeData(resultWallType, resultWallType.GetCompoundStructure()));
                    }
                    else
                    {
                        trans.RollBack();
                    }
                }

            }

            // After a rollback the duplicated type is no longer a valid element, so this check
            // falls back to the original type.
            if (resultWallType?.IsValidObject == true)
                return resultWallType;
            else
                return originalWallType;
        }

        /// <summary>
        /// Runs every checked finishing through a series of filters, finds or creates a matching
        /// wall type, sets the wall's location line and changes its type. All of this happens
        /// inside one transaction group, and the affected list items are refreshed afterwards.
        /// </summary>
        private ObservableCollection<T> P_ApplyFinishings(ICollection<T> itemsList, IWallFinishesCreationData operationData, ListControlCoreService<T> listService)
        {
            ObservableCollection<T> resultItems = new ObservableCollection<T>();
            // Every transaction gets its own handler. They are kept here so their stored messages
            // can be reported together after the group ends.
            List<FailureHandler> failureHandlers = new List<FailureHandler>();
            bool hasNonWallElements = false;
            bool success = false;
            bool changedAtLeastOne = false;

            // Holds the boundary ids that are skipped in Filled mode.
            HashSet<long> ids = new HashSet<long>();
  
            var doc = app.GetDocument();
            RevitDataRetriever revitDataRetriever = app.Retriever as RevitDataRetriever;

            RevitWallFinishesCreationData revitOperationData = operationData.GetRevitClass(revitDataRetriever);

            // This is a snapshot of the cached type names. Names of new types are added to it, so
            // later finishings in the same run get unique names too.
            List<string>? wallTypeNames = revitDataRetriever?.GetLocalWallTypesData()?.Select(d => d.WallType?.Name)?.ToList();
            
            // In Filled mode the walls of dividing finishings are left unchanged. Their ids are
            // gathered once, before any transaction starts.
            if(revitOperationData.TargetSide == TargetSide.Filled)
            {
                var dividingIds = finishingsManager.GetDividingFinishingIds();
                if (dividingIds?.Count > 0)
                {
                    ids.AddRange(dividingIds);
                }
            }

            using (var group = new TransactionGroup(doc, TransactionStrings.ApplyFinishToWalls))
            {
                // The group gathers the many small transactions below. Assimilate at the end
                // merges them into one undo step.
                group.Start();

                var finishingsByRoomIdGroups = finishingsManager.GetCheckedFinishingsByRoomId();
                // The progress total is the number of room groups. The counter is incremented once
                // per group, after all its finishings.
                listService?.ProgressIncrementUpdate(finishingsByRoomIdGroups.Count);
                // success is reset for each finishing. It is only cleared when a new wall type's
                // layers cannot be edited, so a reused type always proceeds.
                success = true;

                foreach (var roomIdGroup in finishingsByRoomIdGroups)
                {
                    foreach (var finishing in roomIdGroup)
                    {
                        try
                        {
                            // Finishings without a host object, such as room separation lines, are
                            // skipped. A single message about them is shown after the loop.
                            if (finishing.BoundaryData is null || finishing.BoundaryData.Element is not HostObject)
                            {
                                hasNonWallElements = true;
                                continue;
                            }

                            // Elements from linked files cannot be changed here. Their ids are
                            // collected into one message, which starts with a header only when no
                            // message is pending yet.
                            if (finishing.IsLinked)
                            {
                                if (string.IsNullOrEmpty(listService?.GetIncomingMessage()))
                                {
                                    listService?.UpdateIncomingMessage(MessageStrings.MessagePart_LinkedElementsError, DialogType.Information);
                                    listService?.UpdateIncomingMessage(finishing.BoundaryIdValue + "; ", DialogType.Information);
                                }
                                else
                                {
                                    listService?.UpdateIncomingMessage(finishing.BoundaryIdValue + "; ", DialogType.Information);
                                }
                                continue;
                            }

                            if (revitOperationData.TargetSide == TargetSide.Filled && ids.Contains(finishing.BoundaryIdValue))
                            {
                                continue;
                            }

                            // A finishing's own material wins except in Filled mode, where the
                            // operation's material is used for every finishing. Without any
                            // material the finishing is skipped.
                            Material? selectedMaterial = (finishing.Material is not null && revitOperationData.TargetSide != TargetSide.Filled)
                                ? finishing.Material
                                : revitOperationData.Material;

                            if (selectedMaterial is null)
                                continue;

                            finishing.SetType();

                            // Skips a wall whose face on the finishing's side already shows a
                            // material with the selected material's name.
                            if(IsFinishDuplicity(finishing, selectedMaterial))
                            {
                                continue;
                            }

                            WallType? selectedWallType = null;
                            success = true;

                            // Candidates are cached types that differ from the wall's current type
                            // only on the finishing's face. In Replace mode that face layer is
                            // swapped; otherwise one layer is added there.
                            var properWallTypesData = GetWallTypesDataWithProperLayers(finishing.BoundaryData.Type as WallType
                                , finishing.IsExternal, revitOperationData.PlacementMode == PlacementMode.Replace);

                            // The face layer is matched by its material and its thickness, so finishes of
                            // other thicknesses get types of their own.
                            var properWallTypeData = GetWallTypeDataByMaterialId(properWallTypesData, selectedMaterial.Id.ToString() + GetLayerThickness(finishing, revitOperationData).ToString(), finishing.IsExternal);

                            if (properWallTypeData != null)
                                selectedWallType = properWallTypeData.WallType;

                            // No matching type exists, so a new one is made by duplicating the
                            // wall's current type.
                            if (selectedWallType == null)
                            {
                                string newWallTypeName = GetNewWallTypeNameForFinishing(finishing, selectedMaterial);
                                bool hasUniqueName = false;
                                // Repeats until the name is not taken. For example, "Basic
                                // Int(Paint)" becomes "Basic Int(Paint) 1", then "Basic Int(Paint)
                                // 2".
                                while (!hasUniqueName)
                                {
                                    if(wallTypeNames.Contains(newWallTypeName))
                                    {
                                        newWallTypeName = GetNewWallTypeName(newWallTypeName);
                                    }
                                    else
                                    {
                                        hasUniqueName = true;
                                    }
                                }

                                // The dialog loop repeats while responseName is empty. Yes with a
                                // name that is already used clears it and shows a warning, Yes
                                // with a free name accepts it, and any other answer keeps the
                                // generated name.
                                if (revitOperationData.IsTypeRenamingAllowed == true)
                                {
                                    string? responseName = null;
                                    do
                                    {
                                        responseName = newWallTypeName;
                                        var typePartName = revitOperationData.PlacementMode == PlacementMode.Replace ? MessageStrings.Prompt_NewWallTypeNamePartReplacement : MessageStrings.Prompt_NewWallTypeNamePartAddition;
                                        typePartName += finishing.IsExternal ? MessageStrings.Prompt_NewWallTypeNamePartExterior : MessageStrings.Prompt_NewWallTypeNamePartInterior;
                                        var faceSideName = finishing.IsExternal ? "Exterior" : "Interior";
                                        typePartName += "\n\n";
                                        typePartName += $"{MessageStrings.Prompt_NewWallTypeNameMaterialLabel} {selectedMaterial.Name}\n";
                                        typePartName += $"Face: {faceSideName}\n";
                                        typePartName += $"{MessageStrings.Prompt_NewWallTypeNameWallTypeLabel} {finishing.BoundaryData.Type.Name}\n\n";
                                        typePartName += $"{MessageStrings.Prompt_NewWallTypeNameQuestion}";

                                        var result = app.DialogLauncher.ShowInputBasedYesNoDialog(typePartName, ref responseName, DialogType.Input);

                                        if(result == DialogResponse.Yes)
                                        {
                                            if (!wallTypeNames.Contains(responseName))
                                            {
                                                newWallTypeName = responseName;
                                            }
                                            else
                                            {
                                                responseName = null;
                                                app.DialogLauncher.ShowOkDialog(MessageStrings.AlreadyUsedWallTypeName, DialogType.Warning);
                                            }
                                        }
                                        else
                                        {
                                            responseName = newWallTypeName;
                                        }
                                    } while (string.IsNullOrEmpty(responseName));
                                }

                                using (var trans = new Transaction(doc, "Duplicate Wall Type and Add Finish"))
                                {
                                    trans.Start();
                                    var failureOptions = trans.GetFailureHandlingOptions();
                                    List<string> failureSpecifics = new List<string>
                                    {
                                        FailureIds.WallsOverlap
                                    };
                                    // The handler is given the walls-overlap failure id and is
                                    // installed as this transaction's failure preprocessor.
                                    FailureHandler failureHandling = new FailureHandler(null, failureSpecifics, null);
                                    failureHandlers.Add(failureHandling);
                                    failureOptions.SetFailuresPreprocessor(failureHandling);
                                    trans.SetFailureHandlingOptions(failureOptions);

                                    try
                                    {
                                        selectedWallType = finishing.BoundaryData.Type.Duplicate(newWallTypeName) as WallType;
                                    }
                                    catch (Exception e)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, $"Duplicate Wall Type", e.Message, e.StackTrace));
                                    }

                                    // When duplication fails, the transaction is rolled back and
                                    // the loop moves on to the next finishing. The wall's type
                                    // stays unchanged.
                                    if (selectedWallType is null)
                                    {
                                        trans.RollBack();
                                        continue;
                                    }

                                    using (var subTrans = new SubTransaction(doc))
                                    {
                                        subTrans.Start();
                                        // The sub-transaction commits whatever
                                        // AddMaterialToWallType returns. The outer transaction
                                        // decides whether the new type survives, and a false
                                        // result also skips the wall change below.
                                        success = AddMaterialToWallType(finishing, selectedMaterial, selectedWallType, revitOperationData);
                                        subTrans.Commit();
                                    }

                                    if (success)
                                    {
                                        trans.Commit();
                                        // Registering the new type in the cache and in the name
                                        // list lets later finishings with the same base type,
                                        // side, material and thickness reuse it instead of
                                        // creating another copy.
                                        revitDataRetriever?.AddWallTypeData(new WallTypeData(selectedWallType, selectedWallType.GetCompoundStructure()));
                                        wallTypeNames?.Add(selectedWallType.Name);
                                    }
                                    else
                                    {
                                        trans.RollBack();
                                    }
                                }
                            }

                            // The block is reached with success true either for a reused type or
                            // for a newly committed one.
                            if (success)
                            {
                                // The location line is set to the core centerline before the type
                                // change, so the core keeps its place when face layers are added
                                // or swapped. If this fails, it is logged and rolled back, and the
                                // type change still goes ahead.
                                using (var transAccuracy = new Transaction(doc, "Change Wall Location Line"))
                                {
                                    transAccuracy.Start();
                                    try
                                    {
                                        finishing.BoundaryData.Element.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM)?.Set((int)WallLocationLine.CoreCenterline);
                                        transAccuracy.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, $"Change Wall Location Line", e.Message, e.StackTrace));
                                        transAccuracy.RollBack();
                                    }
                                }

                                // The type change gets its own transaction and failure handler. A
                                // failure rolls back only this change and continues with the next
                                // finishing.
                                using (var trans = new Transaction(doc, "Change Wall Type"))
                                {
                                    trans.Start();

                                    var failureOptions = trans.GetFailureHandlingOptions();
                                    List<string> failureSpecifics = new List<string>
                                    {
                                        FailureIds.WallsOverlap
                                    };
                                    FailureHandler failureHandling = new FailureHandler(null, failureSpecifics, null);
                                    failureHandlers.Add(failureHandling);
                                    failureOptions.SetFailuresPreprocessor(failureHandling);
                                    trans.SetFailureHandlingOptions(failureOptions);

                                    try
                                    {
                                        finishing.BoundaryData.Element.ChangeTypeId(selectedWallType.Id);
                                        finishing.SetType();
                                        changedAtLeastOne = true;
                                    }
                                    catch (Exception e)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, $"Change Wall Type", e.Message, e.StackTrace));
                                        trans.RollBack();
                                        continue;
                                    }
                                    trans.Commit();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any other error for one finishing is logged, and the loop continues
                            // with the next one.
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, $"General Finish Application", e.Message, e.StackTrace));
                        }
                    }
                    listService?.ProgressIncrement(1);
                }

                // Merges all transactions committed inside the group into a single undo step.
                group.Assimilate();
            }

            if (hasNonWallElements)
                listService?.UpdateIncomingMessage(MessageStrings.ImpossibleLayerOperationWithNonWallElements, DialogType.Information);

            // Items are refreshed only when at least one wall changed type. Otherwise the empty
            // resultItems is returned.
            if (changedAtLeastOne && itemsList.Count > 0)
            {
                // Need to get the same object as in TreeView.
                // For rooms, the collection is not related to those POCO instances at all.

                bool isSetForRooms = false;

                // For non-room item types whose first item has children, the manager rebuilds the
                // result. Otherwise each item is refreshed, its children when it has any or the
                // item itself when not, and added in the same order.
                if (typeof(T) != typeof(RoomItem))
                {
                    var firstItem = (BimListItem<T>?)itemsList.FirstOrDefault();
                    if (firstItem?.Children?.Count > 0)
                    {
                        resultItems = finishingsManager.SetBoundaryFinishingsForRooms(itemsList, revitOperationData, listService, false);
                        isSetForRooms = true;
                    }
                }

                if (!isSetForRooms)
                {
                    foreach (T item in itemsList)
                    {
                        if(item.Children?.Count > 0)
                        {
                            foreach(T childItem in item.Children)
                            {
                                childItem.UpdateRevitProperties(doc);
                            }
                        }
                        else
                        {
                            item.UpdateRevitProperties(doc);
                        }

                        resultItems.Add(item);
                    }
                }
            }

            // Only handlers that stored failure messages add to the message shown to the user.
            foreach (var handler in failureHandlers)
            {
                if (handler.StoredMessages.Count > 0)
                    listService?.UpdateIncomingMessage(handler.GetFailureString(), DialogType.Information);
            }
          
            return resultItems;
        }

        /// <summary>
        /// Selects the cached types that equal the boundary type except on one face. The layer
        /// summaries are compared with ==, and the result is then restricted to the boundary type's
        /// function.
        /// </summary>
        private List<WallTypeData> GetWallTypesDataWithProperLayers(WallType boundaryType, bool isExternal, bool isReplacement)
        {
            List<WallTypeData> result = new List<WallTypeData>();
            var localWallTypesData = ((RevitDataRetriever)app.Retriever).GetLocalWallTypesData();
            // The boundary type is matched by id value in the cache. When it is not cached, the
            // empty list leads the caller to create a new type.
            var boundaryWallTypeData = localWallTypesData.FirstOrDefault(d => d.WallType?.Id?.GetValue() == boundaryType.Id.GetValue());

            if (boundaryWallTypeData is null)
            {
                return new List<WallTypeData>();
            }

            // Replacement compares both types without their face layer, so only that layer may
            // differ. Addition compares a candidate without its face layer with the boundary's
            // full layer list. For example, boundary A|B|C matches an exterior candidate X|A|B|C.
            if (isReplacement)
            {
                result = isExternal ? localWallTypesData.Where(d => d.MaterialIdsMinusExternal == boundaryWallTypeData.MaterialIdsMinusExternal).ToList()
                    : localWallTypesData.Where(d => d.MaterialIdsMinusInternal == boundaryWallTypeData.MaterialIdsMinusInternal).ToList();
            }
            else
            {
                result = isExternal ? localWallTypesData.Where(d => d.MaterialIdsMinusExternal == boundaryWallTypeData.LayersMaterialIds).ToList()
                    : localWallTypesData.Where(d => d.MaterialIdsMinusInternal == boundaryWallTypeData.LayersMaterialIds).ToList();
            }

            // Only types of the boundary type's function are taken, so an exterior wall does not
            // end on an interior type ("-INT+") that has the same layers, nor the other way round.
            return result.Where(d => d.WallType?.Function == boundaryType.Function).ToList();
        }

        /// <summary>
        /// Returns the first candidate whose face layer on the chosen side matches materialId, the
        /// layer's material id followed by its width (as WallTypeData writes them). Both are
        /// compared as strings, so both sides must use the same ToString forms.
        /// </summary>
        private WallTypeData? GetWallTypeDataByMaterialId(List<WallTypeData> properWallTypesData, string materialId, bool isExternal)
        {
            // This is a linear scan in which the first match wins. A null or empty list returns
            // null.
            if (properWallTypesData?.Count > 0)
            {
                foreach (var data in properWallTypesData)
                {
                    if ((isExternal && data.ExternalMaterialId == materialId) || (!isExternal && data.InternalMaterialId == materialId))
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the structural layer with a layer of the same material and a width changed by
        /// additionalThickness. The new layer has the Structure function. The result is false when
        /// there is no structure, no structural layer, an invalid layer or a failed write.
        /// </summary>
        private bool AdjustStructuralLayerThickness(WallType newWallType, double additionalThickness)
        {
            CompoundStructure compStructure = newWallType.GetCompoundStructure();

            if (compStructure is null)
                return false;

            List<CompoundStructureLayer> tempLayers = compStructure.GetLayers().ToList();
            // A structure with no structural layer has a negative StructuralMaterialIndex and
            // cannot be adjusted.
            int structIndex = compStructure.StructuralMaterialIndex;
            if (structIndex < 0 || structIndex >= tempLayers.Count)
                return false;
            CompoundStructureLayer structuralLayer = tempLayers.ElementAt(structIndex);
            // The shell layer counts, meaning the layers outside the core on each side, are read
            // before SetLayers and written back after it. This keeps the core boundaries around
            // the same layers.
            int topShellLayers = compStructure.GetNumberOfShellLayers(ShellLayerType.Exterior);
            int bottomShellLayers = compStructure.GetNumberOfShellLayers(ShellLayerType.Interior);
            double newThickness = structuralLayer.Width + additionalThickness;
            ElementId materialId = structuralLayer.MaterialId;

            tempLayers.Remove(structuralLayer);
            CompoundStructureLayer adjustedLayer = new CompoundStructureLayer(newThickness, MaterialFunctionAssignment.Structure, materialId);
            // Inserting at the same index keeps the layer order, so the structural index stays
            // correct.
            tempLayers.Insert(structIndex, adjustedLayer);

            compStructure.SetLayers(tempLayers);

            //it is needed to check in this kind of situation
            bool transResult = compStructure.IsLayerValid(tempLayers.IndexOf(adjustedLayer), adjustedLayer);

            if (transResult)
            {
                try
                {
                    compStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, topShellLayers);
                    compStructure.SetNumberOfShellLayers(ShellLayerType.Interior, bottomShellLayers);
                    // The structural index is set again after the shell counts, and only then is
                    // the structure written to the type. A failure in any of these calls is logged
                    // and the method returns false.
                    compStructure.StructuralMaterialIndex = structIndex;
                    newWallType.SetCompoundStructure(compStructure);
                }
                catch (Exception e)
                {
                    transResult = false;
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, $"Change Wall Type Layer Structure", e.Message, e.StackTrace));
                }
            }

            return transResult;
        }

        /// <summary>
        /// Finds the first side face of the wall on the finishing's side and compares its material
        /// name with the selected one. Comparing names, not ids, also treats a different material
        /// with the same name as already applied.
        /// </summary>
        private static bool IsFinishDuplicity(BoundaryFinishing finishing, Material selectedMaterial)
        {
            Face? finishFace = null;

            if (finishing.IsExternal)
            {
                finishFace = HostObjectUtils
                .GetSideFaces(finishing.BoundaryData.Element as HostObject, ShellLayerType.Exterior)
                .Select(r => finishing.BoundaryData.Element?.GetGeometryObjectFromReference(r) as Face)
                .FirstOrDefault();
            }
            else
            {
                finishFace = HostObjectUtils
                .GetSideFaces(finishing.BoundaryData.Element as HostObject, ShellLayerType.Interior)
                .Select(r => finishing.BoundaryData.Element?.GetGeometryObjectFromReference(r) as Face)
                .FirstOrDefault();
            }

            string? existingMaterialName = null;
            var existingMaterialId = finishFace?.MaterialElementId;
            // A missing or non-positive material id leaves existingMaterialName null, so the
            // method returns false and the finish is applied.
            if (existingMaterialId != null && existingMaterialId.GetValue() > 0)
            {
                try
                {
                    existingMaterialName = finishing.BoundaryData.Element?.Document.GetElement(existingMaterialId).Name;
                }
                catch
                {
                    //it occurrs for non existing element in file
                }
            }

            return existingMaterialName == selectedMaterial.Name;
        }

        /// <summary>
        /// Builds the new type name by writing the material into an "Ext(...)" or "Int(...)" tag.
        /// External examples: "Basic" gives "Basic Ext(Paint)", "Basic Int(Tile)" gives "Basic
        /// Ext(Paint) Int(Tile)", and "Basic Ext(Old) Int(Tile)" gives "Basic Ext(Paint)
        /// Int(Tile)". Internal examples: "Basic Ext(Old)" gives "Basic Ext(Old) Int(Paint)" and
        /// "Basic Int(Tile)" gives "Basic Int(Paint)".
        /// </summary>
        private static string GetNewWallTypeNameForFinishing(BoundaryFinishing finishing, Material selectedMaterial)
        {
            string result;

            if (finishing.IsExternal)
            {
                if (finishing.BoundaryData?.Type?.Name?.Contains("Ext(") == true)
                {
                    try
                    {
                        string[] extSeparator = { "Ext(" };
                        // This splits at the first "Ext(" only. For "Basic Ext(Old) Int(Tile)",
                        // firstPart is "Basic " and remainder is "Old) Int(Tile)".
                        string firstPart = finishing.BoundaryData.Type.Name.Split(extSeparator, 2, StringSplitOptions.None).FirstOrDefault();
                        string remainder = finishing.BoundaryData.Type.Name.Split(extSeparator, 2, StringSplitOptions.None).LastOrDefault();
                        string[] intSeparator = { ")" };
                        // The text after the first ")" is kept only when it holds an "Int(" tag.
                        // So "Basic Ext(Old) x" becomes "Basic Ext(Paint)".
                        string lastPart = remainder.Split(intSeparator, 2, StringSplitOptions.None).LastOrDefault();

                        if (!lastPart.Contains("Int("))
                        {
                            result = firstPart + "Ext(" + selectedMaterial.Name + ")";
                        }
                        else
                        {
                            result = firstPart + "Ext(" + selectedMaterial.Name + ")" + lastPart;
                        }
                    }
                    catch
                    {
                        result = finishing.BoundaryData.Type.Name + " Ext(" + selectedMaterial.Name + ")";
                    }
                }
                else if (finishing.BoundaryData?.Type?.Name?.Contains("Int(") == true)
                {
                    string[] intSeparator = { "Int(" };
                    string firstPart = finishing.BoundaryData.Type.Name.Split(intSeparator, StringSplitOptions.None).FirstOrDefault();
                    string lastPart = finishing.BoundaryData.Type.Name.Split(intSeparator, StringSplitOptions.None).LastOrDefault();
                    // The space before "Int(" is written here because firstPart keeps the space
                    // that preceded the original tag.
                    result = firstPart + "Ext(" + selectedMaterial.Name + ") " + "Int(" + lastPart;
                }
                else
                {
                    result = finishing.BoundaryData.Type.Name + " Ext(" + selectedMaterial.Name + ")";
                }
            }
            else
            {
                if (finishing.BoundaryData?.Type?.Name.Contains("Int(") == true)
                {
                    try
                    {
                        string[] extSeparator = { "Int(" };
                        string firstPart = finishing.BoundaryData.Type.Name.Split(extSeparator, StringSplitOptions.None).FirstOrDefault();
                        string remainder = finishing.BoundaryData.Type.Name.Split(extSeparator, StringSplitOptions.None).LastOrDefault();
                        string[] intSeparator = { ")" };
                        // For "Basic Int(Tile) x", remainder is "Tile) x" and lastPart is " x",
                        // which gives "Basic Int(Paint) x".
                        string lastPart = remainder.Split(intSeparator, 2, StringSplitOptions.None).LastOrDefault();

                        result = firstPart + "Int(" + selectedMaterial.Name + ")" + lastPart;
                    }
                    catch
                    {
                        result = finishing.BoundaryData.Type.Name + " Int(" + selectedMaterial.Name + ")";
                    }
                }
                else if (finishing.BoundaryData?.Type?.Name?.Contains("Ext(") == true)
                {
                    string[] intSeparator = { "Ext(" };
                    string firstPart = finishing.BoundaryData.Type.Name.Split(intSeparator, 2, StringSplitOptions.None).FirstOrDefault();
                    string remainder = finishing.BoundaryData.Type.Name.Split(intSeparator, 2, StringSplitOptions.None).LastOrDefault();
                    string[] closingParenthesis = { ")" };
                    // This keeps the existing exterior material. For "Basic Ext(Old)" it is "Old".
                    string extMaterial = remainder.Split(closingParenthesis, 2, StringSplitOptions.None).FirstOrDefault();
                    result = firstPart + "Ext(" + extMaterial + ") " + "Int(" + selectedMaterial.Name + ")";
                }
                else
                {
                    result = finishing.BoundaryData.Type.Name + " Int(" + selectedMaterial.Name + ")";
                }
            }

            return result;
        }

        /// <summary>
        /// Increments a trailing number or appends " 1". For example, "Wall" becomes "Wall 1",
        /// "Wall 1" becomes "Wall 2", "Wall 9" becomes "Wall 10" and "Type12" becomes "Type13".
        /// </summary>
        private static string GetNewWallTypeName(string wallTypeName)
        {
            int length = 1;
            if (int.TryParse(wallTypeName.Substring(wallTypeName.Length - length), out int oldValue))
            {
                string correctSubString = string.Empty;
                // int.TryParse accepts leading spaces, so for "Wall 1" correctSubString grows to "
                // 1" and stops at "l 1". The length limit keeps at least the first character out
                // of the number.
                while ((length < wallTypeName.Length) && int.TryParse(wallTypeName.Substring(wallTypeName.Length - length), out oldValue))
                {
                    correctSubString = wallTypeName.Substring(wallTypeName.Length - length);
                    length++;
                }
                var newValue = int.Parse(correctSubString) + 1;
                // TrimStart keeps the space before the number in the base part, so "Wall " plus 2
                // gives "Wall 2".
                wallTypeName = wallTypeName.Substring(0, wallTypeName.Length - correctSubString.TrimStart().Length) + newValue.ToString();
            }
            else
            {
                wallTypeName += " 1";
            }
            return wallTypeName;
        }

        /// <summary>
        /// Edits the duplicated type's compound structure so the finish layer sits on the
        /// finishing's face. The first layer is the exterior face and the last is the interior
        /// face. The result tells the caller whether to commit.
        /// </summary>
        private bool AddMaterialToWallType(BoundaryFinishing finishing, Material finish, WallType newWallType, RevitWallFinishesCreationData revitOperationData)
        {
            bool transResult;
            Document doc = app.GetDocument();
            CompoundStructure compoundStructure = newWallType.GetCompoundStructure();
            List<CompoundStructureLayer> compoundStructureLayers = compoundStructure.GetLayers().ToList();
            int structIndex = compoundStructure.StructuralMaterialIndex;
            int newStructIndex = structIndex;
            List<CompoundStructureLayer> newLayers = new List<CompoundStructureLayer>();

            double layerThickness = GetLayerThickness(finishing, revitOperationData);
            MaterialFunctionAssignment layerFunction = revitOperationData.RevitLayerFunction;

            int topShellLayers;
            int bottomShellLayers;

            if (finishing.IsExternal)
            {
                // Replace removes the outermost layer, and with a locked thickness the new layer
                // takes that layer's width. Removing one layer and adding one at the front leaves
                // the structural index where it was.
                if (revitOperationData.PlacementMode == PlacementMode.Replace)
                {
                    if (revitOperationData.IsLockedLayerThickness)
                    {
                        //keep the thickness of the replaced layer
                        layerThickness = compoundStructureLayers.FirstOrDefault().Width;
                    }
                    compoundStructureLayers.Remove(compoundStructureLayers.FirstOrDefault());
                    newStructIndex = structIndex;
                }
                else if (structIndex >= 0)
                {
                    // An addition at the exterior puts a layer in front, so the structural layer
                    // moves down by one. For example, index 1 in Finish|Core|Finish becomes index
                    // 2.
                    newStructIndex = structIndex + 1;
                }
            }
            else
            {
                if (revitOperationData.PlacementMode == PlacementMode.Replace)
                {
                    if (revitOperationData.IsLockedLayerThickness)
                    {
                        //keep the thickness of the replaced layer
                        layerThickness = compoundStructureLayers.LastOrDefault().Width;
                    }
                    // On the interior side the layer is removed from or appended at the end, so
                    // the structural index does not move.
                    compoundStructureLayers.Remove(compoundStructureLayers.LastOrDefault());
                }
                newStructIndex = structIndex;
            }

            newLayers.Clear();

            CompoundStructureLayer newLayer;

            if (finishing.IsExternal)
            {
                // A requested Finish2 is used as it is. Other functions may be raised to match the
                // face layer's function.
                if (layerFunction != MaterialFunctionAssignment.Finish2)
                {
                    layerFunction = GetValidLayerFunction(layerFunction, compoundStructureLayers, true);
                }

                //membrane layers must have zero thickness
                if (layerFunction == MaterialFunctionAssignment.Membrane)
                { 
                    layerThickness = 0;
                }

                newLayer = new CompoundStructureLayer(layerThickness, layerFunction, finish.Id);
                newLayers.Add(newLayer);
                newLayers.AddRange(compoundStructureLayers);

                // An addition raises that side's shell count by one, so the new layer lies outside
                // the core. A replacement keeps the count, because one face layer replaces
                // another.
                topShellLayers = revitOperationData.PlacementMode == PlacementMode.Replace 
                    ? compoundStructure.GetNumberOfShellLayers(ShellLayerType.Exterior) 
                    : compoundStructure.GetNumberOfShellLayers(ShellLayerType.Exterior) + 1;
                bottomShellLayers = compoundStructure.GetNumberOfShellLayers(ShellLayerType.Interior);
            }
            else
            {
                if (layerFunction != MaterialFunctionAssignment.Finish2)
                {
                    layerFunction = GetValidLayerFunction(layerFunction, compoundStructureLayers, false);
                }

                //membrane layers must have zero thickness
                if (layerFunction == MaterialFunctionAssignment.Membrane)
                {
                    layerThickness = 0;
                }

                newLayer = new CompoundStructureLayer(layerThickness, layerFunction, finish.Id);
                newLayers.AddRange(compoundStructureLayers);
                newLayers.Add(newLayer);

                topShellLayers = compoundStructure.GetNumberOfShellLayers(ShellLayerType.Exterior);
                bottomShellLayers = revitOperationData.PlacementMode == PlacementMode.Replace 
                    ? compoundStructure.GetNumberOfShellLayers(ShellLayerType.Interior) 
                    : compoundStructure.GetNumberOfShellLayers(ShellLayerType.Interior) + 1;
            }

            compoundStructure.SetLayers(newLayers);
            // Only the new layer is validated. If it is invalid, nothing is written to the type
            // and the caller rolls back the duplicate.
            transResult = compoundStructure.IsLayerValid(newLayers.IndexOf(newLayer), newLayer);
            if (transResult)
            {
                try
                {
                    compoundStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, topShellLayers);
                    compoundStructure.SetNumberOfShellLayers(ShellLayerType.Interior, bottomShellLayers);

                    // A structure that had no structural layer keeps none.
                    if (structIndex >= 0)
                    {
                        compoundStructure.StructuralMaterialIndex = newStructIndex;
                    }

                    newWallType.SetCompoundStructure(compoundStructure);
                }
                catch (Exception e)
                {
                    transResult = false;
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, $"Change Wall Type Layer Structure", e.Message, e.StackTrace));
                }
            }

            return transResult;
        }

        /// <summary>
        /// The thickness of the layer that AddMaterialToWallType puts on the finishing's face. A
        /// per-finishing thickness is in document units and is converted here; the operation's
        /// default thickness is used as given, and always in Filled mode, as its material is. A
        /// locked replacement keeps the thickness of the layer it replaces, and a membrane has none.
        /// </summary>
        private double GetLayerThickness(BoundaryFinishing finishing, RevitWallFinishesCreationData revitOperationData)
        {
            if (revitOperationData.RevitLayerFunction == MaterialFunctionAssignment.Membrane)
                return 0;

            if (revitOperationData.PlacementMode == PlacementMode.Replace && revitOperationData.IsLockedLayerThickness)
            {
                var layers = ((WallType)finishing.BoundaryData.Type).GetCompoundStructure().GetLayers();
                return finishing.IsExternal ? layers.FirstOrDefault().Width : layers.LastOrDefault().Width;
            }

            // The ?: operator binds looser than ||, so the default thickness is used when the
            // finishing has no thickness or the mode is Filled. Otherwise the finishing's own
            // value is converted.
            return !finishing.Thickness.HasValue || revitOperationData.TargetSide == TargetSide.Filled ? revitOperationData.LayerThickness : app.GetDocument().ConvertLenghtToRevitUnits(finishing.Thickness.Value);
        }

        /// <summary>
        /// Chooses the function for the new face layer. If the face layer is Membrane or
        /// StructuralDeck and the request is not Membrane, the search moves inward to the first
        /// layer from Structure to Finish2. That layer's function replaces the requested one when
        /// it is higher and below StructuralDeck, so Substrate next to a Finish1 layer becomes
        /// Finish1.
        /// </summary>
        private static MaterialFunctionAssignment GetValidLayerFunction(MaterialFunctionAssignment layerFunction, List<CompoundStructureLayer> layers, bool isExternal)
        {
            var boundaryLayer = isExternal ? layers.FirstOrDefault() : layers.LastOrDefault();

            MaterialFunctionAssignment existingFunction = boundaryLayer.Function;

            //start with the current boundary layer
            if ((int)existingFunction > (int)MaterialFunctionAssignment.Finish2 && layerFunction != MaterialFunctionAssignment.Membrane)
            {
                while ((int)existingFunction > (int)MaterialFunctionAssignment.Finish2 || (int)existingFunction < (int)MaterialFunctionAssignment.Structure)
                {
                    int nextLayerIndex = isExternal ? layers.IndexOf(boundaryLayer) + 1 : layers.IndexOf(boundaryLayer) - 1;
                    // The walk stops at either end of the list and uses the last function it read.
                    if (nextLayerIndex <= 0 || nextLayerIndex >= layers.Count)
                    {
                        break;
                    }
                    boundaryLayer = layers[nextLayerIndex];
                    existingFunction = boundaryLayer.Function;
                }
            }

            if ((int)existingFunction > (int)layerFunction && (int)existingFunction < 200)
            {
                return existingFunction;
            }

            return layerFunction;
        }
        #endregion
    }
}
