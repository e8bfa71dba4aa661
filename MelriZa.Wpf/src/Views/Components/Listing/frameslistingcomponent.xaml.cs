/*
 * Builds a frames listing panel over an owner view's list, in the same way as the floors panel,
 * but its core service retrieves frames. There is also a frame mode that switches between doors
 * and windows. The constructor copies the owner's source elements into a FramesListingData,
 * creates the frames service against this component, sets initial values and resources, and then
 * loads the XAML with itself as DataContext. Key presses, toolbar buttons and menu items are thin
 * wrappers that pass one fixed mode or interaction to the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing
{
    public partial class FramesListingComponent : ListingControlBase, IFramesListingComponent<ElementItem>
    {
        /// <summary>
        /// Filled in the constructor before the service exists, so the service is built around a
        /// component whose source elements are already set.
        /// </summary>
        public FramesListingData                                   Data             { get; }
        public FramesListingComponentCoreService<ElementItem>      Service          { get; }
        public IListControl<ElementItem>                           OwnerListControl { get; }

        public FramesListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Null when the owner exposes no list control or the first one is not typed for
            // ElementItem. In that case the level, add, remove and clear shortcuts never fire.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            // The owner must implement IMainListOwnerUserControl<ElementItem>. Otherwise the
            // direct cast throws InvalidCastException, and a null owner throws on GetData.
            Data = new FramesListingData()
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements
            };

            Service = new FramesListingComponentCoreService<ElementItem>(app, this);
            // Order matters: service setup and resources come before InitializeComponent, and
            // DataContext is set last, so the XAML bindings see initialized values.
            Service.SetInitialValues();
            SetResources(app);

            InitializeComponent();

            DataContext = this;
        }
        /// <summary>
        /// Exposes the frames-specific data and service through the abstract base-class signatures.
        /// </summary>
        public override IListingData                       GetData()    { return this.Data; }
        public override IListingComponentCoreService       GetService() { return this.Service; }
        public void OnListUpdate()
        {
            // Nothing to do in listing components.
        }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Mode, filter and list shortcuts act only when the owner's tree list is at level
            // one. The clear shortcut below is checked at every level.
            if ((OwnerListControl as IListControl)?.TreeList?.Level == ListLevel.One)
            {
                // Exact modifier equality accepts only Ctrl, so Ctrl+Alt+1 or Ctrl+Shift+1 is
                // ignored. Both the D1 and NumPad1 keys count.
                if ((e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control) || (e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    // Handling the tunneling preview event also suppresses the bubbling KeyDown,
                    // so no child control sees the shortcut.
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Filtering);
                }
                else if ((e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control) || (e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Picking);
                }
                else if ((e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control) || (e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    e.Handled = true;
                    // Opens the filter view feature on the right-hand side.
                    App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Right, false);
                }
                else if (e.Key == Key.Q && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                                          && (Keyboard.Modifiers & ModifierKeys.Shift)   == ModifierKeys.Shift)
                {
                    // Ctrl+Shift+Q tests each modifier with a mask, so it still matches when Alt
                    // is also held. It runs without any checked items.
                    e.Handled = true;
                    Service?.RetrieveFrames(ListInteraction.Override);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                         e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                                         && (Keyboard.Modifiers & ModifierKeys.Shift)   == ModifierKeys.Shift)
                {
                    // When nothing is checked, or any link in the null-conditional chain is null,
                    // Count > 0 evaluates to false and the key falls through unhandled.
                    e.Handled = true;
                    Service?.RetrieveFrames(ListInteraction.Add);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                         e.Key == Key.Z && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                                         && (Keyboard.Modifiers & ModifierKeys.Shift)   == ModifierKeys.Shift)
                {
                    e.Handled = true;
                    Service?.RetrieveFrames(ListInteraction.Remove);
                }
            }
            // Checked on its own after the level chain. Because a key matched above is never X, a
            // single press triggers at most one action.
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                                && (Keyboard.Modifiers & ModifierKeys.Shift)   == ModifierKeys.Shift)
            {
                e.Handled = true;
                ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList(true);
            }
        }
        private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Fires for both check and uncheck and always calls SetCollections with the same two
            // arguments.
            Service?.SetCollections(false, true);
        }
        private void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetRetrievalMode(RetrievalMode.Filtering);
        }
        private void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetRetrievalMode(RetrievalMode.Picking);
        }
        private void FrameModeDoorsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The doors and windows menu items each pass one fixed FrameMode.
            Service?.SetFrameMode(FrameMode.Doors);
        }
        private void FrameModeWindowsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFrameMode(FrameMode.Windows);
        }
        private void OverrideListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveFrames(ListInteraction.Override);
        }
        private void AddToListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveFrames(ListInteraction.Add);
        }
        private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveFrames(ListInteraction.Remove);
        }
        private void ClearListButton_Click(object sender, RoutedEventArgs e)
        {
            // The clear button skips the checked-items test that Ctrl+Shift+X applies, so it
            // empties the list even when nothing is checked.
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList(true);
        }
    }
}
