/*
 * Adds a type name to the common listing settings. Its setter skips ordinal-equal values and
 * otherwise notifies through the base class's OnPropertyChanged.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;

    /// <summary>
    /// Settings of the boundaries listing.
    /// </summary>
    [Serializable]
    public class BoundariesListingData : ListingData
    {
        /// <summary>
        /// Starts null, and assigning null again raises nothing.
        /// </summary>
        private string _typeName;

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
    }
}
