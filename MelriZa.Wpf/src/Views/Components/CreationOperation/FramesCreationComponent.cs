/*
 * Backs the frame-creation panel. The constructor takes the source elements from the owning list
 * view into FramesCreationData, then builds the core service around this component and gives it
 * its initial values. Only after that does it load the XAML and make the component its own
 * DataContext, so bindings find Data and Service already set. From then on, each button, menu
 * item, combo box and the Ctrl+Shift+E shortcut forwards to Service, and the global-parameter
 * popups take their DataContext from the button that opened them.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;
namespace MelriZa.Views.Components.CreationOperation
{
    /// <summary>
    /// Interação lógica para FramesCreationComponent.xam
    /// </summary>
    public partial class FramesCreationComponent : OperationControlBase, IFramesCreationComponent<ElementItem>
    {
        /// <summary>
        /// Holds the source elements copied from the owner at construction, and is handed out by
        /// GetData as the operation's data.
        /// </summary>
        public FramesCreationData Data { get; }
        /// <summary>
        /// Created with this component as its view, and reached through a null-conditional call in
        /// every handler.
        /// </summary>
        public FramesCreationComponentCoreService<ElementItem> Service { get; }
        /// <summary>
        /// Null when the owner is null, has no list controls, or its first control is not an
        /// IListControl of ElementItem.
        /// </summary>
        public MelriZa.Abstractions.Interfaces.UI.Controls.Generic.IListControl<ElementItem> OwnerListControl { get; }

        /// <summary>
        /// Unlike the lookup above, reading SourceElements needs a non-null owner that implements
        /// IMainListOwnerUserControl of ElementItem; otherwise the cast throws InvalidCastException
        /// or GetData throws NullReferenceException.
        /// </summary>
        public FramesCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Inicializa o objeto de controle de lista pai da tela e captura os dados necessários
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as MelriZa.Abstractions.Interfaces.UI.Controls.Generic.IListControl<ElementItem>;

            //Inicializa os dados para compilação da informação que será adquirida da tela e passada para o serviço de controle do componente
            Data = new FramesCreationData
            {
                SourceElements = ((MelriZa.Abstractions.Interfaces.UI.Controls.Generic.IMainListOwnerUserControl<ElementItem>)ListOwner)
                    .GetData().SourceElements,
            };

            //Inicializa os serviços do componente
            Service = new FramesCreationComponentCoreService<ElementItem>(app, this);
            // Runs before InitializeComponent and before DataContext is set, so any values it
            // prepares are in place when bindings first evaluate.
            Service.SetInitialValues();

            //Define recursos e inicializa os componentes da tela
            SetResources(app);
            this.InitializeComponent();

            //Defina o [DataContext] do componente
            this.DataContext = this;
        }

        #region MÉTODOS: INTERFACE
        /// <summary>
        /// Exposes the concrete Data and Service through the base-class contracts.
        /// </summary>
        public override IOperationData GetData() => this.Data;
        public override IOperationComponentCoreService GetService() => this.Service;
        #endregion

        #region MÉTODOS
        public void OnListUpdate()
        {
            this.Service?.OnListUpdate();
        }

        /// <summary>
        /// Reads only the given popup's placement target but always writes to
        /// IntGlobalParameterOptionsPopup, so that popup binds to the parameter of the VectorButton
        /// that opened it; other targets leave the DataContext unchanged.
        /// </summary>
        private void SetDataContextOfIntGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
                IntGlobalParameterOptionsPopup.DataContext = button.DataContext;
        }

        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
                LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
        }

        /// <summary>
        /// Picks the service overload from the element's DataContext type: a ParameterData of
        /// double or one of int; any other context is ignored.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            //Obtém informações do contexto do elemento dono do evento de alteração
            {
                if (element.DataContext is ParameterData<double> lengthData)
                {
                    this.Service?.UpdateNumericParameterValue(lengthData);
                }
                else if (element.DataContext is ParameterData<int> intData)
                {
                    this.Service?.UpdateNumericParameterValue(intData);
                }
            }
        }
        #endregion

        #region EVENTOS
        /// <summary>
        /// The modifier mask only requires Ctrl and Shift, so Ctrl+Shift+Alt+E also matches. The
        /// filtering button is checked by its own Visibility, while the picking button uses
        /// IsVisible, which is also false when an ancestor is hidden.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                if ((FilteringCreateFramesButton.IsEnabled && FilteringCreateFramesButton.Visibility == Visibility.Visible) ||
                    PickingCreateFramesButton.IsEnabled && PickingCreateFramesButton.IsVisible)
                {
                    // Marked handled only when a create button is available, so otherwise the key
                    // keeps routing.
                    e.Handled = true;
                    // Goes through MakeRequest, the same path the create button uses, instead of
                    // calling CreateFrames directly.
                    this.Service?.MakeRequest(() => this.Service.CreateFrames());
                }
        }

        private void ShowIntGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            // Retargets first, then toggles, so a click from a different button while open closes
            // the popup but still moves it and rebinds its context.
            IntGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            IntGlobalParameterOptionsPopup.IsOpen = !IntGlobalParameterOptionsPopup.IsOpen;
            SetDataContextOfIntGlobalParameterPopup(IntGlobalParameterOptionsPopup);
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// The checked control's DataContext is the parameter it edits, so locking and selection
        /// changes share one update path.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement toggleButton)
                UpdateParameterValue(toggleButton);
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement toggleButton)
                UpdateParameterValue(toggleButton);
        }

        private void FrameModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every frame-mode change rebuilds the service collections, with both arguments false.
            this.Service?.SetCollections(false, false);
        }

        /// <summary>
        /// Each placement menu item maps to exactly one FramePlacementMode value.
        /// </summary>
        private void PlacementModeFromCenterToEndMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetFramePlacementMode(FramePlacementMode.FromCenterToEnd);
        }

        private void PlacementModeFromCenterToStartMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetFramePlacementMode(FramePlacementMode.FromCenterToStart);
        }

        private void PlacementModeFromStartToEndMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetFramePlacementMode(FramePlacementMode.FromStartToEnd);
        }

        private void PlacementModeFromEndToStartMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetFramePlacementMode(FramePlacementMode.FromEndToStart);
        }

        private void PlacementModeEquidistantMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetFramePlacementMode(FramePlacementMode.Equidistant);
        }

        /// <summary>
        /// The two retrieval-mode items set Filtering or Picking on the service.
        /// </summary>
        private void CreationByRetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetCreationByRetrievalMode(CreationByRetrievalMode.Filtering);
        }

        private void CreationByRetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetCreationByRetrievalMode(CreationByRetrievalMode.Picking);
        }

        private void CreateFramesButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.MakeRequest(() => this.Service.CreateFrames());
        }
        #endregion
    }
}
