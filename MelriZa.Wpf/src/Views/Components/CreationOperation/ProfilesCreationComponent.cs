/*
 * Backs the profile-creation panel and follows the same setup order as the frame panel: it fills
 * ProfilesCreationData from the owner, then creates and initialises the service, then loads the
 * XAML and binds to itself. There is only a length parameter popup, with double-valued parameters.
 * The panel also offers a room-boundary retrieval request and two placement choices that differ
 * only by target side.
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
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;
using PlacementMode = MelriZa.Enums.Modes.PlacementMode;
namespace MelriZa.Views.Components.CreationOperation
{
    /// <summary>
    /// Interação lógica para ProfilesCreationComponent.xam
    /// </summary>
    public partial class ProfilesCreationComponent : OperationControlBase, IProfilesCreationComponent<ElementItem>
    {
        /// <summary>
        /// Holds the owner's source elements and is returned by GetData.
        /// </summary>
        public ProfilesCreationData Data { get; }
        public ProfilesCreationComponentCoreService<ElementItem> Service { get; }
        /// <summary>
        /// Null when the owner, its list controls or a matching first control is missing.
        /// </summary>
        public MelriZa.Abstractions.Interfaces.UI.Controls.Generic.IListControl<ElementItem> OwnerListControl { get; }

        /// <summary>
        /// Requires a non-null owner implementing IMainListOwnerUserControl of ElementItem;
        /// otherwise the cast or the GetData call throws.
        /// </summary>
        public ProfilesCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Inicializa o objeto de controle de lista pai da tela e captura os dados necessários
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as MelriZa.Abstractions.Interfaces.UI.Controls.Generic.IListControl<ElementItem>;

            //Inicializa os dados para compilação da informação que será adquirida da tela e passada para o serviço de controle do componente
            Data = new ProfilesCreationData()
            {
                SourceElements = ((MelriZa.Abstractions.Interfaces.UI.Controls.Generic.IMainListOwnerUserControl<ElementItem>)ListOwner)
                    .GetData().SourceElements,
            };

            //Inicializa os serviços do componente
            Service = new ProfilesCreationComponentCoreService<ElementItem>(app, this);
            // Initial values are set before InitializeComponent and before DataContext is
            // assigned.
            Service.SetInitialValues();

            //Define recursos e inicializa os componentes da tela
            SetResources(app);
            this.InitializeComponent();

            //Defina o [DataContext] do componente
            this.DataContext = this;
        }

        #region MÉTODOS: INTERFACE
        public override IOperationData GetData() => this.Data;
        public override IOperationComponentCoreService GetService() => this.Service;
        #endregion

        #region MÉTODOS
        public void OnListUpdate()
        {
            this.Service?.OnListUpdate();
        }

        /// <summary>
        /// Copies the opening VectorButton's DataContext onto the length popup; other placement
        /// targets leave it unchanged.
        /// </summary>
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
                LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
        }

        /// <summary>
        /// Only ParameterData of double is forwarded; an int-typed or other context does nothing
        /// here.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            //Obtém informações do contexto do elemento dono do evento de alteração
            if (element.DataContext is ParameterData<double> lengthData)
            {
                this.Service?.UpdateNumericParameterValue(lengthData);
            }
        }
        #endregion

        #region EVENTOS
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl and Shift must both be held (extra modifiers still match), and the create
            // button must be enabled and visible, including its ancestors.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                if (CreateProfilesButton.IsEnabled && CreateProfilesButton.IsVisible)
                {
                    e.Handled = true;
                    // Uses the same MakeRequest path as the create button click.
                    this.Service?.MakeRequest(() => this.Service.CreateProfiles());
                }
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            // Retargets before toggling, so the popup rebinds even when a click closes it.
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Checked and SelectionChanged both update the parameter bound to the sender.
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

        private void ListRoomBoundariesButton_Click(object sender, RoutedEventArgs e)
        {
            // Room-boundary retrieval is queued through MakeRequest like creation.
            this.Service?.MakeRequest(() => this.Service.RetrieveRoomBoundaries());
        }

        /// <summary>
        /// PlacementMode is aliased to the MelriZa enum because System.Windows.Controls.Primitives
        /// also defines one. Both menu items use Addition and differ only by interior or exterior
        /// TargetSide.
        /// </summary>
        private void PlacementModeAdditionInternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Interior);
        }

        private void PlacementModeAdditionExternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Exterior);
        }

        /// <summary>
        /// Same request as the Ctrl+Shift+E shortcut.
        /// </summary>
        private void CreateProfilesButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.MakeRequest(() => this.Service.CreateProfiles());
        }
        #endregion
    }
}
