namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;

    /// <summary>
    /// Settings of the lines listing; IsCADMode lists lines of an imported drawing.
    /// </summary>
    [Serializable]
    public class LinesListingData : IListingData,
                                    INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private RetrievalMode _retrievalMode;

        private bool _makeLinkedModelsOptionAvailable;

        private bool _includeLinkedModels;

        private bool _isCADMode;

        private string _linesSourceName;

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

        public RetrievalMode RetrievalMode
        {
            get => this._retrievalMode;
            set
            {
                if (this._retrievalMode == value)
                    return;

                this._retrievalMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RetrievalMode);
            }
        }

        public bool MakeLinkedModelsOptionAvailable
        {
            get => this._makeLinkedModelsOptionAvailable;
            set
            {
                if (this._makeLinkedModelsOptionAvailable == value)
                    return;

                this._makeLinkedModelsOptionAvailable = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.MakeLinkedModelsOptionAvailable);
            }
        }

        public bool IncludeLinkedModels
        {
            get => this._includeLinkedModels;
            set
            {
                if (this._includeLinkedModels == value)
                    return;

                this._includeLinkedModels = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IncludeLinkedModels);
            }
        }

        public bool IsCADMode
        {
            get => this._isCADMode;
            set
            {
                if (this._isCADMode == value)
                    return;

                this._isCADMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsCADMode);
            }
        }

        public string LinesSourceName
        {
            get => this._linesSourceName;
            set
            {
                if (string.Equals(this._linesSourceName, value, StringComparison.Ordinal))
                    return;

                this._linesSourceName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LinesSourceName);
            }
        }

        /// <summary>
        /// The event is not serialized, so a deserialized instance starts with no handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
