/*
 * Code-behind for a WPF pattern-alignment operation panel. The constructor builds the operation
 * data from the list owner's source elements, creates the core service with this component, and
 * sets initial values before the XAML loads and the component becomes its own binding context. The
 * operation runs through Service.MakeRequest with Service.AlignPatterns, from either the button or
 * a Ctrl+Alt+0 shortcut.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation
{
    /// <summary>
    /// Interaction logic for PatternsAlignmentComponent.xaml
    /// </summary>
    public partial class PatternsAlignmentComponent
        : OperationControlBase,
            IPatternsAlignmentComponent<ElementItem>
    {
        public PatternsAlignmentData Data { get; }
        public PatternsAlignmentComponentCoreService<ElementItem> Service { get; }
        public IListControl<ElementItem>? OwnerListControl { get; }

        public PatternsAlignmentComponent(IApp app, IListOwnerView listOwner)
            : base(app, listOwner)
        {
            // Null when there is no owner, no list controls, or the first control is not an
            // IListControl<ElementItem>.
            OwnerListControl = ListOwner
                ?.GetListControls()
                ?.FirstOrDefault() as IListControl<ElementItem>;

            Data = new PatternsAlignmentData()
            {
                // Initial values
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements,
            };
            // Data is assigned first, so it already exists when the service receives this
            // component and SetInitialValues runs.
            Service = new PatternsAlignmentComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();

            SetResources(app);
            InitializeComponent();
            // Set last, so XAML bindings resolve against this component's Data and Service.
            DataContext = this;
        }

        public override IOperationData GetData() => Data;

        public override IOperationComponentCoreService GetService() => Service;

        public void OnListUpdate() { }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (
                e.Key == Key.D0
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt))
                    == (ModifierKeys.Control | ModifierKeys.Alt)
                && AlignPatternsButton.IsEnabled
                && AlignPatternsButton.IsVisible
            )
            {
                e.Handled = true;
                // Same request path as the button click.
                Service?.MakeRequest(Service.AlignPatterns);
            }
        }

        private void AlignPatternsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.AlignPatterns);
        }
    }
}
