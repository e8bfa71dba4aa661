/*
 * Holds the main container's state, the control now shown and the overlay message, and notifies
 * bound views through PropertyChanged only when a setter receives a value that differs from the
 * stored one.
 */
namespace MelriZa.Model.Dtos.UI
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.UI.Controls;

    /// <summary>
    /// State of the main container: the main control shown now and the message shown over it.
    /// </summary>
    public class MainContainerViewData : INotifyPropertyChanged
    {
        private IMainUserControl _currentMainControl;

        private string _overlayMessage;

        public IMainUserControl CurrentMainControl
        {
            get => this._currentMainControl;
            set
            {
                // Static object.Equals treats two nulls or the same instance as equal and
                // otherwise lets the stored control's own Equals decide, so reassigning the shown
                // control raises nothing.
                if (Equals(this._currentMainControl, value))
                    return;

                this._currentMainControl = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CurrentMainControl);
            }
        }

        public string OverlayMessage
        {
            get => this._overlayMessage;
            set
            {
                // Ordinal comparison; clearing the message to null when it is already null raises
                // nothing.
                if (string.Equals(this._overlayMessage, value, StringComparison.Ordinal))
                    return;

                this._overlayMessage = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.OverlayMessage);
            }
        }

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
