/*
 * Drives a room creation panel that needs no parameter or type lists: it only sets a default room
 * prefix, turns on the linked-models option of the owner's listing data, and runs room creation on
 * the checked list items through an IWallsOperation<T> obtained from the app.
 */
#region NAMESPACES

using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

#endregion

namespace MelriZa.Services.Features.CreationOperation
{
    public class RoomsCreationComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService where T : BimListItem<T>, IListItem<T>, new()
    {

        readonly IRoomsCreationComponent<T> component;
        readonly IListControl<T> listControl;
        public readonly IWallsOperation<T> wallsOperation;

        public RoomsCreationComponentCoreService(IApp app, IRoomsCreationComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;
            wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            // The default prefix comes from GeneralStrings.Value_Room and is the only value this
            // panel initialises.
            component.Data.RoomPrefix = GeneralStrings.Value_Room;
        }

        public List<RetrievalCategory> GetCategories()
        {
            // An empty list, meaning this panel asks for no retrieval categories.
            return new List<RetrievalCategory>();
        }

        /// <summary>
        /// Left empty, because this panel has no global parameters or type names to fill.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {

        }

        public void SetPropertiesValueOfListingData()
        {
            // This hard cast throws if ListOwner is of another type. Here the linked-models option
            // is turned on.
            var listingData = ((IMainListOwnerUserControl<T>)component.ListOwner).ListingComponent?.GetData();

            if (listingData != null)
            {
                listingData.MakeLinkedModelsOptionAvailable = true;
            }
        }

        public void CreateRooms()
        {
            var messages = new List<string>
            {
                StatusStrings.CreatingRooms,
                MessageStrings.MessagePart_RoomsCreated,
                MessageStrings.NoPossibleRoomToCreate
            };

            // Nothing runs if the list control or its Service is null. Only the checked items are
            // passed on.
            listControl?.Service?.PerformActionWithCountedOperations(messages, () =>
            {
                wallsOperation.CreateRooms(listControl.Data.CheckedListedItems, component.Data, listControl.Service);
            });
        }
        
    }
}
