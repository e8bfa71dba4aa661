/*
 * Base for tree list items that adds an index, an item number, a checked flag, a parent reference
 * and an operation. Each setter raises OnPropertyChanged from BaseObject only when the new value
 * differs from the stored one, so assigning the same value again sends no notification.
 */
using MelriZa.Enums;
using MelriZa.Model.Dtos.Base;

namespace MelriZa.Abstractions.Model.Tree.Items
{
    public abstract class ListItem : BaseObject
    {
        private int index;
        public int Index
        {
            get => this.index;
            set
            {
                if (this.index == value) return;
                this.index = value;
                this.OnPropertyChanged(nameof(Index));
            }
        }
        
        private string itemNumber;
        public string ItemNumber
        {
            get => this.itemNumber;
            set
            {
                // Ordinal comparison is case-sensitive, so a change in letter case alone still
                // notifies; two nulls count as equal and do not notify.
                if (string.Equals(this.itemNumber, value, System.StringComparison.Ordinal)) return;
                this.itemNumber = value;
                this.OnPropertyChanged(nameof(ItemNumber));
            }
        }
        
        private bool isChecked;
        public bool IsChecked
        {
            get => this.isChecked;
            set
            {
                if (this.isChecked == value) return;
                this.isChecked = value;
                this.OnPropertyChanged(nameof(IsChecked));
            }
        }
        
        /// <summary>
        /// The parent is held both as this string and as ParentIdValue below; neither setter
        /// updates the other.
        /// </summary>
        private string parentGuid;
        public string ParentGuid
        {
            get => this.parentGuid;
            set
            {
                if (string.Equals(this.parentGuid, value, System.StringComparison.Ordinal)) return;
                this.parentGuid = value;
                this.OnPropertyChanged(nameof(ParentGuid));
            }
        }

        private long parentIdValue;
        public long ParentIdValue
        {
            get => this.parentIdValue;
            set
            {
                if (this.parentIdValue == value) return;
                this.parentIdValue = value;
                this.OnPropertyChanged(nameof(ParentIdValue));
            }
        }
        
        private Operation operation;
        public Operation Operation
        {
            get => this.operation;
            set
            {
                if (this.operation == value) return;
                this.operation = value;
                this.OnPropertyChanged(nameof(Operation));
            }
        }
    }
}
