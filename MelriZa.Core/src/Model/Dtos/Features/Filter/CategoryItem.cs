/*
 * Pairs a category name with a plain List of items of type T and raises PropertyChanged when
 * either one is replaced. Because the list is a List rather than an observable collection, adding
 * or removing items raises nothing. Only assigning a different list instance notifies.
 */
namespace MelriZa.Model.Dtos.Features.Filter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Items of one category.
    /// </summary>
    [Serializable]
    public class CategoryItem<T> : INotifyPropertyChanged
    {
        private string _categoryName;

        private List<T> _itemsOfSelectedCategory;

        public string CategoryName
        {
            get => this._categoryName;
            set
            {
                if (string.Equals(this._categoryName, value, StringComparison.Ordinal))
                    return;

                this._categoryName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CategoryName);
            }
        }

        public List<T> ItemsOfSelectedCategory
        {
            get => this._itemsOfSelectedCategory;
            set
            {
                // List<T> does not override Equals, so this is a reference check. The same
                // instance again is silent, and any other instance raises, even one holding equal
                // items.
                if (Equals(this._itemsOfSelectedCategory, value))
                    return;

                this._itemsOfSelectedCategory = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ItemsOfSelectedCategory);
            }
        }

        /// <summary>
        /// Kept out of serialization so the items can be serialized without their listeners.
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
