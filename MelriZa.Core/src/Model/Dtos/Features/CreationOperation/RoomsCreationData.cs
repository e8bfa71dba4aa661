/*
 * Holds the settings for creating rooms: the kind of source elements and a name prefix. Each
 * setter raises PropertyChanged through OnPropertyChanged only when the stored value actually
 * changes. The event is not serialized, so a deserialized instance has no listeners until they
 * subscribe again.
 */
namespace MelriZa.Model.Dtos.Features.CreationOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.MainStructure;

    /// <summary>
    /// Settings for creating rooms.
    /// </summary>
    [Serializable]
    public class RoomsCreationData : IRoomsCreationData,
                                     IOperationData,
                                     INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private string _roomPrefix;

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

        public string RoomPrefix
        {
            get => this._roomPrefix;
            set
            {
                // Ordinal comparison makes "A" and "a" differ, and null and "" differ too, so
                // moving a prefix from null to empty raises the event.
                if (string.Equals(this._roomPrefix, value, StringComparison.Ordinal))
                    return;

                this._roomPrefix = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RoomPrefix);
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The local copy keeps the handler list from going null between the check and the
            // call.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
