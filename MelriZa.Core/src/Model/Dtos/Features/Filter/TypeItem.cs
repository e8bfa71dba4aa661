/*
 * Holds a type name and the list of items of that type for the filter view. Each setter raises
 * PropertyChanged only when the stored value actually changes.
 */
namespace MelriZa.Model.Dtos.Features.Filter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Items of one type.
    /// </summary>
    [Serializable]
    public class TypeItem<T> : INotifyPropertyChanged
    {
        private string _typeName;

        /// <summary>
        /// Starts null. The setter compares by reference, so adding to or removing from the same
        /// list raises no notification; only assigning a different list does.
        /// </summary>
        private List<T> _itemsOfSelectedType;

        public string TypeName
        {
            get => this._typeName;
            set
            {
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }

        public List<T> ItemsOfSelectedType
        {
            get => this._itemsOfSelectedType;
            set
            {
                if (Equals(this._itemsOfSelectedType, value))
                    return;

                this._itemsOfSelectedType = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ItemsOfSelectedType);
            }
        }

        /// <summary>
        /// The delegate field is left out of binary serialization, so a deserialized copy starts
        /// with no subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
