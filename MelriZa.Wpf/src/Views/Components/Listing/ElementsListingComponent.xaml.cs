/*
 * Hosts the element retrieval panel beside a list owner and works on the owner's first list
 * control. Construction takes the owner's source elements into ElementsListingData, creates and
 * initialises the core service with this control, loads the XAML and binds it to itself. Shortcuts
 * and clicks share the service calls for retrieval mode, for Override, Add and Remove retrieval of
 * elements, and for clearing the owner's list.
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
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing;

/// <summary>
/// Interaction logic for ElementsListingComponent.xaml
/// </summary>
public partial class ElementsListingComponent : ListingControlBase, IElementsListingComponent<ElementItem>
{
   public ElementsListingData Data { get; }

   public ElementsListingComponentCoreService<ElementItem> Service { get; }

   public IListControl<ElementItem> OwnerListControl { get; }

   /// <summary>
   /// Constructor
   /// </summary>
   public ElementsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
   {
      // Typed view of the owner's first list control; it is null if that control is absent or of
      // another item type, which disables every shortcut below.
      OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

      Data = new ElementsListingData();
      // The '!' does not guard at runtime, so a wrong owner type or null data throws here.
      Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData()!.SourceElements;

      Service = new ElementsListingComponentCoreService<ElementItem>(app, this);
      // Initialised before InitializeComponent, so the XAML's first bindings see any starting
      // state it sets.
      Service.SetInitialValues();

      SetResources(app);
      InitializeComponent();
      // Set last, after Data and Service exist, so bindings to them resolve on first evaluation.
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
      // The pattern match is false for a null control or any level other than One, and then only
      // Ctrl+Shift+X below can still fire.
      if (OwnerListControl is { TreeList.Level: ListLevel.One })
      {
         // Ctrl + NumPad1 or Ctrl + 1 (set retrieval mode to filtering)
         if (e.Key == Key.NumPad1 && Keyboard.Modifiers is ModifierKeys.Control ||
             e.Key == Key.D1 && Keyboard.Modifiers is ModifierKeys.Control)
         {
            // Control must be the only modifier held here; Ctrl+Shift+1, for instance, matches no
            // branch.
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
            App.StateManager?.FeaturesStorage?
               .LoadFeature<IFilterView<ElementItem>>(Direction.Left, false);
         }

         // Ctrl + Shift + Q (Override)
         else if (e.Key == Key.Q && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                                     Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
         {
            e.Handled = true;
            // Override needs no checked items. The next two branches require
            // CheckedListedItems.Count above zero, and a null Data or list counts as not above
            // zero because a lifted comparison with null is false.
            Service?.RetrieveElements(ListInteraction.Override);
         }

         // Ctrl + Shift + A (Add)
         else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                  e.Key == Key.A && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                                     Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
         {
            e.Handled = true;
            // Shift and Control are tested with HasFlag, so extra modifiers such as Alt do not
            // block Add.
            Service?.RetrieveElements(ListInteraction.Add);
         }

         // Ctrl + Shift + Z (Remove)
         else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                  e.Key == Key.Z && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                                     Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
         {
            e.Handled = true;
            Service?.RetrieveElements(ListInteraction.Remove);
         }
      }

      // Ctrl + Shift + X (Clear List)
      if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
          e.Key == Key.X && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                             Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
      {
         // Clearing sits outside the level check and calls EmptyList on the service of the owner's
         // first list control. That control may exist even when OwnerListControl is null, because
         // OwnerListControl also needs the ElementItem type.
         e.Handled = true;
         (ListOwner?.GetListControls()?.FirstOrDefault())?.GetService()?.EmptyList(true);
      }
   }

   #endregion

   #region Event Handlers

   private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
   {
      // Toggling linked models only re-runs SetCollections here, with no wall-finish mode change.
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
   /// Click handlers skip both the level gate and the checked-items requirement that the shortcuts
   /// apply.
   /// </summary>
   private void OverrideListButton_Click(object sender, RoutedEventArgs e)
   {
      Service?.RetrieveElements(ListInteraction.Override);
   }

   private void AddToListButton_Click(object sender, RoutedEventArgs e)
   {
      Service?.RetrieveElements(ListInteraction.Add);
   }

   private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
   {
      Service?.RetrieveElements(ListInteraction.Remove);
   }

   /// <summary>
   /// Clears the list whether or not any items are checked.
   /// </summary>
   private void ClearListButton_Click(object sender, RoutedEventArgs e)
   {
      (ListOwner?.GetListControls()?.FirstOrDefault())?.GetService()?.EmptyList(true);
   }

   #endregion
}
