/*
 * Adds four part-specific settings to the common listing settings. Enum settings compare with ==
 * and names compare ordinally. Any change notifies through the inherited OnPropertyChanged.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;

    /// <summary>
    /// Settings of the parts listing.
    /// </summary>
    [Serializable]
    public class PartsListingData : ListingData
    {
        /// <summary>
        /// Changing the mode does not clear DividingElementTypeName; each keeps its value until it
        /// is set on its own.
        /// </summary>
        private DividingCategoryMode _dividingCategoryMode;

        /// <summary>
        /// Starts null. The ordinal comparison means a name that differs only in letter case counts
        /// as a new value.
        /// </summary>
        private string _dividingElementTypeName;

        private string _partMaterialName;

        /// <summary>
        /// Defaults to the enum value 0, and reassigning the current value raises no event.
        /// </summary>
        private Edition _edition;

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

        /// <summary>
        /// Under ordinal comparison, null to null is silent, while null to an empty string is a
        /// change.
        /// </summary>
        public string PartMaterialName
        {
            get => this._partMaterialName;
            set
            {
                if (string.Equals(this._partMaterialName, value, StringComparison.Ordinal))
                    return;

                this._partMaterialName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PartMaterialName);
            }
        }

        public Edition Edition
        {
            get => this._edition;
            set
            {
                if (this._edition == value)
                    return;

                this._edition = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Edition);
            }
        }
    }
}
