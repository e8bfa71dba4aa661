/*
 * Adds the solids operation choice, its permission flags and the listing settings on top of the
 * state inherited from InteractionCheckData. Every setter compares with the stored value and calls
 * the inherited OnPropertyChanged only on a change. It uses == for enums and flags, ordinal
 * comparison for the category name and object.Equals for the id collection. Because it does not
 * derive from ListingData, it declares its own RetrievalMode and MakeLinkedModelsOptionAvailable,
 * which ListingData supplies to the other listings.
 */
namespace MelriZa.Model.Dtos.Features
{
    using System;
    using System.Collections.Generic;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Features.Base;

    /// <summary>
    /// Settings shared by the solids listing and the solids operation: the interaction check comes
    /// from InteractionCheckData, the operation and the listing settings are added here.
    /// </summary>
    [Serializable]
    public class SolidsListingAndOperationData : InteractionCheckData,
                                                 ISolidsOperationData,
                                                 IListingData
    {
        /// <summary>
        /// Nothing here links Operation to the AllowPerform flags. Choosing an operation does not
        /// change them, and they can be set whatever the operation is.
        /// </summary>
        private SolidsOperation _operation;

        private bool _isJoinPermissionAllowed;

        private bool _isCutSplitFaces;

        /// <summary>
        /// RetrievalMode and InteractionRetrievalMode are separate fields. Setting one leaves the
        /// other unchanged, so the two can hold different values.
        /// </summary>
        private RetrievalMode _retrievalMode;

        private bool _makeLinkedModelsOptionAvailable;

        /// <summary>
        /// The five AllowPerform flags all default to false and are stored independently; turning
        /// one on notifies only its own property.
        /// </summary>
        private bool _allowPerformCut;

        private bool _allowPerformJoin;

        private bool _allowPerformRemoveCut;

        private bool _allowPerformSwitch;

        private bool _allowPerformUnjoin;

        private string _categoryName;

        private RetrievalMode _interactionRetrievalMode;

        /// <summary>
        /// Null until assigned. The setter uses object.Equals: the same reference, or both null,
        /// means no change. Otherwise the current collection's own Equals decides, which for
        /// List&lt;long&gt; and HashSet&lt;long&gt; is reference equality.
        /// </summary>
        private ICollection<long> _limitingIds;

        public SolidsOperation Operation
        {
            get => this._operation;
            set
            {
                if (this._operation == value)
                    return;

                this._operation = value;
                // OnPropertyChanged is inherited from InteractionCheckData; this class declares no
                // event of its own.
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Operation);
            }
        }

        public bool IsJoinPermissionAllowed
        {
            get => this._isJoinPermissionAllowed;
            set
            {
                // Stored independently of AllowPerformJoin, and the setters do not check one
                // against the other.
                if (this._isJoinPermissionAllowed == value)
                    return;

                this._isJoinPermissionAllowed = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsJoinPermissionAllowed);
            }
        }

        public bool IsCutSplitFaces
        {
            get => this._isCutSplitFaces;
            set
            {
                // Defaults to false, and assigning the same value again is silent.
                if (this._isCutSplitFaces == value)
                    return;

                this._isCutSplitFaces = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsCutSplitFaces);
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

        public bool AllowPerformCut
        {
            get => this._allowPerformCut;
            set
            {
                if (this._allowPerformCut == value)
                    return;

                this._allowPerformCut = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllowPerformCut);
            }
        }

        public bool AllowPerformJoin
        {
            get => this._allowPerformJoin;
            set
            {
                if (this._allowPerformJoin == value)
                    return;

                this._allowPerformJoin = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllowPerformJoin);
            }
        }

        public bool AllowPerformRemoveCut
        {
            get => this._allowPerformRemoveCut;
            set
            {
                if (this._allowPerformRemoveCut == value)
                    return;

                this._allowPerformRemoveCut = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllowPerformRemoveCut);
            }
        }

        public bool AllowPerformSwitch
        {
            get => this._allowPerformSwitch;
            set
            {
                if (this._allowPerformSwitch == value)
                    return;

                this._allowPerformSwitch = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllowPerformSwitch);
            }
        }

        public bool AllowPerformUnjoin
        {
            get => this._allowPerformUnjoin;
            set
            {
                if (this._allowPerformUnjoin == value)
                    return;

                this._allowPerformUnjoin = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllowPerformUnjoin);
            }
        }

        public string CategoryName
        {
            get => this._categoryName;
            set
            {
                // The comparison is ordinal, so a category name that differs only in letter case
                // is a change and notifies.
                if (string.Equals(this._categoryName, value, StringComparison.Ordinal))
                    return;

                this._categoryName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CategoryName);
            }
        }

        public RetrievalMode InteractionRetrievalMode
        {
            get => this._interactionRetrievalMode;
            set
            {
                if (this._interactionRetrievalMode == value)
                    return;

                // The field is written before the event, so handlers that read
                // InteractionRetrievalMode see the new mode.
                this._interactionRetrievalMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InteractionRetrievalMode);
            }
        }

        public ICollection<long> LimitingIds
        {
            get => this._limitingIds;
            set
            {
                // Editing the assigned collection in place raises nothing here, because the
                // property keeps the same reference. Assign a new collection to notify LimitingIds
                // listeners.
                if (Equals(this._limitingIds, value))
                    return;

                this._limitingIds = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LimitingIds);
            }
        }
    }
}
