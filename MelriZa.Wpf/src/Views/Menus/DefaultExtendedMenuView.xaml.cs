/*
 * Builds the extended menu control for the main container view. It applies the app's resources,
 * loads its XAML, and binds the menu to that container.
 */
using System.Windows;
using MelriZa.Abstractions;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Enums;
using MelriZa.Extensions;

namespace MelriZa.Views.Menus;

/// <summary>
/// Interação lógica para DefaultExtendedMenuView.
/// </summary>
public partial class DefaultExtendedMenuView : MenuUserControlBase
{
    public DefaultExtendedMenuView(IMainContainerView mainContainerView) : base(mainContainerView)
    {
        this.SetResources(mainContainerView.App);
        InitializeComponent();
        // XAML bindings in this menu resolve against the container view, not against a separate
        // view model.
        DataContext = mainContainerView;
    }
}
