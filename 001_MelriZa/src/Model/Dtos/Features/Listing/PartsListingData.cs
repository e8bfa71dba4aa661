namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;

    /// <summary>
    /// Settings of the parts listing.
    /// </summary>
    [Serializable]
    public class PartsListingData : IListingData,
                                    INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private RetrievalMode _retrievalMode;

        private bool _makeLinkedModelsOptionAvailable;

        private bool _includeLinkedModels;

        private DividingCategoryMode _dividingCategoryMode;

        private string _dividingElementTypeName;

        private string _partMaterialName;

        private Edition _edition;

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

        public DividingCategoryMode DividingCategoryMode
        {
            get => this._dividingCategoryMode;
            set
            {
                if (this._dividingCategoryMode == value)
                    return;

                this._dividingCategoryMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DividingCategoryMode);
            }
        }

        public string DividingElementTypeName
        {
            get => this._dividingElementTypeName;
            set
            {
                if (string.Equals(this._dividingElementTypeName, value, StringComparison.Ordinal))
                    return;

                this._dividingElementTypeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DividingElementTypeName);
            }
        }

        public string PartMaterialName
        {
            get => this._partMaterialName;
            set
            {
                if (string.Equals(this._partMaterialName, value, StringComparison.Ordinal))
                    return;

                this._partMaterialName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PartMaterialName);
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
