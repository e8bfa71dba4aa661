/*
 * Holds the host's version number and reports changes through PropertyChanged; setting the same
 * number again raises nothing.
 */
namespace MelriZa.Model.Dtos.Storage
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Facts about the running host application.
    /// </summary>
    [Serializable]
    public class HostInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Zero until set, so an unset version cannot be told apart from a real 0 by this field
        /// alone.
        /// </summary>
        private int _versionNumber;

        public int VersionNumber
        {
            get => this._versionNumber;
            set
            {
                if (this._versionNumber == value)
                    return;

                this._versionNumber = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.VersionNumber);
            }
        }

        /// <summary>
        /// Kept out of serialization so subscribers are not written with the object.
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
