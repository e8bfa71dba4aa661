/*
 * Stores one parameter in several forms side by side: the user value, the internal value, their
 * global counterparts and two string forms, plus a requirement level, a global flag and a display
 * name. Each setter is independent. It compares with its own field, returns early when equal, and
 * otherwise stores the value and raises a change through RaisePropertyChanged. No setter updates
 * any other field, so keeping the forms consistent falls to the callers.
 */
namespace MelriZa.Model.Dtos.Storage
{
    using System;
    using MelriZa.Enums;
    using MelriZa.Model.Dtos.Base;

    /// <summary>
    /// A parameter value as typed by the user (Value) and as used by the host (InternalValue),
    /// optionally bound to a global parameter (IsGlobal, GlobalValue). Name and IdValue come from
    /// BaseObject.
    /// </summary>
    [Serializable]
    public class ParameterData<T> : BaseObject
    {
        private ValueRequirement _requirement;

        private bool _isGlobal;

        private string _uiName;

        private T _value;

        private T _internalValue;

        private T _globalValue;

        private T _internalGlobalValue;

        private string _valueAsString;

        private string _lastValueAsString;

        public ValueRequirement Requirement
        {
            get => this._requirement;
            set
            {
                if (this._requirement == value)
                    return;

                this._requirement = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.Requirement);
            }
        }

        /// <summary>
        /// IsGlobal is only a flag; setting it does not swap GlobalValue into Value or back.
        /// </summary>
        public bool IsGlobal
        {
            get => this._isGlobal;
            set
            {
                if (this._isGlobal == value)
                    return;

                this._isGlobal = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.IsGlobal);
            }
        }

        public string UIName
        {
            get => this._uiName;
            set
            {
                if (string.Equals(this._uiName, value, StringComparison.Ordinal))
                    return;

                this._uiName = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.UIName);
            }
        }

        public T Value
        {
            get => this._value;
            set
            {
                // Equality goes through object.Equals, which boxes value types: for T = int, 5
                // over 5 raises nothing, and for T = double, NaN over NaN raises nothing either.
                if (Equals(this._value, value))
                    return;

                this._value = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.Value);
            }
        }

        public T InternalValue
        {
            get => this._internalValue;
            set
            {
                // InternalValue is a separate field. Writing Value 2500 leaves InternalValue at
                // whatever it held, so any conversion between the two has to happen before both
                // are set.
                if (Equals(this._internalValue, value))
                    return;

                this._internalValue = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.InternalValue);
            }
        }

        public T GlobalValue
        {
            get => this._globalValue;
            set
            {
                if (Equals(this._globalValue, value))
                    return;

                this._globalValue = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.GlobalValue);
            }
        }

        public T InternalGlobalValue
        {
            get => this._internalGlobalValue;
            set
            {
                if (Equals(this._internalGlobalValue, value))
                    return;

                this._internalGlobalValue = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.InternalGlobalValue);
            }
        }

        public string ValueAsString
        {
            get => this._valueAsString;
            set
            {
                // ValueAsString is neither parsed into nor produced from Value here; the text and
                // the typed value can disagree until a caller sets both.
                if (string.Equals(this._valueAsString, value, StringComparison.Ordinal))
                    return;

                this._valueAsString = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.ValueAsString);
            }
        }

        public string LastValueAsString
        {
            get => this._lastValueAsString;
            set
            {
                // LastValueAsString is its own slot, so a caller can keep the previous text while
                // ValueAsString changes; nothing here copies one into the other.
                if (string.Equals(this._lastValueAsString, value, StringComparison.Ordinal))
                    return;

                this._lastValueAsString = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.LastValueAsString);
            }
        }
    }
}
