/*
 * Carries the options for converting lines: which elements to take and the LineType to turn them
 * into. PropertyChanged is raised after each real change, so listeners see the stored value.
 */
namespace MelriZa.Model.Dtos.Features.EditionOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums;
    using MelriZa.Enums.MainStructure;

    /// <summary>
    /// Settings for converting lines to another line type.
    /// </summary>
    [Serializable]
    public class LinesConversionData : ILinesConversionData,
                                       IOperationData,
                                       INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private LineType _lineType;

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

        public LineType LineType
        {
            get => this._lineType;
            set
            {
                // Assigning the current LineType again returns before the store, so a UI that
                // writes back an unchanged selection causes no notification.
                if (this._lineType == value)
                    return;

                this._lineType = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LineType);
            }
        }

        /// <summary>
        /// Serializing a delegate would serialize the objects it points at as well, so the handlers
        /// are excluded through the field target.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The local copy keeps the null check and the invocation on the same delegate if a
            // subscriber is removed in between.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
