/*
 * Stores the chosen theme, the last window size settings and the visible-only switch as
 * preferences, raising PropertyChanged only when a setter actually changes a value.
 */
namespace MelriZa.Model.Dtos.Settings
{
    using System;
    using System.ComponentModel;
    using MelriZa.Enums;

    /// <summary>
    /// User preferences kept between sessions.
    /// </summary>
    [Serializable]
    public class Definitions : INotifyPropertyChanged
    {
        private Theme _chosenTheme;

        private ViewSettings _lastViewSettings;

        private bool _limitToVisible;

        public Theme ChosenTheme
        {
            get => this._chosenTheme;
            set
            {
                if (this._chosenTheme == value)
                    return;

                this._chosenTheme = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ChosenTheme);
            }
        }

        public ViewSettings LastViewSettings
        {
            get => this._lastViewSettings;
            set
            {
                // ViewSettings does not override Equals, so this is reference equality. Assigning
                // a new object with the same four sizes still raises LastViewSettings. Editing
                // WindowWidth on the stored object raises nothing, because ViewSettings has no
                // notification.
                if (Equals(this._lastViewSettings, value))
                    return;

                this._lastViewSettings = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LastViewSettings);
            }
        }

        public bool LimitToVisible
        {
            get => this._limitToVisible;
            set
            {
                if (this._limitToVisible == value)
                    return;

                this._limitToVisible = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LimitToVisible);
            }
        }

        /// <summary>
        /// Not serialized, so saving preferences leaves subscribers out of the stream.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The local copy keeps a concurrent unsubscribe between the check and the call from
            // nulling the handler.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
