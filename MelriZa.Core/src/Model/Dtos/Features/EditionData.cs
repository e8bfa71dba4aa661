/*
 * Holds the edition view's current choice of source elements and edition together with the two
 * collections they are picked from, and notifies listeners through PropertyChanged whenever one of
 * the four properties receives a different value. Each setter compares, stores and then raises, so
 * handlers read the new value, and reassigning the current value stays silent. The class is
 * Serializable, but the event's backing field is not, so subscribers stay out of the serialized
 * graph.
 */
namespace MelriZa.Model.Dtos.Features
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Enums.MainStructure;

    /// <summary>
    /// State of the edition view: the chosen edition and its source elements.
    /// </summary>
    [Serializable]
    public class EditionData : IMainControlData,
                               INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private Edition _edition;

        private ObservableCollection<SourceElements> _availableSourceElements;

        private ObservableCollection<Edition> _availableEditions;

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

        public Edition Edition
        {
            get => this._edition;
            set
            {
                if (this._edition == value)
                    return;

                this._edition = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Edition);
            }
        }

        public ObservableCollection<SourceElements> AvailableSourceElements
        {
            get => this._availableSourceElements;
            set
            {
                // object.Equals on an ObservableCollection compares references, so assigning a
                // different collection with the same items still raises the event. Adding or
                // removing items in the current collection raises nothing here; those changes
                // surface only through the collection's own CollectionChanged.
                if (Equals(this._availableSourceElements, value))
                    return;

                this._availableSourceElements = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AvailableSourceElements);
            }
        }

        public ObservableCollection<Edition> AvailableEditions
        {
            get => this._availableEditions;
            set
            {
                if (Equals(this._availableEditions, value))
                    return;

                this._availableEditions = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AvailableEditions);
            }
        }

        /// <summary>
        /// Serializing a delegate would serialize its target objects too, so the backing field is
        /// excluded. After deserialization the event is null until someone subscribes again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a null dereference.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
