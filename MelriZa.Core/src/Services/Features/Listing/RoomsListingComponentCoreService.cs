/*
 * Drives the rooms listing: it fills the room level combo-box, retrieves rooms into the list, and
 * removes child elements from listed rooms. The tree list's level decides the list title and
 * status subject and whether picking is allowed, with picking possible only at level one.
 * RetrieveRooms routes override, add and remove requests to the list control's service, filtering
 * by the selected level name and linked-models flag. RemoveElementsFromRooms chooses what to pick
 * from the type of the owner's operation component and edits the list at level two. SetCollections
 * stores the level names in shared storage and may reset the selection to the all-levels entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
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
    /// using the control buttons in the RoomsListingControl.
    /// </summary>
    /// <typeparam name="T">BimListItem</typeparam>
    public class RoomsListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        public RoomsListingComponentCoreService(IApp app, IRoomsListingComponent<T> component) : base(app)
        {
            this.component = component;

            // The list control is taken once here; if none is found it stays null and its calls
            // are skipped.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
        }

        /// <summary>
        /// Sets the texts in the control title and empty list message.
        /// </summary>
        public void SetInitialValues()
        {
            // The null-conditional call skips evaluating its argument too, so TreeList is read
            // only when a list control exists; level one gives the Rooms title, and any other
            // level gives Elements.
            listControl?.SetListInitialValues(
                listControl.TreeList.Level == ListLevel.One?
                    Strings.StatusStrings.Rooms : Strings.StatusStrings.Elements);

            // SetRetrievalMode also applies the menu template, so the drop-down shows Filtering
            // from the start.
            SetRetrievalMode(RetrievalMode.Filtering);

            component.Data.IncludeLinkedModels = false;
        }
        
        /// <summary>
        /// Gets the categories required for the listing.
        /// </summary>
        public List<RetrievalCategory> GetCategories() => new List<RetrievalCategory>
            {
                RetrievalCategory.InstancedRoomsLevels
            };

        /// <summary>
        /// Sets the <see cref="ICollection{T}"/> of the combo-boxes.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // The update flag is passed through, so this default of false wins over SetRoomLevels'
            // own default of true.
            SetRoomLevels(selectFirstOrDefault, update);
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
        /// Selects rooms for being listed by picking or filtering.
        /// </summary>
        /// <param name="listInteraction">Override, add or remove items from list</param>
        public void RetrieveRooms(ListInteraction listInteraction, ICollection<T> items = null)
        {
            // The subject matches the title rule: Rooms at level one, Elements otherwise,
            // including when there is no list control.
            string retrievalSubject = 
                listControl?.TreeList.Level == ListLevel.One ?
                    Strings.StatusStrings.Rooms : Strings.StatusStrings.Elements;

            var retrievalStrings = new List<string>
            {
                Strings.StatusStrings.RetrievingElements,
                retrievalSubject,
                component.Data.IncludeLinkedModels ?
                    NoRetrievedLinkedElementsMessage : NoRetrievedElementsMessage
            };

            // Given items are applied directly; any interaction other than Add or Remove refills
            // the list at level one.
            if (items != null) 
            {
                if (listInteraction == ListInteraction.Add) 
                {
                    listControl?.Service?.AddItemsToList(retrievalStrings, items);
                }
                else if (listInteraction == ListInteraction.Remove) 
                {
                    listControl?.Service?.RemoveItemsFromList(retrievalStrings, items);
                }
                else
                {
                    listControl?.Service?.FillList(retrievalStrings, items, false, null, ListLevel.One);
                }
            }
            else if (listControl?.TreeList.Level == ListLevel.One &&
                component.Data.RetrievalMode == RetrievalMode.Picking)
            {
                // An Override pick turns the result toward level zero, while Add or Remove pass
                // ListLevel.None as turnToLevel.
                var parentItemOverrideOption = 
                    listInteraction == ListInteraction.Override ? ListLevel.Zero : ListLevel.None;

                listControl?.Service?.PickItemsAndEditList(
                    retrievalStrings, 
                    () => App.Retriever.RoomItemsByPicking<T>(
                            component.Data.RoomLevelName, 
                            listInteraction,
                            component.Data.IncludeLinkedModels), 
                    listInteraction,
                    turnToLevel: parentItemOverrideOption);
            }
            else 
            {
                // This branch also runs in picking mode when the tree level is not one, so
                // retrieval falls back to filtering by level name.
                if (listInteraction == ListInteraction.Add)
                {
                    listControl?.Service?.AddItemsToListByFunction(
                        retrievalStrings, 
                        () => App.Retriever.RoomItemsByFiltering<T>(
                                component.Data.RoomLevelName,
                                component.Data.IncludeLinkedModels),
                        true, null, targetedLevel: ListLevel.One);
                }
                else if (listInteraction == ListInteraction.Remove)
                {
                    // Removal retrieves nothing: each listed item's room level name is computed by
                    // the retriever and compared with the selected one, and the first argument is
                    // true only when the all-levels entry is selected.
                    listControl?.Service?.RemoveItemsFromListByValueOfFunction(
                        component.Data.RoomLevelName == Strings.GeneralStrings.Level_AllLevels, 
                        App.Retriever.GetRoomLevelName<T>,                        
                        component.Data.RoomLevelName);
                }
                else 
                {
                    // Override refills the list at level one with the rooms on the selected level.
                    listControl?.Service?.FillListByFunction(
                        retrievalStrings,
                        () => App.Retriever.RoomItemsByFiltering<T>(
                            component.Data.RoomLevelName,
                            component.Data.IncludeLinkedModels),
                        false, null, ListLevel.One);
                }
            }
        }
        
        /// <summary>
        /// Selects elements to remove them if they belong to specific rooms.
        /// </summary>
        public void RemoveElementsFromRooms()
        {
            // The subject text is null here, and the empty-result message follows the
            // linked-models flag.
            var retrievalStrings = new List<string>
            {
                Strings.StatusStrings.RetrievingElements,
                null,
                component.Data.IncludeLinkedModels ?
                    NoRetrievedLinkedElementsMessage : NoRetrievedElementsMessage
            };
                        
            // A wall finishes operation picks basic walls, beams and columns of all types for
            // removal at level two.
            if ((component.ListOwner as IMainListOwnerUserControl<T>)?.OperationComponent is IWallFinishesCreationComponent<T>) 
            {
                listControl?.Service?.PickItemsAndEditList(
                    retrievalStrings,
                    () => App.Retriever.BasicWallBeamColumnItemsByPicking<T>(
                        Strings.GeneralStrings.Type_AllTypes,
                        ListInteraction.Remove,
                        component.Data.IncludeLinkedModels), 
                    ListInteraction.Remove,
                    true, null, ListLevel.None, ListLevel.Two, false, false);
            }
            else if ((component.ListOwner as IMainListOwnerUserControl<T>)?.OperationComponent is IWallsCreationComponent<T>)
            {
                // A walls operation picks room separation lines instead; with any other operation
                // component, nothing happens.
                listControl?.Service?.PickItemsAndEditList(
                    retrievalStrings,
                    () => App.Retriever.RoomSeparationLineItemsRetrievalByPicking<T>(
                        ListInteraction.Remove,
                        component.Data.IncludeLinkedModels),
                    ListInteraction.Remove,
                    true, null, ListLevel.None, ListLevel.Two, false, false);
            }
        }

        #region Private Methods

        /// <summary>
        /// Retrieves the levels of the rooms in the model and stores them 
        /// to be shown in a combo-box.
        /// </summary>
        private void SetRoomLevels(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                // Room levels are refreshed for the current linked-models setting before their
                // names are read; with update false the existing names are reused.
                App.Retriever.UpdateRoomLevels(component.Data.IncludeLinkedModels);
            }

            // ApplyChanges the ComboBox Collection.
            var roomLevelNames = new ObservableCollection<string>
            { 
                Strings.GeneralStrings.Level_AllLevels
            };
            
            // The level names follow the all-levels entry; for example, with rooms on levels L1
            // and L2 the collection is all levels, L1, L2.
            roomLevelNames.AddRange(App.Retriever.GetRoomLevelNames());

            App.ParametersManager.Storage.RoomLevelNames = roomLevelNames;

            // A reset always selects the all-levels entry, because it is first.
            if (selectFirstOrDefault || component.Data.RoomLevelName == null)
            { 
                component.Data.RoomLevelName = 
                    App.ParametersManager.Storage.RoomLevelNames.FirstOrDefault();
            }
        }

        #endregion
        
        #region Constructor fields

        private readonly IRoomsListingComponent<T> component;
        private readonly IListControl<T> listControl;

        #endregion
    }
}
