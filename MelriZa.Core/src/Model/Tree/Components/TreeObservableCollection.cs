using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace MelriZa.Model.Tree.Components;

/// <summary>
/// Bulk edits raise one Reset instead of a change per item, so listeners must reload the whole
/// list.
/// </summary>
public class TreeObservableCollection<T> : ObservableCollection<T>
{
    /// <summary>
    /// Removes a range of elements from the collection.
    /// </summary>
    /// <param name="index">The zero-based starting index of the range of elements to remove.</param>
    /// <param name="count">The number of elements to remove.</param>
    /// <remarks>
    /// Notification is raised after the entire range is removed by using a Reset collection changed action.
    /// Use only in a project where this is the expected notification behavior.
    /// </remarks>
    public void RemoveRange(int index, int count)
    {
        // Throws if called from inside a CollectionChanged handler while other handlers are
        // listening, as the single-item methods do.
        CheckReentrancy();
        (Items as List<T>)!.RemoveRange(index, count);
        // The backing list is edited directly, so no per-item events fire; OnReset is the only
        // notification.
        OnReset();
    }

    /// <summary>
    /// Inserts a range of elements into the collection.
    /// </summary>
    /// <param name="index">The zero-based index at which the new elements should be inserted.</param>
    /// <param name="collection">The elements to insert into the collection.</param>
    public void InsertRange(int index, IEnumerable<T> collection)
    {
        CheckReentrancy();
        (Items as List<T>)!.InsertRange(index, collection);
        OnReset();
    }

    /// <summary>
    /// Count and the indexer are raised before Reset, the same order ObservableCollection uses for
    /// its own changes.
    /// </summary>
    private void OnReset()
    {
        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    private void OnPropertyChanged(string propertyName)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }
}
