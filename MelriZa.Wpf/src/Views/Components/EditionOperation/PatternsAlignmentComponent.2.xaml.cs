/*
 * Code-behind for a pattern alignment panel. The constructor builds PatternsAlignmentData from the
 * owner's source elements, then creates and initializes the core service before loading the XAML
 * and binding the view to itself. Both the align button and Ctrl+Shift+E submit AlignPatterns
 * through MakeRequest.
 */
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using PropertyChanged;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.EditionOperation;
using System.Linq;
using MelriZa.Model.Tree.Items;

namespace MelriZa.Views.Components.EditionOperation
{
    /// <summary>
    /// Lógica interna para PatternsAlignmentComponent.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]   
    public partial class PatternsAlignmentComponent : OperationControlBase, IPatternsAlignmentComponent<ElementItem>
    {
        public PatternsAlignmentComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        { 
            // Null when ListOwner is null, has no list controls, or its first control is not an
            // IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            // The direct cast requires ListOwner to implement
            // IMainListOwnerUserControl<ElementItem>. Unlike the parts editor, no Edition value is
            // taken here.
            Data = new PatternsAlignmentData()
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements,
            };

            Service = new PatternsAlignmentComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();

            SetResources(app);

            InitializeComponent();
            DataContext = this;        
        }

        public override IOperationData GetData()
        {
            return Data;
        }

        public override IOperationComponentCoreService GetService()
        {
            return Service;
        }

        public void OnListUpdate()
        {
        }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Control and Shift must both be held, while other modifiers are ignored. The key is
            // marked handled only when AlignPatternsButton is enabled and visible.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                if (AlignPatternsButton.IsEnabled && AlignPatternsButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.AlignPatterns);
                }
            }
        }

        private void AlignPatternsButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes AlignPatterns as a delegate, so MakeRequest decides when it runs.
            Service?.MakeRequest(Service.AlignPatterns);
        }
    }
}
