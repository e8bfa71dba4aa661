/*
 * Holds the hardware authorization view's state: an auth code, a request code and an authorized
 * flag. Each setter returns early when the value matches the stored one; otherwise it stores the
 * value first and then calls OnPropertyChanged, so handlers read the new value.
 */
namespace MelriZa.Model.Dtos.UI
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// State of the hardware authorization view.
    /// </summary>
    [Serializable]
    public class AuthHardwareViewData : INotifyPropertyChanged
    {
        private string _authCode;

        private string _requestCode;

        private bool _isAuthorized;

        public string AuthCode
        {
            get => this._authCode;
            set
            {
                // Ordinal comparison: a change of letter case counts as a change, and null set
                // over null raises nothing.
                if (string.Equals(this._authCode, value, StringComparison.Ordinal))
                    return;

                this._authCode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AuthCode);
            }
        }

        public string RequestCode
        {
            get => this._requestCode;
            set
            {
                if (string.Equals(this._requestCode, value, StringComparison.Ordinal))
                    return;

                this._requestCode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RequestCode);
            }
        }

        public bool IsAuthorized
        {
            get => this._isAuthorized;
            set
            {
                if (this._isAuthorized == value)
                    return;

                this._isAuthorized = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsAuthorized);
            }
        }

        /// <summary>
        /// Kept out of serialization so subscribers are not serialized with the data; a
        /// deserialized copy has no handlers until views subscribe again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null invocation.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
