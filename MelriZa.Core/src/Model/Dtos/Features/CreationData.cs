/*
 * Holds the creation view's choices as a serializable object that notifies bound views. Every
 * setter returns early when the new value equals the stored one, so PropertyChanged fires only on
 * a real change.
 */
namespace MelriZa.Model.Dtos.Features
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Enums.MainStructure;

    /// <summary>
    /// State of the creation view: the chosen creation and its source elements.
    /// </summary>
    [Serializable]
    public class CreationData : IMainControlData,
                                INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private Creation _creation;

        private ObservableCollection<SourceElements> _availableSourceElements;

        public SourceElements SourceElements
        {
            get => this._sourceElements;
            set
            {
                if (this._sourceElements == value)
                    return;

                this._sourceElements = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SourceElements);
            }
        }

        public Creation Creation
        {
            get => this._creation;
            set
            {
                if (this._creation == value)
                    return;

                this._creation = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Creation);
            }
        }

        public ObservableCollection<SourceElements> AvailableSourceElements
        {
            get => this._availableSourceElements;
            set
            {
                // ObservableCollection keeps object equality, so a different collection with the
                // same items still raises the event. Adding to or removing from the current
                // collection raises nothing through this property.
                if (Equals(this._availableSourceElements, value))
                    return;

                this._availableSourceElements = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AvailableSourceElements);
            }
        }

        /// <summary>
        /// Handlers are left out of serialization, so a deserialized instance starts with no
        /// subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local means a handler removed between the check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
