/*
 * Pairs a family name with a plain List of items of type T and notifies through PropertyChanged
 * when the name or the list reference changes. Edits made inside the current list go unnoticed
 * here.
 */
namespace MelriZa.Model.Dtos.Features.Filter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Items of one family.
    /// </summary>
    [Serializable]
    public class FamilyItem<T> : INotifyPropertyChanged
    {
        private string _familyName;

        private List<T> _itemsOfSelectedFamily;

        public string FamilyName
        {
            get => this._familyName;
            set
            {
                // Ordinal comparison is case-sensitive, so renaming "Door" to "door" raises the
                // event.
                if (string.Equals(this._familyName, value, StringComparison.Ordinal))
                    return;

                this._familyName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.FamilyName);
            }
        }

        public List<T> ItemsOfSelectedFamily
        {
            get => this._itemsOfSelectedFamily;
            set
            {
                // Reference equality, because List<T> does not override Equals. Replacing the list
                // with a new one holding the same items still notifies, while mutating the
                // existing list does not.
                if (Equals(this._itemsOfSelectedFamily, value))
                    return;

                this._itemsOfSelectedFamily = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ItemsOfSelectedFamily);
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            // Invoked through the local copy, so a handler removed concurrently after the null
            // check cannot cause a null dereference.
            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
