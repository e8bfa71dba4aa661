/*
 * Hosts the panel that converts the selected lines of the owning list. The constructor copies the
 * owner's source elements into a LinesConversionData and builds the core service around this
 * component. It then loads resources and markup and binds the view to itself. The Convert button
 * and Ctrl+Shift+E both send ConvertLines through the service's MakeRequest.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation
{
    public partial class LinesConversionComponent 
        : OperationControlBase, ILinesConversionComponent<ElementItem>
    {
        public LinesConversionData Data { get; }
        public LinesConversionComponentCoreService<ElementItem> Service { get; }
        public IListControl<ElementItem> OwnerListControl { get; }

        public LinesConversionComponent(IApp app, IListOwnerView listOwner)
            : base(app, listOwner)
        {
            // This stays null when the owner has no list controls or the first one is not an
            // element list.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault()
                as IListControl<ElementItem>;

            Data = new LinesConversionData();

            // The cast throws if the owner is not a main list owner of ElementItem, so the owner
            // must implement that interface.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

            // The service is built only after Data holds the source elements, then sets its
            // initial values.
            Service = new LinesConversionComponentCoreService<ElementItem>(app, this);

            Service.SetInitialValues();

            // Resources come before InitializeComponent so they are available when the markup
            // loads.
            this.SetResources(app);

            InitializeComponent();

            DataContext = this;
        }

        public override Abstractions.Interfaces.Model.Data.Operation.IOperationData GetData() => Data;
        public override Abstractions.Interfaces.Services.IOperationComponentCoreService GetService() => Service;
        /// <summary>
        /// List updates need no handling here.
        /// </summary>
        public void OnListUpdate() { }

        #region Event handling methods

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Both Control and Shift must be down, and extra modifiers still match. The shortcut
            // is ignored while the button is disabled or hidden, so it obeys the same rules as
            // clicking.
            if (e.Key == Key.E
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && ConvertLinesButton.IsEnabled
                && ConvertLinesButton.IsVisible)
            {
                // Handling the key keeps it from propagating to other handlers after the
                // conversion is requested.
                e.Handled = true;
                Service?.MakeRequest(Service.ConvertLines);
            }
        }

        #endregion

        #region User interation

        private void ConvertLinesButton_Click(object sender, RoutedEventArgs e) => 
            Service.MakeRequest(Service.ConvertLines);

        #endregion
    }
}
