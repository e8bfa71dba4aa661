using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation
{
    /// <summary>
    /// Floors Mergence Component.
    /// </summary>
    public partial class FloorsMergenceComponent : OperationControlBase, 
        IFloorsMergenceComponent<ElementItem>
    {
        #region Constructors
        // Constructor(s).

        public FloorsMergenceComponent(
            IApp app,
            IListOwnerView listOwner
            ) : base(
                app,
                listOwner
                )
        {
            // First list control of the owner, or null when the owner has none or its first
            // control does not list ElementItem.
            OwnerListControl = this.ListOwner?.GetListControls()?.FirstOrDefault()
                as IListControl<ElementItem>;

            Data = new FloorsMergenceData();
            // ListOwner must implement IMainListOwnerUserControl<ElementItem>; the direct cast
            // throws for a null owner or one of another type. Unlike the walls listing, no edition
            // is read here.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)this.ListOwner).GetData().SourceElements;
            // The service is handed this component and is built after Data is filled, so
            // SetInitialValues already finds SourceElements set.
            Service = new FloorsMergenceComponentCoreService<ElementItem>(
                app,
                this
            );

            Service.SetInitialValues();

            // Runs before InitializeComponent, the call that loads the XAML markup and creates
            // MergeFloorsByFramesButton.
            SetResources(app);
            InitializeComponent();
            // XAML bindings resolve against this component's own members. The keyboard shortcut
            // only fires while MergeFloorsByFramesButton is both enabled and visible, so it
            // follows whatever state those bindings give the button.
            this.DataContext = this;

        }

        #endregion

        #region Interfaces
        // Interfaces.

        /// <summary>
        /// Gets the data associated with this instance.
        /// </summary>
        /// <returns></returns>
        public override IOperationData GetData()
        {
            return Data;
        }

        /// <summary>
        /// Gets the service associated with this instance.
        /// </summary>
        /// <returns></returns>
        public override IOperationComponentCoreService GetService()
        {
            return Service;
        }

        /// <summary>
        /// Método de atualização da interfaces.
        /// </summary>
        public void OnListUpdate()
        {
        }

        #endregion

        #region Event Handlers
        // Event Handlers.

        /// <summary>
        /// Método manipulador de eventos do comando.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        public override void Control_PreviewKeyDown(
            object sender,
            KeyEventArgs e
            )
        {
            // Mesclagem de componentes.
            // E
            if (e.Key == Key.E 
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                    == (ModifierKeys.Control | ModifierKeys.Shift)
                && MergeFloorsByFramesButton.IsEnabled
                && MergeFloorsByFramesButton.IsVisible
                )
            {
                // Tratativa da tecla.
                e.Handled = true;

                // Execução da tarefa.
                Service?.MakeRequest(Service.MergeFloorsByFrame);
            }
        }

        /// <summary>
        /// Evento de clique para "mesclar" os pisos.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void MergeFloorsByFramesButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução da tarefa.
            // Mesclagem de componentes.
            Service?.MakeRequest(Service.MergeFloorsByFrame);
        }

        #endregion
    }
}
