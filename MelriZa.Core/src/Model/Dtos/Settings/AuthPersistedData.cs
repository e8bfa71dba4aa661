/*
 * Keeps five string values used for authorization between sessions and reports each real change
 * through PropertyChanged. Every setter compares ordinally with the stored value, returns early
 * when equal, and otherwise stores the value and then raises the matching event.
 */
namespace MelriZa.Model.Dtos.Settings
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Authorization data kept between sessions.
    /// </summary>
    [Serializable]
    public class AuthPersistedData : INotifyPropertyChanged
    {
        private string _commonId;

        private string _olId;

        private string _hwId;

        private string _usrNm;

        private string _psrd;

        public string CommonId
        {
            get => this._commonId;
            set
            {
                // Ordinal comparison treats null and "" as different, so switching between them
                // raises CommonId; values differing only in letter case also count as a change.
                if (string.Equals(this._commonId, value, StringComparison.Ordinal))
                    return;

                this._commonId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CommonId);
            }
        }

        public string OlId
        {
            get => this._olId;
            set
            {
                if (string.Equals(this._olId, value, StringComparison.Ordinal))
                    return;

                this._olId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.OlId);
            }
        }

        public string HwId
        {
            get => this._hwId;
            set
            {
                if (string.Equals(this._hwId, value, StringComparison.Ordinal))
                    return;

                this._hwId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.HwId);
            }
        }

        public string UsrNm
        {
            get => this._usrNm;
            set
            {
                if (string.Equals(this._usrNm, value, StringComparison.Ordinal))
                    return;

                this._usrNm = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.UsrNm);
            }
        }

        public string Psrd
        {
            get => this._psrd;
            set
            {
                if (string.Equals(this._psrd, value, StringComparison.Ordinal))
                    return;

                this._psrd = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Psrd);
            }
        }

        /// <summary>
        /// The handler field is excluded from serialization so that saving this object does not
        /// also try to write the subscribed listeners, which may not be serializable.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call cannot turn the call into a null
            // dereference.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
