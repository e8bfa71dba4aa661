/*
 * Drives the lines listing by building the source combo-box from two fixed line modes plus the
 * import instance names, deriving CAD mode from the chosen source, and routing each retrieval
 * request to the list control's service. SetCollections fills the source names in shared storage
 * and may pick a default source. SetIsCADMode must then run so that IsCADMode matches that source,
 * because RetrieveLines uses it to choose between graphic-style filtering and model-line picking
 * or filtering. Most retrievals pass RetrieveLinesSourceConsequence as a callback, which unchecks
 * the listed items in CAD mode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.Base;
using Strings = MelriZa.Resources.Strings;

namespace MelriZa.Services.Features.Listing
{
    /// <summary>
    /// View module service to change the properties of the listed items after 
    /// using the control buttons in the LinesListingControl.
    /// </summary>
    /// <typeparam name="T">BimListItem</typeparam>
    public class LinesListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        public LinesListingComponentCoreService(IApp app, ILinesListingComponent<T> component) : base(app)
        {
            this.component = component;

            // If the owner or its controls are absent, or the first control is not an IListControl
            // of T, listControl stays null and every list call guarded by ?. does nothing.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
        }

        /// <summary>
        /// Sets the texts in the control title and empty list message.
        /// </summary>
        public void SetInitialValues()
        {
            listControl?.SetListInitialValues(Strings.StatusStrings.Lines);

            // SetRetrievalMode writes the mode and also applies the matching menu template, so the
            // drop-down button shows Filtering from the start.
            SetRetrievalMode(RetrievalMode.Filtering);

            component.Data.IncludeLinkedModels = false;
        }

        /// <summary>
        /// Gets the categories required for the listing.
        /// </summary>
        public List<RetrievalCategory> GetCategories() => new List<RetrievalCategory>
            {
                RetrievalCategory.ImportInstances
            };
        
        /// <summary>
        /// Sets the <see cref="ICollection{T}"/> of the combo-boxes.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // The update flag is passed through, so this default of false wins over the private
            // method's own default of true.
            SetLinesSources(selectFirstOrDefault, update);
        }
        
        /// <summary>
        /// Sets the property <see cref="MainData.IsCADMode"/>.
        /// </summary>
        public void SetIsCADMode()
        {
            // CAD mode is true for any source other than the two fixed line modes; for example, a
            // source named after an import instance gives true, while the model lines entry gives
            // false.
            component.Data.IsCADMode = 
                !(component.Data.LinesSourceName == Strings.GeneralStrings.LinesMode_ModelLines ||
                  component.Data.LinesSourceName == Strings.GeneralStrings.LinesMode_RoomSeparators);

            // Items retrieved under the previous source are cleared so that the list holds only
            // items of the current mode; an empty or missing list is left untouched.
            if (listControl?.Data?.ListedItems?.Count > 0) 
            {
                listControl?.Service?.EmptyList();
            }
        }

        /// <summary>
        /// Changes to a new mode.
        /// </summary>
        /// <param name="mode">Retrieval mode</param>
        public void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;

            component.ApplyMenuItemTemplateToDropDownButton(
                component.Data.RetrievalMode.ToString(),
                "RetrievalMode");
        }
        
        /// <summary>
        /// Selects lines for being listed by picking or filtering.
        /// </summary>
        /// <param name="listInteraction">Override, add or remove items from list</param>
        public void RetrieveLines(ListInteraction listInteraction, ICollection<T> items = null)
        {
            string retrievalSubject = component.Data.IsCADMode ? 
                Strings.StatusStrings.DWGLayers : Strings.StatusStrings.Lines;

            // The list service gets three status texts: the retrieving message, the subject, and
            // the empty-result message that matches the linked-models flag.
            var retrievalStrings = new List<string>
            {
                Strings.StatusStrings.RetrievingElements, 
                retrievalSubject,
                component.Data.IncludeLinkedModels ? 
                    NoRetrievedLinkedElementsMessage : 
                    NoRetrievedElementsMessage
            };

            // Given items bypass retrieval: Add and Remove edit the list, and any other
            // interaction replaces its content.
            if (items != null) 
            {
                if (listInteraction == ListInteraction.Add) 
                {
                    listControl?.Service?.AddItemsToList(
                        retrievalStrings, items, true, RetrieveLinesSourceConsequence);
                }
                else if (listInteraction == ListInteraction.Remove) 
                {
                    listControl?.Service?.RemoveItemsFromList(
                        retrievalStrings, items, true, RetrieveLinesSourceConsequence);
                }
                else
                {
                    listControl?.Service?.FillList(
                        retrievalStrings, items, false, RetrieveLinesSourceConsequence);
                }
            }
            else if (component.Data.IsCADMode)
            {
                // In CAD mode only Override acts, refilling the list with graphic-style items
                // filtered by the source name; Add or Remove without items leave the list
                // unchanged.
                if (listInteraction == ListInteraction.Override) 
                {
                    listControl?.Service?.FillListByFunction(
                        retrievalStrings, 
                        () => App.Retriever.GraphicStyleItemsByFiltering<T>(
                            component.Data.LinesSourceName,
                            component.Data.IncludeLinkedModels),
                        false, RetrieveLinesSourceConsequence);
                }
            }
            else 
            {   
                // Picking hands the interaction to both the retriever and the list service, so
                // this one call covers override, add and remove.
                if (component.Data.RetrievalMode == RetrievalMode.Picking)
                {
                    listControl?.Service?.PickItemsAndEditList(
                        retrievalStrings,
                        () => App.Retriever.ModelLineItemsRetrievalByPicking<T>(
                            component.Data.LinesSourceName, 
                            listInteraction,
                            component.Data.IncludeLinkedModels), 
                        listInteraction,
                        true, RetrieveLinesSourceConsequence);
                }
                else if (listInteraction == ListInteraction.Remove)
                {
                    // Removal by filtering retrieves nothing: listed items whose FamilyName equals
                    // the selected source name are removed, and no callback is passed.
                    listControl?.Service?.RemoveItemsFromListByPropertyValue(
                        false, "FamilyName", component.Data.LinesSourceName);
                }
                else
                {
                    // Both Override and Add reach this branch, so in filtering mode Add also goes
                    // through FillListByFunction rather than an add call.
                    listControl?.Service?.FillListByFunction(
                        retrievalStrings,
                        () => App.Retriever.ModelLineItemsByFiltering<T>(
                            component.Data.LinesSourceName,
                            component.Data.IncludeLinkedModels),
                        false, RetrieveLinesSourceConsequence);
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Reads geometry from the Revit project and gets 
        /// a list of DWG names and model line family names.
        /// </summary>
        private void SetLinesSources(bool selectFirstOrDefault = false, bool update = true)
        {
            // Import instances are refreshed before their names are read below; with update false
            // the retriever's existing names are reused.
            if (update)
            {
                App.Retriever.UpdateImportInstances("dwg", component.Data.IncludeLinkedModels);
            }

            // ApplyChanges the ComboBox Collection.
            var importInstancesNames = new ObservableCollection<string>
            {
                Strings.GeneralStrings.LinesMode_ModelLines, 
                Strings.GeneralStrings.LinesMode_RoomSeparators
            };
            
            // The fixed modes always lead; for example, with import instances A and B the
            // collection is model lines, room separators, A, B.
            importInstancesNames.AddRange(App.Retriever.GetImportInstanceNames());

            App.ParametersManager.Storage.LinesSourceNames = importInstancesNames;

            // A reset always lands on the model lines entry, and IsCADMode is not recomputed here.
            if (selectFirstOrDefault || component.Data.LinesSourceName == null)
            {
                component.Data.LinesSourceName = App.ParametersManager.Storage.LinesSourceNames.FirstOrDefault();
            }
        }

        /// <summary>
        /// Unchecks all the listed items when the lines come from a DWG.
        /// </summary>
        private void RetrieveLinesSourceConsequence()
        {
            // Runs after each retrieval that passes it; in CAD mode every listed item is
            // unchecked, and model-line items are left as they are.
            if (component.Data.IsCADMode)
            {
                listControl.Service?.SetListedCheckAllPropertyValue(false);
            }
        }

        #endregion
        
        #region Constructor fields

        private readonly ILinesListingComponent<T> component;
        private readonly IListControl<T> listControl;

        #endregion
    }
}
