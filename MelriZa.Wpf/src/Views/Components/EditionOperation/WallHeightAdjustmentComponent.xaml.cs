/*
 * Code-behind for a WPF operation panel that adjusts wall heights from dividing elements: the
 * constructor takes the owner's first list control and source elements, builds a core service
 * around this component, then loads the XAML and binds it to itself. Buttons, Shift+Alt shortcuts
 * and two menu items all hand the work to that service, which carries out the request.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation
{
	/// <summary>
	/// Interaction logic for WallHeightAdjustmentComponent.xaml
	/// </summary>
	public partial class WallHeightAdjustmentComponent : OperationControlBase, IWallHeightAdjustmentComponent<ElementItem>
	{
		public WallHeightAdjustmentData Data { get; }
		public WallHeightAdjustmentComponentCoreService<ElementItem> Service { get; }
		public IListControl<ElementItem> OwnerListControl { get; }


		public WallHeightAdjustmentComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
		{
			// Null when the owner has no list controls or the first one is not an ElementItem
			// list.
			OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
			// The owner must implement IMainListOwnerUserControl<ElementItem>, because the cast
			// result is used without a null check.
			Data = new WallHeightAdjustmentData
			{
				SourceElements = (ListOwner as IMainListOwnerUserControl<ElementItem>).GetData().SourceElements
			};
			// Data is filled before the service is created with this component, and the initial
			// values are set before the XAML loads.
			Service = new WallHeightAdjustmentComponentCoreService<ElementItem>(app, this);
			Service.SetInitialValues();
			SetResources(app);
			InitializeComponent();
			// Bindings in the XAML resolve against this component, so they can reach Data and
			// Service.
			DataContext = this;
		}
		public override MelriZa.Abstractions.Interfaces.Model.Data.Operation.IOperationData GetData() => Data;
		public override MelriZa.Abstractions.Interfaces.Services.IOperationComponentCoreService GetService() => Service;
		/// <summary>
		/// Does nothing when the owner's list changes.
		/// </summary>
		public void OnListUpdate() { }
		public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// The mask checks only Shift and Alt, so Ctrl+Shift+Alt+B also matches; the shortcut
			// works only while its button could be clicked.
			if (e.Key == Key.B
				&& (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Alt)) == (ModifierKeys.Shift | ModifierKeys.Alt)
				&& ListInstersectingWallsButton.IsEnabled
				&& ListInstersectingWallsButton.IsVisible)
			{
				// Marking the key handled stops further handlers from acting on the same
				// keystroke.
				e.Handled = true;
				Service?.MakeRequest(Service.RetrieveWallsFromDividingElements);
			}
			if (e.Key == Key.D0
				&& (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Alt)) == (ModifierKeys.Shift | ModifierKeys.Alt)
				&& AdjustWallsHeightButton.IsEnabled
				&& AdjustWallsHeightButton.IsVisible)
			{
				e.Handled = true;
				Service?.MakeRequest(Service.AdjustWallsHeightByDividingElements);
			}
		}
		/// <summary>
		/// Both menu items switch the dividing edge mode on the service and send no request.
		/// </summary>
		private void DividingEdgeModeInferiorMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetDividingEdgeMode(DividingEdgeMode.Inferior);
		private void DividingEdgeModeSuperiorMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetDividingEdgeMode(DividingEdgeMode.Superior);

		private void ListInstersectingWallsButton_Click(object sender, RoutedEventArgs e) => Service?.MakeRequest(Service.RetrieveWallsFromDividingElements);
		private void AdjustWallsHeightButton_Click(object sender, RoutedEventArgs e) => Service?.MakeRequest(Service.AdjustWallsHeightByDividingElements);
	}
}
