/*
 * Adds five wall-specific settings to the common listing settings. These are the same
 * dividing-mode, dividing-type and edition settings as the parts listing, plus a wall type name
 * and a flag. Enums and the flag compare with ==, names compare ordinally, and each real change
 * notifies through the inherited OnPropertyChanged.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;

    /// <summary>
    /// Settings of the walls listing.
    /// </summary>
    [Serializable]
    public class WallsListingData : ListingData
    {
        /// <summary>
        /// Changing the mode leaves DividingElementTypeName untouched; the two are set separately.
        /// </summary>
        private DividingCategoryMode _dividingCategoryMode;

        private string _dividingElementTypeName;

        private string _wallTypeName;

        private Edition _edition;

        /// <summary>
        /// Defaults to false, and assigning the same value again raises nothing.
        /// </summary>
        private bool _isLooseByLowerOrHigherWalls;

        public DividingCategoryMode DividingCategoryMode
        {
            get => this._dividingCategoryMode;
            set
            {
                if (this._dividingCategoryMode == value)
                    return;

                this._dividingCategoryMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DividingCategoryMode);
            }
        }

        public string DividingElementTypeName
        {
            get => this._dividingElementTypeName;
            set
            {
                if (string.Equals(this._dividingElementTypeName, value, StringComparison.Ordinal))
                    return;

                this._dividingElementTypeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DividingElementTypeName);
            }
        }

        public string WallTypeName
        {
            get => this._wallTypeName;
            set
            {
                // The comparison is ordinal, so "Generic" and "generic" are different type names
                // and the second assignment notifies.
                if (string.Equals(this._wallTypeName, value, StringComparison.Ordinal))
                    return;

                this._wallTypeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.WallTypeName);
            }
        }

        public Edition Edition
        {
            get => this._edition;
            set
            {
                if (this._edition == value)
                    return;

                // The field is assigned before the event is raised, so a handler that reads
                // Edition sees the new value.
                this._edition = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Edition);
            }
        }

        public bool IsLooseByLowerOrHigherWalls
        {
            get => this._isLooseByLowerOrHigherWalls;
            set
            {
                if (this._isLooseByLowerOrHigherWalls == value)
                    return;

                this._isLooseByLowerOrHigherWalls = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsLooseByLowerOrHigherWalls);
            }
        }
    }
}
