/*
 * Runs flip, mirror and move actions on frames through a host frames operation. The constructor
 * caches the component, its owning list control and an operation taken from the app's operation
 * initializer. SetInitialValues seeds two zero millimetre offset parameters and the FlipMirror
 * handling mode on the component's data. Each public action builds a three-entry message list with
 * a null middle entry and passes a lambda to the list service's PerformSimpleAction; the lambda
 * runs the operation on the checked listed items. This component has no retrieval categories or
 * collections, and it switches the linked-models option off.
 */
using System.Collections.Generic;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

namespace MelriZa.Services.Features.EditionOperation
{
    /// <summary>
    /// T must be a BimListItem of itself with a parameterless constructor, so the same T types the
    /// component, the list control and the frames operation.
    /// </summary>
    public class FramesEditionComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
    where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IFramesEditionComponent<T> component;
        private readonly IListControl<T> listControl;


        public readonly IFramesOperation<T> framesOperation;


        public FramesEditionComponentCoreService(IApp app, IFramesEditionComponent<T> component)
            : base(app)
        {
            this.component = component;
            // Only the control is cached here, not its items: each action reads CheckedListedItems
            // inside its lambda, so it sees the checks made after construction.
            this.listControl = component.OwnerListControl;


            // The operation is created once per service and shared by all three actions.
            framesOperation = app.OperationInitializer.InitializeHostOperation<IFramesOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            this.InitializeParameters();
            // FlipMirror is the starting handling mode; the offset parameters created just before
            // it are what MoveFrames sends through component.Data.
            component.Data.HandlingMode = FrameHandlingMode.FlipMirror;
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>();
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false) { }

        public void SetPropertiesValueOfListingData()
        {
            // If the owner has no listing component, the null-conditional call gives null and
            // nothing is changed.
            var listingData = component.ListOwner.ListingComponent?.GetData();
            if (listingData != null)
                listingData.MakeLinkedModelsOptionAvailable = false;
        }

        public void FlipFrames(bool isFlipByHand)
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.FlippingFrames,
                null,
                MessageStrings.NoPossibleFrameFlip
            };

            // If the list control has no Service, the null-conditional call skips the action
            // entirely and shows no message; the flip direction is decided later inside
            // FlipFramesFunction.
            listControl.Service?.PerformSimpleAction(successMessageParts, () => { FlipFramesFunction(isFlipByHand); });
        }

        public void MirrorFrames()
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.MirroringFrames,
                null,
                MessageStrings.NoPossibleFrameMirror
            };

            // Mirroring passes only the checked items and the list service, not component.Data, so
            // the offset parameters play no part in it.
            listControl.Service?.PerformSimpleAction(successMessageParts, ()
                => framesOperation.MirrorFrames(listControl.Data.CheckedListedItems, listControl.Service));
        }

        public void MoveFrames()
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.MovingFrames,
                null,
                MessageStrings.NoPossibleFrameMove
            };

            // Moving also passes component.Data, which carries the vertical and horizontal offset
            // parameters set in InitializeParameters.
            listControl.Service?.PerformSimpleAction(successMessageParts, ()
                => framesOperation.MoveFrames(listControl.Data.CheckedListedItems, component.Data, listControl.Service));
        }





        #region Method Functions
        private void FlipFramesFunction(bool isFlipByHand)
        {
            // true selects the by-hand flip and false the by-face flip; both act on the same
            // checked items.
            if (isFlipByHand)
                framesOperation.FlipFrameByHand(listControl.Data.CheckedListedItems, listControl.Service);
            else
                framesOperation.FlipFrameByFace(listControl.Data.CheckedListedItems, listControl.Service);
        }
        #endregion

        private void InitializeParameters()
        {
            // Both offsets start at 0 with a Number value requirement and a null first argument.
            component.Data.VerticalOffsetParam = ParamsFactory.CreateMillimeterParam(
                null, 0, requirement: ValueRequirement.Number);
            component.Data.HorizontalOffsetParam = ParamsFactory.CreateMillimeterParam(
                null, 0, requirement: ValueRequirement.Number);
        }
    }
}
