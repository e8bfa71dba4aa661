/*
 * Builds the extended menu shown in the main container. Its resources are set before the XAML
 * content is created. Its bindings then resolve against the container view itself, which also goes
 * to the base class.
 */
using System.Windows;
using System.Windows.Controls;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Constants;
using MelriZa.CustomControls.Buttons;
using MelriZa.CustomControls.Menus;
using MelriZa.Extensions;
using MelriZa.Properties;
using MelriZa.Views.UserControls;

namespace MelriZa.Views.Menus
{
    public partial class DefaultExtendedMenuView : MenuUserControlBase
    {
        public DefaultExtendedMenuView(IMainContainerView mainContainerView) : base(mainContainerView)
        {
            // Resources come before InitializeComponent, so whatever SetResources installs is in
            // place when the XAML content is built.
            SetResources(mainContainerView.App);
            InitializeComponent();
            DataContext = mainContainerView;
        }
    }
}
