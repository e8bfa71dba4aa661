/*
 * Code-behind for a WPF panel that changes how walls join: the constructor reads the owner's first
 * list control and source elements, builds a core service around this component and binds the XAML
 * to itself. The button and a Shift+Alt+0 shortcut both hand the join type change to that service.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Services;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation
{
	/// <summary>
	/// Interaction logic for WallsJoinTypeChangeComponent.xaml
	/// </summary>
	public partial class WallsJoinTypeChangeComponent : OperationControlBase, IWallsJoinTypeChangeComponent<ElementItem>
	{
		public WallsJoinTypeChangeData Data { get; }
		public WallsJoinTypeChangeComponentCoreService<ElementItem> Service { get; }
		public IListControl<ElementItem> OwnerListControl { get; }


		public WallsJoinTypeChangeComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
		{
			// Null when the owner has no list controls or the first one is not an ElementItem
			// list.
			OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
			Data = new WallsJoinTypeChangeData
			{
				SourceElements = (ListOwner as IMainListOwnerUserControl<ElementItem>).GetData().SourceElements
			};
			Service = new WallsJoinTypeChangeComponentCoreService<ElementItem>(app, this);
			Service.SetInitialValues();
			// Runs before InitializeComponent, so anything it sets is in place when the XAML
			// loads.
			SetResources(app);
			InitializeComponent();
			DataContext = this;
		}
		public override MelriZa.Abstractions.Interfaces.Model.Data.Operation.IOperationData GetData() => Data;
		public override MelriZa.Abstractions.Interfaces.Services.IOperationComponentCoreService GetService() => Service;
		/// <summary>
		/// Does nothing when the owner's list changes.
		/// </summary>
		public void OnListUpdate()
		{
		}
		public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Only Shift and Alt are masked, so Ctrl may also be held; the shortcut needs the
			// button to be enabled and visible, as a click would.
			if (e.Key == Key.D0
				&& (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Alt)) == (ModifierKeys.Shift | ModifierKeys.Alt)
				&& ChangeWallsJoinTypeButton.IsEnabled
				&& ChangeWallsJoinTypeButton.IsVisible)
			{
				e.Handled = true;
				Service?.MakeRequest(Service.ChangeWallsJoinType);
			}
		}
		/// <summary>
		/// Sends the same request as the keyboard shortcut.
		/// </summary>
		private void ChangeWallsJoinTypeButton_Click(object sender, RoutedEventArgs e) => Service.MakeRequest(Service.ChangeWallsJoinType);
	}
}
