/*
 * Carries the single source-elements choice for a floor merge and raises PropertyChanged only when
 * it changes to a different value.
 */
namespace MelriZa.Model.Dtos.Features.EditionOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.MainStructure;

    /// <summary>
    /// Settings for merging floors.
    /// </summary>
    [Serializable]
    public class FloorsMergenceData : IOperationData,
                                      INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        public SourceElements SourceElements
        {
            get => this._sourceElements;
            set
            {
                // The check runs before the field is written, so handlers fire only on a real
                // change and read the new value through the getter.
                if (this._sourceElements == value)
                    return;

                this._sourceElements = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SourceElements);
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            // Handlers run synchronously inside the setter, so an exception from one leaves the
            // new value stored and propagates to whoever assigned it.
            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
