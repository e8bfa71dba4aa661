/*
 * Builds the panel that deletes wall types, forwarding the delete button and the Ctrl+Shift+E
 * shortcut to a WallTypesExclusionComponentCoreService created and initialised in the constructor.
 * The component holds no operation data of its own.
 */
using System.Linq;
using System.Windows.Controls;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.Application;

namespace MelriZa.Views.Components.EditionOperation
{
    public partial class WallTypesExclusionComponent : OperationControlBase,
        IWallTypesExclusionComponent<ElementItem>
    {
        public WallTypesExclusionComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // A missing owner, an empty list or a control of another item type leaves
            // OwnerListControl null.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            Service = new WallTypesExclusionComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();


            SetResources(app);
            InitializeComponent();
            DataContext = this;
        }

        #region Métodos Públicos
        public override IOperationData GetData()
        {
            // No operation data object exists for this component, so callers always receive null.
            return null;
        }
        public override IOperationComponentCoreService GetService()
        {
            return Service;
        }

        /// <summary>
        /// List updates cause no change here.
        /// </summary>
        public void OnListUpdate()
        {
        }
        #endregion

        #region Eventos
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Control and Shift are checked, so Ctrl+Shift+Alt+E also matches. It fires only
            // while the delete button is enabled and visible.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift) && DeleteWallTypesButton.IsEnabled && DeleteWallTypesButton.IsVisible)
            {
                e.Handled = true;
                Service?.MakeRequest(Service.DeleteWallTypes);
            }
        }
        #endregion

        #region Métodos de Evento
        private void DeleteWallTypesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.DeleteWallTypes);
        }
        #endregion
    }
}
