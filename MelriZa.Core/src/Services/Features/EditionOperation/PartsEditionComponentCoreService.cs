/*
 * Drives parts editing through a host parts operation: retrieving parts from dividing elements,
 * dividing and excluding, offsetting faces and merging. The settings live on component.Data. Each
 * mode setter stores a value and refreshes the matching drop-down button. SelectionMode decides
 * whether an action works on list items (Filtering) or on picking. SetCollections refreshes the
 * global length parameter choice and the part material and local material name lists in shared
 * storage. Divide-and-exclude refreshes both material lists again afterwards. LocalMaterials is
 * the one retrieval category.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

namespace MelriZa.Services.Features.EditionOperation
{
    public class PartsEditionComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
    where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IPartsEditionComponent<T> component;
        private readonly IListControl<T> listControl;


        public readonly IPartsOperation<T> partsOperation;




        public PartsEditionComponentCoreService(IApp app, IPartsEditionComponent<T> component)
            : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;


            partsOperation = app.OperationInitializer.InitializeHostOperation<IPartsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            // InitializeParameters creates the OffsetParam that SetGlobalParameters later reads
            // and writes.
            this.InitializeParameters();
            // Defaults go through the setters rather than straight to the data, so the drop-down
            // buttons show them from the start.
            SetDividingEdgeMode(DividingEdgeMode.InferiorAbove);
            SetOperationMode(PartsOperationMode.Exclusion);
            SetSelectionMode(RetrievalMode.Filtering);
            SetLocationMode(LocationMode.Top);
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory> { RetrievalCategory.LocalMaterials };
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // Global parameters come first, then part material names, then local material names;
            // each is independent of the others.
            SetGlobalParameters(selectFirstOrDefault, update);
            SetPartMaterials(selectFirstOrDefault, update);
            SetMaterialNames(selectFirstOrDefault, update);
        }

        /// <summary>
        /// Для включения опции для связанных моделей
        /// </summary>
        public void SetPropertiesValueOfListingData()
        {
            var listingData = component.ListOwner.ListingComponent?.GetData();
            if (listingData != null)
                listingData.MakeLinkedModelsOptionAvailable = true;
        }

        public void SetDividingEdgeMode(DividingEdgeMode mode)
        {
            component.Data.DividingEdgeMode = mode;
            // The enum value's name and the property name, taken with nameof, tell the component
            // which drop-down and which entry to show; the other three setters follow the same
            // pattern.
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.DividingEdgeMode.ToString(), nameof(component.Data.DividingEdgeMode));
        }

        public void SetOperationMode(PartsOperationMode mode)
        {
            component.Data.OperationMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.OperationMode.ToString(), nameof(component.Data.OperationMode));
        }

        public void SetSelectionMode(RetrievalMode mode)
        {
            component.Data.SelectionMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.SelectionMode.ToString(), nameof(component.Data.SelectionMode));
        }

        public void SetLocationMode(LocationMode mode)
        {
            component.Data.LocationMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.LocationMode.ToString(), nameof(component.Data.LocationMode));
        }

        public void RetrievePartsFromDividingElements()
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.RetrievingElements,
                StatusStrings.Parts,
                NoRetrievedElementsMessage
            };

            // The false first argument and the checked items go to
            // SetDivisionGroupsForDividingElements, and the result is shown at ListLevel.Two.
            listControl?.Service?.FillListByFunction(successMessageParts,
                () => partsOperation.SetDivisionGroupsForDividingElements(false, listControl.Data.CheckedListedItems, component.Data, listControl.Service),
                turnToLevel: ListLevel.Two);
        }

        public void DivideAndExcludeParts()
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.DividingParts,
                StatusStrings.Parts,
                MessageStrings.NoPossibleDivideExclude
            };

            // Both lambdas capture this variable: the filling lambda writes it through out, and
            // the consequence lambda reads it, so the consequence sees the result only if it runs
            // after filling.
            bool hasPartiallyFailed = false;


            // The branches differ only in turnToLevel: Filtering together with
            // EditByDividingElements shows the result at level Two, and every other combination,
            // including picking, shows it at level One.
            if (component.Data.SelectionMode == RetrievalMode.Filtering && component.Data.Edition == Edition.EditByDividingElements)
                listControl.Service.FillListByFunction(successMessageParts,
                    getFillingItems: () => DivideAndExcludePartsFunction(out hasPartiallyFailed),
                    runConsequences: () => DivideExcludePartsConsequence(hasPartiallyFailed),
                    turnToLevel: ListLevel.Two);
            else
                listControl.Service.FillListByFunction(successMessageParts,
                    getFillingItems: () => DivideAndExcludePartsFunction(out hasPartiallyFailed),
                    runConsequences: () => DivideExcludePartsConsequence(hasPartiallyFailed),
                    turnToLevel: ListLevel.One);
        }

        public void OffsetPartsFace()
        {
            // Filtering offsets the checked items and reports a count of operations; picking lets
            // the operation pick the parts and fills the list with them at level One.
            if (component.Data.SelectionMode == RetrievalMode.Filtering)
            {
                List<string> successMessageParts = new()
                {
                    StatusStrings.OffsettingFaces,
                    MessageStrings.MessagePart_OffsetParts,
                    MessageStrings.NoPossiblePartOffset
                };

                listControl.Service?.PerformActionWithCountedOperations(successMessageParts, ()
                    => partsOperation.OffsetPartsFaces(listControl.Data.CheckedListedItems, component.Data, listControl.Service));

            }
            else
            {
                List<string> successMessageParts = new()
                {
                    StatusStrings.OffsettingFaces,
                    StatusStrings.Parts,
                    MessageStrings.NoPossiblePartOffset
                };

                listControl.Service?.FillListByFunction(successMessageParts, ()
                    => partsOperation.OffsetPartsFacesByPicking(component.Data, listControl.Service), turnToLevel: ListLevel.One);
            }
        }

        public void MergeParts()
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.MergingParts,
                MessageStrings.SuccessMergeParts,
                MessageStrings.NoPossiblePartMerge
            };

            // MergePartsFunction returns a bool, which goes to the service as the success check.
            listControl.Service?.PerformFunctionWithSuccessCheck(successMessageParts, MergePartsFunction);
        }





        #region Method Functions
        private ICollection<T> DivideAndExcludePartsFunction(out bool hasPartiallyFailed)
        {
            // Three cases: Filtering with EditByMaterial divides the checked items by offset;
            // Filtering with any other edition uses all ListedItems, not only the checked ones, by
            // dividing elements; picking needs no list items.
            if (component.Data.SelectionMode == RetrievalMode.Filtering)
            {
                if (component.Data.Edition == Edition.EditByMaterial)
                    return partsOperation.DivideAndExcludePartsByOffset(listControl.Data.CheckedListedItems, component.Data, out hasPartiallyFailed, listService: listControl.Service);
                else
                    return partsOperation.DivideAndExcludePartsByDividingElements(listControl.Data.ListedItems, component.Data, out hasPartiallyFailed, listService: listControl.Service);
            }
            else
                return partsOperation.DivideAndExcludePartsByPicking(component.Data, out hasPartiallyFailed, listControl.Service);
        }

        private bool MergePartsFunction()
        {
            if (component.Data.SelectionMode == RetrievalMode.Filtering)
                return partsOperation.MergePartsByFiltering(listControl.Data.CheckedListedItems, listControl.Service);
            else
                return partsOperation.MergePartsByPicking(listControl.Service);
        }
        #endregion




        /// <summary>
        /// Example: names are A and B and UIName is B; with selectFirstOrDefault false it stays B,
        /// and with true it becomes A. When no names exist, UIName is left unchanged and IsGlobal
        /// is set to false.
        /// </summary>
        private void SetGlobalParameters(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
                App.ParametersManager.UpdateGlobalParameters();

            if (App.ParametersManager.Storage.AllLengthGlobalParameterNames?.Count > 0)
            {
                string firstName = App.ParametersManager.Storage.AllLengthGlobalParameterNames.FirstOrDefault();

                if (selectFirstOrDefault || component.Data.OffsetParam.UIName == null)
                    component.Data.OffsetParam.UIName = firstName;
            }
            else
                component.Data.OffsetParam.IsGlobal = false;
        }

        private void SetPartMaterials(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
                App.Retriever.UpdateInstancedLocalPartMaterials();

            // The all-materials entry is always first, so whenever a selection is forced, or the
            // current one is null, it becomes the selected part material.
            var newNames = new ObservableCollection<string> { GeneralStrings.Material_AllMaterials };
            newNames.AddRange(App.Retriever.GetInstancedPartMaterialNames());

            App.ParametersManager.Storage.InstancedLocalPartMaterialNames = newNames;

            if (selectFirstOrDefault || component.Data.PartMaterialName == null)
                component.Data.PartMaterialName = App.ParametersManager.Storage.InstancedLocalPartMaterialNames.FirstOrDefault();
        }

        protected void SetMaterialNames(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
                App.Retriever.UpdateLocalMaterials();

            // This list has no all-materials entry, so FirstOrDefault gives null when the host
            // returns no local materials.
            var newNames = new ObservableCollection<string>();
            newNames.AddRange(App.Retriever.GetLocalMaterialNames());

            App.ParametersManager.Storage.LocalMaterialNames = newNames;

            if (selectFirstOrDefault || component.Data.ReplacementMaterialName == null)
                component.Data.ReplacementMaterialName = App.ParametersManager.Storage.LocalMaterialNames.FirstOrDefault();
        }

        private void InitializeParameters()
        {
            component.Data.OffsetParam = ParamsFactory.CreateMillimeterParam(
                null, 0, requirement: ValueRequirement.Number);
        }

        /// <summary>
        /// Called through runConsequences with the partial-failure flag; a failure dialog is shown
        /// first, then both material lists are rebuilt.
        /// </summary>
        private void DivideExcludePartsConsequence(bool hasPartiallyFailed)
        {
            if (hasPartiallyFailed)
                App.DialogLauncher.ShowOkDialog(MessageStrings.PartsFailedOperations, DialogType.Failure);

            // These calls use the defaults (update true and selectFirstOrDefault false), so the
            // lists are rebuilt from the host while the current selections are kept unless they
            // are null.
            SetPartMaterials();
            SetMaterialNames();
        }
    }
}
