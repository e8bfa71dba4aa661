/*
 * Holds the state of one filter condition row. It carries the parameter as entered and a second
 * name field, whether it is a type parameter, the Condition, an or-flag, whether the value is
 * typed, a ShowOperators flag, the picked and typed values, and the list of values to pick from.
 * Each of the ten setters compares, stores and then raises PropertyChanged, and none touches
 * another field. Changing ParameterName therefore leaves ValidParameterName and ParameterValues as
 * they were until a caller updates them.
 */
namespace MelriZa.Model.Dtos.Features.Filter
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using MelriZa.Enums;

    /// <summary>
    /// One parameter condition of the filter: the parameter (as typed and as found on the element
    /// or its type), the comparison and the wanted value, picked from the model's values or typed
    /// by the user.
    /// </summary>
    [Serializable]
    public class ParameterItem : INotifyPropertyChanged
    {
        private string _parameterName;

        /// <summary>
        /// Stored apart from ParameterName and never derived from it here; whatever fills it must
        /// keep the two consistent.
        /// </summary>
        private string _validParameterName;

        private bool _isTypeParameter;

        private Condition _condition;

        /// <summary>
        /// A plain stored flag: this class only keeps and reports it and does not combine
        /// conditions itself.
        /// </summary>
        private bool _isOrOperator;

        private bool _isValueUserInput;

        private bool _showOperators;

        /// <summary>
        /// Both value fields are kept at the same time. Setting IsValueUserInput clears neither, so
        /// switching back restores the earlier pick or typed text.
        /// </summary>
        private string _selectedParameterValue;

        private string _userInputValue;

        private ObservableCollection<string> _parameterValues;

        public string ParameterName
        {
            get => this._parameterName;
            set
            {
                if (string.Equals(this._parameterName, value, StringComparison.Ordinal))
                    return;

                this._parameterName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ParameterName);
            }
        }

        public string ValidParameterName
        {
            get => this._validParameterName;
            set
            {
                if (string.Equals(this._validParameterName, value, StringComparison.Ordinal))
                    return;

                this._validParameterName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ValidParameterName);
            }
        }

        public bool IsTypeParameter
        {
            get => this._isTypeParameter;
            set
            {
                if (this._isTypeParameter == value)
                    return;

                this._isTypeParameter = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsTypeParameter);
            }
        }

        public Condition Condition
        {
            get => this._condition;
            set
            {
                if (this._condition == value)
                    return;

                this._condition = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Condition);
            }
        }

        public bool IsOrOperator
        {
            get => this._isOrOperator;
            set
            {
                if (this._isOrOperator == value)
                    return;

                this._isOrOperator = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsOrOperator);
            }
        }

        public bool IsValueUserInput
        {
            get => this._isValueUserInput;
            set
            {
                if (this._isValueUserInput == value)
                    return;

                this._isValueUserInput = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsValueUserInput);
            }
        }

        public bool ShowOperators
        {
            get => this._showOperators;
            set
            {
                if (this._showOperators == value)
                    return;

                this._showOperators = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ShowOperators);
            }
        }

        public string SelectedParameterValue
        {
            get => this._selectedParameterValue;
            set
            {
                if (string.Equals(this._selectedParameterValue, value, StringComparison.Ordinal))
                    return;

                this._selectedParameterValue = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SelectedParameterValue);
            }
        }

        public string UserInputValue
        {
            get => this._userInputValue;
            set
            {
                // Every edit that changes the text raises the event. Going from "10" to "10.0"
                // counts as a change because the strings are compared ordinally, not as numbers.
                if (string.Equals(this._userInputValue, value, StringComparison.Ordinal))
                    return;

                this._userInputValue = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.UserInputValue);
            }
        }

        public ObservableCollection<string> ParameterValues
        {
            get => this._parameterValues;
            set
            {
                // object.Equals on an ObservableCollection compares references, so only a new
                // collection instance notifies through this property. Items added to the current
                // collection are reported only by its own CollectionChanged.
                if (Equals(this._parameterValues, value))
                    return;

                this._parameterValues = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ParameterValues);
            }
        }

        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of the serialized row, so a
        /// deserialized row starts with no handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The delegate is read once so that the null check and the call use the same instance
            // even if a handler unsubscribes on another thread.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
