/*
 * Base class for every listing's settings: it owns the change notification and four shared
 * settings. Subclasses add their own properties, which call the protected OnPropertyChanged with
 * an args object from PropertyChangedEventArgsCache. Each setter returns early when the value
 * equals the stored one, so listeners get one event per real change.
 */
namespace MelriZa.Model.Dtos.Features.Listing
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;

    /// <summary>
    /// Settings every listing has: where its elements come from and how they are retrieved.
    /// </summary>
    [Serializable]
    public abstract class ListingData : IListingData,
                                        INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private RetrievalMode _retrievalMode;

        /// <summary>
        /// The setters here do not couple this flag to IncludeLinkedModels, so either can be set
        /// regardless of the other.
        /// </summary>
        private bool _makeLinkedModelsOptionAvailable;

        private bool _includeLinkedModels;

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

        /// <summary>
        /// Only the delegate field is marked NonSerialized, so a serialized listing keeps its
        /// settings but drops its subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so that subclasses can raise events for their own properties. The local copy
        /// stops a handler removed between the check and the call from causing a null invocation.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
