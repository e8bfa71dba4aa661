/*
 * Adds a room level name to the common listing settings. It raises PropertyChanged through the
 * inherited OnPropertyChanged only when the name changes by ordinal comparison.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;

    /// <summary>
    /// Settings of the rooms listing.
    /// </summary>
    [Serializable]
    public class RoomsListingData : ListingData
    {
        /// <summary>
        /// Starts null until assigned.
        /// </summary>
        private string _roomLevelName;

        public string RoomLevelName
        {
            get => this._roomLevelName;
            set
            {
                if (string.Equals(this._roomLevelName, value, StringComparison.Ordinal))
                    return;

                this._roomLevelName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RoomLevelName);
            }
        }
    }
}
