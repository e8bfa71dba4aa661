/*
 * Holds the settings for a frame edit: which elements, which edition, the handling mode and two
 * offset parameters. Every real change is reported through PropertyChanged. All five setters
 * follow the same compare, store and raise order, and none of them touches another property. Any
 * dependency between HandlingMode and the offsets therefore has to be kept by the code that sets
 * them.
 */
namespace MelriZa.Model.Dtos.Features.EditionOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// Settings for editing frames (doors and windows).
    /// </summary>
    [Serializable]
    public class FramesEditionData : IFramesEditionData,
                                     IOperationData,
                                     INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private Edition _edition;

        private FrameHandlingMode _handlingMode;

        private ParameterData<double> _verticalOffsetParam;

        private ParameterData<double> _horizontalOffsetParam;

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

        public FrameHandlingMode HandlingMode
        {
            get => this._handlingMode;
            set
            {
                if (this._handlingMode == value)
                    return;

                this._handlingMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.HandlingMode);
            }
        }

        public ParameterData<double> VerticalOffsetParam
        {
            get => this._verticalOffsetParam;
            set
            {
                // object.Equals treats two nulls as equal and otherwise defers to ParameterData's
                // own Equals, so whether a new instance with equal content counts as a change
                // depends on that type. Changing a member of the current instance raises nothing
                // here.
                if (Equals(this._verticalOffsetParam, value))
                    return;

                this._verticalOffsetParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.VerticalOffsetParam);
            }
        }

        public ParameterData<double> HorizontalOffsetParam
        {
            get => this._horizontalOffsetParam;
            set
            {
                if (Equals(this._horizontalOffsetParam, value))
                    return;

                this._horizontalOffsetParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.HorizontalOffsetParam);
            }
        }

        /// <summary>
        /// The backing field stays out of serialization, so a deserialized copy starts with no
        /// subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Taken into a local so that the null check and the call see the same delegate even if
            // a handler unsubscribes concurrently.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
