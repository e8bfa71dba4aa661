namespace MelriZa.Model.Dtos.UI
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.UI.Controls;

    /// <summary>
    /// State of the main container: the main control shown now.
    /// </summary>
    public class MainContainerViewData : INotifyPropertyChanged
    {
        private IMainUserControl _currentMainControl;

        public IMainUserControl CurrentMainControl
        {
            get => this._currentMainControl;
            set
            {
                if (Equals(this._currentMainControl, value))
                    return;

                this._currentMainControl = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CurrentMainControl);
            }
        }

        /// <summary>
        /// The event is not serialized, so a deserialized instance starts with no handlers.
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
