/*
 * Backs a feature that sets wall types to match their function on the exterior or interior side,
 * working from checked walls or checked rooms. No retrieval categories or collections are used,
 * and linked models are turned off for listing. Initial values create the computation height
 * parameter, target the exterior side and allow flipping reversed external walls.
 * AdjustWallsTypeToFunction runs the adjustment through the list service, which counts the
 * operations.
 */
namespace MelriZa.Services.Features.EditionOperation
{
    using System.Collections.Generic;
    using MelriZa.Abstractions.Interfaces.Application;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
    using MelriZa.Abstractions.Interfaces.Services;
    using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
    using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
    using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
    using MelriZa.Factory;
    using MelriZa.Services.Features.Base;
    using MelriZa.Enums;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Model.Dtos.Features.EditionOperation;
    using MelriZa.Resources.Strings;

    public class WallTypeAdjustmentComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
        where T : MelriZa.Model.Tree.Items.Generic.BimListItem<T>, IListItem<T>, new()
    {
        private readonly IWallTypeAdjustmentComponent<T> component;
        private readonly IListControl<T> listControl;

        /// <summary>
        /// Created by the application's operation initializer for item type T.
        /// </summary>
        public readonly IWallsOperation<T> wallsOperation;

        public WallTypeAdjustmentComponentCoreService(IApp app, IWallTypeAdjustmentComponent<T> component) : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;
            this.wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        public void SetInitialValues()
        {
            // Creates the computation height parameter before the other defaults are set, so the
            // parameter exists whenever the data is read.
            this.InitializeParameters();

            this.component.Data.TargetSide = TargetSide.Exterior;
            this.component.Data.IsFlipReversedExternalWallsAllowed = true;
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>();
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
        }

        public void SetPropertiesValueOfListingData()
        {
            var data = this.component.ListOwner.ListingComponent?.GetData();

            if (data != null)
            {
                data.MakeLinkedModelsOptionAvailable = false;
            }
        }

        public void AdjustWallsTypeToFunction()
        {
            List<string> messagesProcess = new List<string>() { StatusStrings.AdjustingTypes, MessageStrings.MessagePart_WallTypesAdjusted, MessageStrings.NoPossibleWallTypeToAdjust };

            // Passes the private method itself as the action, which chooses the walls or rooms
            // path when it runs.
            this.listControl?.Service?.PerformActionWithCountedOperations(messagesProcess, this.AdjustWallsTypeToFunctionFunction);
        }

        /// <summary>
        /// Reads SourceElements when the action runs, not when it is queued. Walls use only
        /// TargetSide. Any other source goes through the rooms path with the whole data, including
        /// ComputationHeightParam.
        /// </summary>
        private void AdjustWallsTypeToFunctionFunction()
        {
            if (this.component.Data.SourceElements == SourceElements.Walls)
            {
                this.wallsOperation.SetWallFunctionsByDemand(this.listControl.Data.CheckedListedItems, this.component.Data.TargetSide, this.listControl.Service);
            }
            else
            {
                this.wallsOperation.SetWallFunctionsForRooms(this.listControl.Data.CheckedListedItems, this.component.Data, this.listControl.Service);
            }
        }

        private void InitializeParameters()
        {
            IWallTypeAdjustmentData data = this.component.Data;
            // A millimetre parameter starting at 0 that accepts only zero or positive values.
            data.ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.ZeroPositive);
        }
    }
}
