/*
 * Extends the parameter record with a lock-to-level flag, the level name and four remembered
 * values: a user-facing and an internal one for each of the locked and unlocked states. The class
 * only stores these and raises one change per property through the inherited RaisePropertyChanged.
 * Flipping IsLockedToLevel does not move any remembered value into Value or InternalValue, so
 * restoring the matching pair is up to the code that toggles the flag.
 */
namespace MelriZa.Model.Dtos.Storage
{
    using System;

    /// <summary>
    /// A parameter that can be locked to a level: while locked it takes the level's value, and the
    /// last locked and unlocked values are kept so switching back restores them.
    /// </summary>
    [Serializable]
    public class LockToLevelParameterData<T> : ParameterData<T>
    {
        private bool _isLockedToLevel;

        private string _levelName;

        private T _lastLockedValue;

        private T _lastUnlockedValue;

        /// <summary>
        /// Internal counterparts of the two values above, kept separately so each state can restore
        /// both the typed value and the host value.
        /// </summary>
        private T _lastLockedInternalValue;

        private T _lastUnlockedInternalValue;

        public bool IsLockedToLevel
        {
            get => this._isLockedToLevel;
            set
            {
                if (this._isLockedToLevel == value)
                    return;

                this._isLockedToLevel = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.IsLockedToLevel);
            }
        }

        public string LevelName
        {
            get => this._levelName;
            set
            {
                // Ordinal comparison means level names differing only in letter case count as
                // different.
                if (string.Equals(this._levelName, value, StringComparison.Ordinal))
                    return;

                this._levelName = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.LevelName);
            }
        }

        public T LastLockedValue
        {
            get => this._lastLockedValue;
            set
            {
                // Equals(object, object) boxes T. For T = double, setting NaN over NaN is a no-op
                // because double.Equals treats NaN as equal to itself. Setting 0.0 over -0.0 is
                // also a no-op.
                if (Equals(this._lastLockedValue, value))
                    return;

                this._lastLockedValue = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.LastLockedValue);
            }
        }

        public T LastUnlockedValue
        {
            get => this._lastUnlockedValue;
            set
            {
                if (Equals(this._lastUnlockedValue, value))
                    return;

                this._lastUnlockedValue = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.LastUnlockedValue);
            }
        }

        public T LastLockedInternalValue
        {
            get => this._lastLockedInternalValue;
            set
            {
                if (Equals(this._lastLockedInternalValue, value))
                    return;

                this._lastLockedInternalValue = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.LastLockedInternalValue);
            }
        }

        public T LastUnlockedInternalValue
        {
            get => this._lastUnlockedInternalValue;
            set
            {
                if (Equals(this._lastUnlockedInternalValue, value))
                    return;

                this._lastUnlockedInternalValue = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.LastUnlockedInternalValue);
            }
        }
    }
}
