/*
 * Adds a category name to the common listing settings. It notifies through the base class's
 * OnPropertyChanged only when the name changes under ordinal comparison.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;

    /// <summary>
    /// Settings of the elements listing.
    /// </summary>
    [Serializable]
    public class ElementsListingData : ListingData
    {
        private string _categoryName;

        public string CategoryName
        {
            get => this._categoryName;
            set
            {
                // The comparison is case-sensitive, so going from "Walls" to "walls" counts as a
                // change and notifies.
                if (string.Equals(this._categoryName, value, StringComparison.Ordinal))
                    return;

                this._categoryName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CategoryName);
            }
        }
    }
}
