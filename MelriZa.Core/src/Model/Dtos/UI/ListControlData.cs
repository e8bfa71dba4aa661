/*
 * Holds the bindable state of a list or tree control: listed items and their tree, checked items,
 * select-all state, progress value and maximum, and a status message. Most setters return early
 * when the new value equals the stored one; otherwise they store it and raise PropertyChanged
 * under the property's own name. The plain auto-properties, such as ShowItemNumbers and
 * CheckedListedIds, raise nothing when set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MelriZa.Abstractions.Interfaces.Model.Data.List;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree;

namespace MelriZa.Model.Dtos.UI;

/// <summary>
/// T must implement IListItem over itself and have a parameterless constructor.
/// </summary>
public class ListControlData<T> : IListControlData, INotifyPropertyChanged
    where T : IListItem<T>, new()
{
    #region Public Properties

    public bool ShowItemNumbers { get; set; }
    public bool FireUpdate { get; set; }

    public List<T> CheckedListedItems
    {
        get => checkedListedItems;
        set
        {
            // Equals on two lists compares references. Assigning a new list with the same items
            // still notifies, while adding to or removing from the current list raises nothing
            // here.
            if (Equals(checkedListedItems, value))
            {
                return;
            }

            checkedListedItems = value;
            RaisePropertyChanged();
        }
    }

    public ICollection<long> CheckedListedIds { get; set; }
    public string SelectedContent { get; set; }

    public TreeModel<T> TreeModel
    {
        get => treeModel;
        set
        {
            if (Equals(treeModel, value))
            {
                return;
            }

            treeModel = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<T> ListedItems
    {
        get => listedItems;
        set
        {
            // Only replacing the whole collection notifies through this property; changes inside
            // it raise the collection's own CollectionChanged instead.
            if (Equals(listedItems, value))
            {
                return;
            }

            listedItems = value;
            RaisePropertyChanged();
        }
    }

    public int ListedItemsCount
    {
        get => listedItemsCount;
        // Only code in this assembly can set this, and nothing in this class updates it when
        // ListedItems changes.
        internal set
        {
            if (listedItemsCount == value)
            {
                return;
            }

            listedItemsCount = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// This has three values: true, false or null. Null compared with null counts as equal, so
    /// assigning null again raises nothing.
    /// </summary>
    public bool? ListedCheckAll
    {
        get => listedCheckAll;
        set
        {
            if (listedCheckAll == value)
            {
                return;
            }

            listedCheckAll = value;
            RaisePropertyChanged();
        }
    }

    public bool IsListedSelectAll
    {
        get => isListedSelectAll;
        set
        {
            if (isListedSelectAll == value)
            {
                return;
            }

            isListedSelectAll = value;
            RaisePropertyChanged();
        }
    }

    public double PBValue
    {
        get => pbValue;
        set
        {
            // Doubles are compared exactly, so a value differing only in its last bit still counts
            // as a change and notifies.
            if (pbValue == value)
            {
                return;
            }

            pbValue = value;
            RaisePropertyChanged();
        }
    }

    public double PBMax
    {
        get => pbMax;
        set
        {
            if (pbMax == value)
            {
                return;
            }

            pbMax = value;
            RaisePropertyChanged();
        }
    }

    public string DisplayMessage
    {
        get => displayMessage;
        set
        {
            // string.Equals is ordinal and case-sensitive, so "Done" replacing "done" notifies,
            // while null replacing null does not.
            if (string.Equals(displayMessage, value))
            {
                return;
            }

            displayMessage = value;
            RaisePropertyChanged();
        }
    }

    public string DefaultDisplayMessage { get; set; }

    /// <summary>
    /// This flag is separate from DisplayMessage; changing the message does not set it here.
    /// </summary>
    public bool IsDisplayMessageChanged
    {
        get => isDisplayMessageChanged;
        set
        {
            if (isDisplayMessageChanged == value)
            {
                return;
            }

            isDisplayMessageChanged = value;
            RaisePropertyChanged();
        }
    }

    public bool IsRefreshing
    {
        get => isRefreshing;
        set
        {
            if (isRefreshing == value)
            {
                return;
            }

            isRefreshing = value;
            RaisePropertyChanged();
        }
    }

    public bool ShouldAssignPropertyValueToSelected
    {
        get => shouldAssignPropertyValueToSelected;
        set
        {
            if (shouldAssignPropertyValueToSelected == value)
            {
                return;
            }

            shouldAssignPropertyValueToSelected = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region Private Fields

    private List<T> checkedListedItems;
    private TreeModel<T> treeModel;
    private ObservableCollection<T> listedItems;
    private int listedItemsCount;
    private bool? listedCheckAll;
    private bool isListedSelectAll;
    private double pbValue, pbMax;
    private string displayMessage;
    private bool isDisplayMessageChanged;
    private bool isRefreshing;
    private bool shouldAssignPropertyValueToSelected;

    #endregion
    
    #region RaisePropertyChanged

    /// <summary>
    /// The attribute targets the event's compiler-generated backing field, so subscribed handlers
    /// are left out when a formatter that honours NonSerialized serializes the object.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so each setter above raises for
    /// itself without passing a string.
    /// </summary>
    protected void RaisePropertyChanged([CallerMemberName] string eventArgs = "") =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(eventArgs!));

    #endregion
}
