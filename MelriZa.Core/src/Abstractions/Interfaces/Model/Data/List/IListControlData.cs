using System.Collections.Generic;

namespace MelriZa.Abstractions.Interfaces.Model.Data.List
{
    /// <summary>
    /// State shared by a list view: checks, selection, progress and the status message.
    /// </summary>
    public interface IListControlData
    {
        bool ShowItemNumbers { get; set; }
        
        /// <summary>
        /// Ids of checked items, as a collection of long values.
        /// </summary>
        ICollection<long> CheckedListedIds { get; set; }

        int ListedItemsCount { get; }
        
        /// <summary>
        /// Nullable so a check-all box can show a mixed state when only some items are checked.
        /// </summary>
        bool? ListedCheckAll { get; set; }
        
        bool IsListedSelectAll { get; set; }
        
        /// <summary>
        /// Progress bar value, read against PBMax.
        /// </summary>
        double PBValue { get; set; }
        
        double PBMax { get; set; }

        string DisplayMessage { get; set; }
        
        /// <summary>
        /// Message shown when no other message has been set.
        /// </summary>
        string DefaultDisplayMessage { get; set; }
        
        /// <summary>
        /// Used to restore display message if not running by information elements.
        /// </summary>
        bool IsDisplayMessageChanged { get; set; }
        
        bool IsRefreshing { get; set; }
        
        /// <summary>
        /// Flags if final property value will be assigned to all simultaneously selected items
        /// </summary>
        bool ShouldAssignPropertyValueToSelected { get; set; }
    }
}
