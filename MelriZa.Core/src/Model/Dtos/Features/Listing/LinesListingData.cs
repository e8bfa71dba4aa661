/*
 * Extends the common listing settings with a mode flag and a source name. Each notifies through
 * the inherited OnPropertyChanged only when its value changes.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;

    /// <summary>
    /// Settings of the lines listing; IsCADMode lists lines of an imported drawing.
    /// </summary>
    [Serializable]
    public class LinesListingData : ListingData
    {
        /// <summary>
        /// Switching the flag does not reset LinesSourceName; the name keeps its last value across
        /// mode changes.
        /// </summary>
        private bool _isCADMode;

        private string _linesSourceName;

        public bool IsCADMode
        {
            get => this._isCADMode;
            set
            {
                if (this._isCADMode == value)
                    return;

                this._isCADMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsCADMode);
            }
        }

        public string LinesSourceName
        {
            get => this._linesSourceName;
            set
            {
                // The comparison is ordinal, so names that differ only in letter case notify.
                if (string.Equals(this._linesSourceName, value, StringComparison.Ordinal))
                    return;

                this._linesSourceName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LinesSourceName);
            }
        }
    }
}
