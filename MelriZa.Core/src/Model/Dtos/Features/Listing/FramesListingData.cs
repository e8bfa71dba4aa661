/*
 * Extends the common listing settings with a frame mode and a type name. Each setter notifies
 * through the inherited OnPropertyChanged only on an actual change.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;
    using MelriZa.Enums.Modes;

    /// <summary>
    /// Settings of the frames (doors and windows) listing.
    /// </summary>
    [Serializable]
    public class FramesListingData : ListingData
    {
        /// <summary>
        /// Defaults to the enum value 0. It is compared with ==, so reassigning the current value
        /// raises nothing.
        /// </summary>
        private FrameMode _frameMode;

        private string _typeName;

        public FrameMode FrameMode
        {
            get => this._frameMode;
            set
            {
                if (this._frameMode == value)
                    return;

                this._frameMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.FrameMode);
            }
        }

        public string TypeName
        {
            get => this._typeName;
            set
            {
                // The comparison is ordinal, so a type name that differs only in letter case
                // notifies.
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }
    }
}
