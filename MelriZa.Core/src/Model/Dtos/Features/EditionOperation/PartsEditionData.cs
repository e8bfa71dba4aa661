/*
 * Gathers every option for a parts edit: the source elements, the edition, the dividing-edge,
 * operation, selection and location modes, an offset parameter and two material names. Each real
 * change is announced through PropertyChanged. The mode and enum-typed properties are compared
 * with ==, the offset through object.Equals and the names ordinally. Each setter writes its field
 * before raising, so handlers read the new value. No setter updates another property.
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
    /// Settings for editing parts.
    /// </summary>
    [Serializable]
    public class PartsEditionData : IPartsEditionData,
                                    IOperationData,
                                    INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private Edition _edition;

        private DividingEdgeMode _dividingEdgeMode;

        private PartsOperationMode _operationMode;

        /// <summary>
        /// Backs SelectionMode even though its type is RetrievalMode; renaming one side alone would
        /// make the pair harder to follow.
        /// </summary>
        private RetrievalMode _selectionMode;

        private LocationMode _locationMode;

        private ParameterData<double> _offsetParam;

        private string _partMaterialName;

        private string _replacementMaterialName;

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

        public DividingEdgeMode DividingEdgeMode
        {
            get => this._dividingEdgeMode;
            set
            {
                if (this._dividingEdgeMode == value)
                    return;

                this._dividingEdgeMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DividingEdgeMode);
            }
        }

        public PartsOperationMode OperationMode
        {
            get => this._operationMode;
            set
            {
                if (this._operationMode == value)
                    return;

                this._operationMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.OperationMode);
            }
        }

        public RetrievalMode SelectionMode
        {
            get => this._selectionMode;
            set
            {
                if (this._selectionMode == value)
                    return;

                this._selectionMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SelectionMode);
            }
        }

        public LocationMode LocationMode
        {
            get => this._locationMode;
            set
            {
                if (this._locationMode == value)
                    return;

                this._locationMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocationMode);
            }
        }

        public ParameterData<double> OffsetParam
        {
            get => this._offsetParam;
            set
            {
                // object.Equals counts two nulls as equal and otherwise uses ParameterData's
                // Equals. A new instance that compares equal is not stored, so the old instance
                // stays referenced.
                if (Equals(this._offsetParam, value))
                    return;

                this._offsetParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.OffsetParam);
            }
        }

        public string PartMaterialName
        {
            get => this._partMaterialName;
            set
            {
                // Ordinal comparison is case-sensitive and ignores culture, so changing "Concrete"
                // to "concrete" raises the event. Null compared with null returns early and stays
                // silent.
                if (string.Equals(this._partMaterialName, value, StringComparison.Ordinal))
                    return;

                this._partMaterialName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PartMaterialName);
            }
        }

        public string ReplacementMaterialName
        {
            get => this._replacementMaterialName;
            set
            {
                // Independent of PartMaterialName: nothing here stops both names from being equal
                // or keeps them in step.
                if (string.Equals(this._replacementMaterialName, value, StringComparison.Ordinal))
                    return;

                this._replacementMaterialName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ReplacementMaterialName);
            }
        }

        /// <summary>
        /// Excluded from serialization because a delegate would carry its subscribers into the
        /// serialized graph; a deserialized copy has no handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Read once into a local so that a concurrent unsubscribe between the check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
