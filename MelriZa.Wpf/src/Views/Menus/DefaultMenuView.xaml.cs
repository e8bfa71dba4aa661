/*
 * Builds the default menu control for a main container view. Resources are applied before the XAML
 * loads, and the container becomes the binding context.
 */
using System.Windows;
using MelriZa.Abstractions;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Enums;
using MelriZa.Extensions;

namespace MelriZa.Views.Menus;

/// <summary>
/// Interação lógica para DefaultMenuView.
/// </summary>
public partial class DefaultMenuView : MenuUserControlBase
{
    public DefaultMenuView(IMainContainerView mainContainerView) : base(mainContainerView)
    {
        // Resources are set before InitializeComponent, so they are already in place when the XAML
        // is parsed.
        this.SetResources(mainContainerView.App);
        InitializeComponent();
        DataContext = mainContainerView;
    }
}
