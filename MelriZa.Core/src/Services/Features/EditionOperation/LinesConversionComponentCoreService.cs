/*
 * Converts checked lines between model lines and room separators through a host walls operation.
 * The conversion target, component.Data.LineType, is kept opposite to the listing's
 * LinesSourceName. SetLineType derives it whenever initial values or collections are set. After a
 * conversion that returns items, ConvertLinesFunction swaps both the source name and the target,
 * so the next run converts back. The conversion runs through FillListByFunction, which receives
 * the converted items, and the linked-models option is switched on.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

namespace MelriZa.Services.Features.EditionOperation
{
    public class LinesConversionComponentCoreService<T> : BaseViewCoreService, IOperationComponentCoreService
    where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly ILinesConversionComponent<T> component;
        private readonly IListControl<T> listControl;


        public readonly IWallsOperation<T> wallsOperation;


        /// <summary>
        /// This is the listing data whose LinesSourceName both SetLineType and ConvertLinesFunction
        /// read and write.
        /// </summary>
        private readonly LinesListingData linesListingData;


        public LinesConversionComponentCoreService(IApp app, ILinesConversionComponent<T> component)
            : base(app)
        {
            this.component = component;
            this.listControl = component.OwnerListControl;


            wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
            // The listing data is fetched once and cast with as, so later changes to
            // LinesSourceName go to this same object.
            linesListingData = component.ListOwner.ListingComponent.GetData() as LinesListingData;
        }

        public void SetInitialValues()
        {
            SetLineType();
        }

        public List<RetrievalCategory> GetCategories()
        {
            return new List<RetrievalCategory>();
        }

        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // Refreshing collections only recomputes the target type from the current source name.
            SetLineType();
        }

        public void SetPropertiesValueOfListingData()
        {
            var listingData = component.ListOwner.ListingComponent?.GetData();
            if (listingData != null)
                listingData.MakeLinkedModelsOptionAvailable = true;
        }

        public void ConvertLines()
        {
            List<string> successMessageParts = new()
            {
                StatusStrings.ConvertingLines,
                MessageStrings.MessagePart_LinesConverted,
                MessageStrings.NoPossibleLineToConvert
            };

            // ConvertLinesFunction itself is the filling function; if either listControl or its
            // Service is null, nothing runs, and turnToLevel is ListLevel.None.
            listControl?.Service?.FillListByFunction(successMessageParts, ConvertLinesFunction, turnToLevel: ListLevel.None);
        }





        #region Method Functions
        private ObservableCollection<T> ConvertLinesFunction()
        {
            // The checked items, the lines listing data and the component data with the target
            // LineType all go to the walls operation.
            var convertedLines = wallsOperation.ConvertLines(listControl.Data.CheckedListedItems, linesListingData, component.Data, listControl.Service);

            // When nothing was converted, the source name and the target stay as they were.
            if (convertedLines.Count > 0)
            {
                // Example: the listing shows room separators, so the target is ModelLine; after
                // three lines convert, the source becomes model lines and the target
                // RoomSeparator, matching what SetLineType would derive.
                if (component.Data.LineType == LineType.ModelLine)
                {
                    linesListingData.LinesSourceName = GeneralStrings.LinesMode_ModelLines;
                    component.Data.LineType = LineType.RoomSeparator;
                }
                else if (component.Data.LineType == LineType.RoomSeparator)
                {
                    linesListingData.LinesSourceName = GeneralStrings.LinesMode_RoomSeparators;
                    component.Data.LineType = LineType.ModelLine;
                }
            }

            return convertedLines;
        }
        #endregion

        private void SetLineType()
        {
            // Only the exact model-lines source text selects RoomSeparator; any other source name,
            // including null, selects ModelLine.
            if (linesListingData.LinesSourceName == GeneralStrings.LinesMode_ModelLines)
                component.Data.LineType = LineType.RoomSeparator;
            else
                component.Data.LineType = LineType.ModelLine;
        }
    }
}
