/*
 * Hosts the boundary retrieval panel for a list owner and drives the owner's first list control.
 * The constructor takes the owner's source elements into a BoundariesListingData, builds a core
 * service around this control, and only then binds the XAML to itself. Keyboard shortcuts and
 * clicks lead to the same service calls: setting the retrieval mode, retrieving boundaries as an
 * Override, Add or Remove, or emptying the owner's list. Shortcuts depend on the list level and on
 * checked items, while clicks do not.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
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
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing
{
   /// <summary>
   /// Interaction logic for BoundariesListingComponent.xaml
   /// </summary>
   public partial class BoundariesListingComponent : ListingControlBase, IBoundariesListingComponent<ElementItem>
   {
      public BoundariesListingData Data { get; }

      public BoundariesListingComponentCoreService<ElementItem> Service { get; }

      public IListControl<ElementItem> OwnerListControl { get; }

      /// <summary>
      /// Constructor
      /// </summary>
      public BoundariesListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
      {
         // Null when the owner has no list controls or its first one is not typed for ElementItem;
         // every shortcut condition then evaluates false, so only clicks act.
         OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

         Data = new BoundariesListingData();
         // This is a hard cast, so construction throws unless the owner implements
         // IMainListOwnerUserControl<ElementItem> and returns data.
         Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData()!.SourceElements;

         Service = new BoundariesListingComponentCoreService<ElementItem>(app, this);
         // Runs before InitializeComponent and before the DataContext assignment, so any state it
         // sets is in place when bindings first resolve.
         Service.SetInitialValues();

         SetResources(app);
         InitializeComponent();
         // Bindings reach Data and Service through this control; both are get-only, so they stay
         // as set above.
         DataContext = this;
      }

      public override IListingData GetData()
      {
         return Data;
      }

      public override IListingComponentCoreService GetService()
      {
         return Service;
      }

      public void OnListUpdate()
      {

      }

      #region Overriden Members

      /// <summary>
      /// Control_PreviewKeyDown
      /// </summary>
      public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         // Mode, filter and retrieval shortcuts apply only at ListLevel.One, and the else-if chain
         // lets at most one of them fire per key press.
         if (OwnerListControl is { TreeList.Level: ListLevel.One })
         {
            // Ctrl + NumPad1 or Ctrl + 1 (set retrieval mode to filtering)
            if (e.Key == Key.NumPad1 && Keyboard.Modifiers is ModifierKeys.Control ||
                e.Key == Key.D1 && Keyboard.Modifiers is ModifierKeys.Control)
            {
               // 'is ModifierKeys.Control' tests equality, so these three shortcuts need Control
               // alone, whereas the Ctrl+Shift ones use HasFlag and also fire with Alt held.
               // Setting Handled keeps later handlers of this key event from acting on it.
               e.Handled = true;
               Service?.SetRetrievalMode(RetrievalMode.Filtering);
            }

            // Ctrl + NumPad2 or Ctrl + 2 (set retrieval mode to picking)
            else if (e.Key == Key.NumPad2 && Keyboard.Modifiers is ModifierKeys.Control ||
                     e.Key == Key.D2 && Keyboard.Modifiers is ModifierKeys.Control)
            {
               e.Handled = true;
               Service?.SetRetrievalMode(RetrievalMode.Picking);
            }

            // Ctrl + NumPad3 or Ctrl + 3 (open TL Filter)
            else if (e.Key == Key.NumPad3 && Keyboard.Modifiers is ModifierKeys.Control ||
                     e.Key == Key.D3 && Keyboard.Modifiers is ModifierKeys.Control)
            {
               e.Handled = true;
               // Opens the filter feature on the left, and does nothing if the state manager or
               // its features storage is null.
               App.StateManager?.FeaturesStorage?
                  .LoadFeature<IFilterView<ElementItem>>(Direction.Left, false);
            }

            // Ctrl + Shift + Q (Override)
            else if (e.Key == Key.Q && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                                        Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
            {
               e.Handled = true;
               Service?.RetrieveBoundaries(ListInteraction.Override);
            }

            // Ctrl + Shift + A (Add)
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                     e.Key == Key.A && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                                        Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
            {
               // Unlike Override, Add and Remove need checked items: Ctrl+Shift+A with zero
               // checked items matches no branch, leaves Handled false, and the key routes on.
               e.Handled = true;
               Service?.RetrieveBoundaries(ListInteraction.Add);
            }

            // Ctrl + Shift + Z (Remove)
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                     e.Key == Key.Z && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                                        Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
            {
               e.Handled = true;
               Service?.RetrieveBoundaries(ListInteraction.Remove);
            }
         }

         // Ctrl + Shift + X (Clear List)
         if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
             e.Key == Key.X && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                                Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
         {
            // This check sits outside the level block, so clearing works at any level given one or
            // more checked items; it goes through the service of the owner's first list control,
            // not this component's service.
            e.Handled = true;
            (ListOwner?.GetListControls()?.FirstOrDefault())?.GetService()?.EmptyList(true);
         }
      }

      #endregion

      #region Event Handlers
      
      /// <summary>
      /// Handles both Checked and Unchecked. Only when linked models are included does a
      /// wall-finish operation switch to multiple-walls mode; unchecking leaves its mode unchanged.
      /// </summary>
      private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
      {
         // Set WallFinishesCreationData mode to MultipleWalls if Data.IncludeLinkedModels is true
         if (ListOwner is IMainListOwnerUserControl<ElementItem> mainListOwner && Data.IncludeLinkedModels)
         {
            if (mainListOwner?.OperationComponent?.GetData() is WallFinishesCreationData wallData) 
               wallData.Mode = WallFinishMode.MultipleWalls;
         }
         
         // Called whatever the flag's value, after the mode switch.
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

      /// <summary>
      /// Clicks reach the same service calls as the shortcuts but skip the list-level and
      /// checked-items checks.
      /// </summary>
      private void OverrideListButton_Click(object sender, RoutedEventArgs e)
      {
         Service?.RetrieveBoundaries(ListInteraction.Override);
      }

      private void AddToListButton_Click(object sender, RoutedEventArgs e)
      {
         Service?.RetrieveBoundaries(ListInteraction.Add);
      }

      private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
      {
         Service?.RetrieveBoundaries(ListInteraction.Remove);
      }

      /// <summary>
      /// Empties the list even with nothing checked, unlike Ctrl+Shift+X.
      /// </summary>
      private void ClearListButton_Click(object sender, RoutedEventArgs e)
      {
         (ListOwner?.GetListControls()?.FirstOrDefault())?.GetService()?.EmptyList(true);
      }
      
      #endregion
   }
}
