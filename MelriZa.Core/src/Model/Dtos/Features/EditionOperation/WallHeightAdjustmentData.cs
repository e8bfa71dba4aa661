/*
 * Holds the options for fitting wall heights: the source elements, the dividing-edge mode and a
 * type name. Each option is reported through PropertyChanged after it is stored. The three setters
 * share one pattern: drop an equal value, write the field, then raise. None of them changes
 * another property, so keeping the mode and the type name consistent is left to callers.
 */
namespace MelriZa.Model.Dtos.Features.EditionOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;

    /// <summary>
    /// Settings for adjusting wall heights to dividing elements.
    /// </summary>
    [Serializable]
    public class WallHeightAdjustmentData : IWallHeightAdjustmentData,
                                            IOperationData,
                                            INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private DividingEdgeMode _dividingEdgeMode;

        private string _typeName;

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

        public DividingEdgeMode DividingEdgeMode
        {
            get => this._dividingEdgeMode;
            set
            {
                // Comparing with == before the write keeps a repeated selection of the same mode
                // from producing a notification.
                if (this._dividingEdgeMode == value)
                    return;

                this._dividingEdgeMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DividingEdgeMode);
            }
        }

        public string TypeName
        {
            get => this._typeName;
            set
            {
                // TypeName is matched ordinally, so "Generic 200" and "generic 200" are different
                // values, and switching between them notifies. Null is equal only to null.
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }

        /// <summary>
        /// The delegate field is not serialized, so subscribers are not written out and a
        /// deserialized instance starts unsubscribed.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Reading the event once into a local keeps the check and the invocation on the same
            // delegate under concurrent unsubscription.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
