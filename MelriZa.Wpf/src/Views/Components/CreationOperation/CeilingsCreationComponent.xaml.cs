/*
 * Code-behind for a WPF view that sets up and starts ceiling creation. The constructor builds a
 * HorizontalElemsCreationData flagged as a ceiling operation and fills its source elements from
 * the owning list view. It then gives itself to a core service, which sets initial values before
 * the XAML is loaded. The view binds to itself, so the XAML reaches Data and Service. Its event
 * handlers toggle popups and copy a clicked button's DataContext into option popups. They also
 * save values when a lock is toggled and pass the chosen outline limit to the service. Both the
 * create button and Ctrl+Shift+E go through Service.MakeRequest.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Services;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;
using MelriZa.Services.Features.Base;


namespace MelriZa.Views.Components.CreationOperation;

/// <summary>
/// Type that define the hybrid component of Ceilings Creation Component
/// </summary>
public partial class CeilingsCreationComponent : OperationControlBase, ICeilingsCreationComponent<ElementItem>
{
    public HorizontalElemsCreationData Data { get; }


    public HorizontalElemsCreationComponentCoreService<ElementItem> Service { get; }

    public IListControl<ElementItem>? OwnerListControl { get; }



    public CeilingsCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Takes the owner's first list control. The result is null if the owner is null, has no
        // list controls, or its first one is not an IListControl<ElementItem>.
        OwnerListControl = this.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;


        Data = new HorizontalElemsCreationData();

        // Flags the shared horizontal-elements data so that this run is handled as ceilings.
        Data.IsCeilingOperation=true;

        // The owner must implement IMainListOwnerUserControl<ElementItem>, because this is a hard
        // cast with no fallback.
        Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)this.ListOwner).GetData().SourceElements;

        // Data is filled in before the service is built with this component, so it is already set
        // when SetInitialValues runs.
        Service = new HorizontalElemsCreationComponentCoreService<ElementItem>(app, this);

        Service.SetInitialValues();

        SetResources(app);


        // Runs after Data, Service and the resources are set up, so the XAML loads with them
        // already in place.
        InitializeComponent();




        // Binding the view to itself lets XAML paths start at Data or Service.
        DataContext = this;
    }

    public override IOperationData GetData()
    {
        return Data;
    }
    public override IOperationComponentCoreService GetService() => Service;

    public void OnListUpdate()
    {
        Service?.OnListUpdate();
    }




    /// <summary>
    /// Shows the options of the VectorButton the popup is placed on. Any other placement target
    /// leaves the popup's previous DataContext unchanged.
    /// </summary>
    private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
    {
        if (popup.PlacementTarget is VectorButton vectorButton)
        {
            LengthGlobalParameterOptionsPopup.DataContext = vectorButton.DataContext;
        }
    }
    private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
    {
        if (popup.PlacementTarget is VectorButton vectorButton)
        {
            LockToPropertiesOptionsPopup.DataContext = vectorButton.DataContext;
        }
    }
    /// <summary>
    /// Only ParameterData&lt;double&gt; contexts are forwarded to the service. Any other
    /// DataContext is ignored.
    /// </summary>
    private void UpdateParameterValue(FrameworkElement element)
    {
        if (element.DataContext is ParameterData<double> data)
        {
            ((BaseViewCoreService)Service)?.UpdateNumericParameterValue(data);
        }
    }

    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // The mask checks only that Ctrl and Shift are both held, so Ctrl+Shift+Alt+E also fires.
        // It acts only while the create button is enabled and visible, so it mirrors a click.
        if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift) && CreateCeilingsButton.IsEnabled && CreateCeilingsButton.IsVisible)
        {
            // Marks the key as handled so it does not reach other controls.
            e.Handled = true;
            Service?.MakeRequest(Service.CreateHorizontalElements);
        }
    }

    private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
    {
        if (sender is VectorToggleButton toggleButton && toggleButton.DataContext is LockToLevelParameterData<double> data)
        {
            // On locking, the current values are saved as the last unlocked ones so that unlocking
            // can bring them back. UpdateValuesBasedOnLockedStatus then recomputes the values.
            data.LastUnlockedValue = data.Value;
            data.LastUnlockedInternalValue = data.InternalValue;

            data.UpdateValuesBasedOnLockedStatus();
        }
    }
    private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (sender is VectorToggleButton toggleButton && toggleButton.DataContext is LockToLevelParameterData<double> data)
        {
            // Mirror of the checked handler: the values seen while locked are saved before the
            // unlocked values are recomputed.
            data.LastLockedValue = data.Value;
            data.LastLockedInternalValue = data.InternalValue;

            data.UpdateValuesBasedOnLockedStatus();
        }
    }

    private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
    {
        // If the sender is not a FrameworkElement, the placement target becomes null.
        SettingsPopup.PlacementTarget = sender as FrameworkElement;
        // Toggles the popup, so a second click on the button closes it.
        SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
    }
    private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
    {
        LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
        LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;

        // The DataContext is copied from the clicked button, which is the placement target just
        // set.
        SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
    }
    private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
    {
        LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
        LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;

        SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
    }

    /// <summary>
    /// Both the lock toggle and the combo box push the element's ParameterData&lt;double&gt;
    /// through UpdateParameterValue.
    /// </summary>
    private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement element)
        {
            UpdateParameterValue(element);
        }
    }
    private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is FrameworkElement element)
        {
            UpdateParameterValue(element);
        }
    }


    /// <summary>
    /// Each outline-limit menu item sends a single TLWallLocationLine value to the service.
    /// </summary>
    private void OutlineLimitWallCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetOutlineLimit(TLWallLocationLine.WallCenterline);
    }
    private void OutlineLimitCoreCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetOutlineLimit(TLWallLocationLine.CoreCenterline);
    }
    private void OutlineLimitFinishFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetOutlineLimit(TLWallLocationLine.FinishFaceExterior);
    }
    private void OutlineLimitFinishFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetOutlineLimit(TLWallLocationLine.FinishFaceInterior);
    }
    private void OutlineLimitCoreFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetOutlineLimit(TLWallLocationLine.CoreFaceExterior);
    }
    private void OutlineLimitCoreFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetOutlineLimit(TLWallLocationLine.CoreFaceInterior);
    }



    private void PreventCurtainWallOffset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Clicking the label area flips the toggle. IsChecked is bool?, so a null value stays null
        // after negation.
        PreventCurtainWallOffsetToggleButton.IsChecked = !PreventCurtainWallOffsetToggleButton.IsChecked;
    }


    private void CreateCeilingsButton_Click(object sender, RoutedEventArgs e)
    {
        // Uses the same request path as the Ctrl+Shift+E shortcut.
        Service?.MakeRequest(Service.CreateHorizontalElements);
    }
}
