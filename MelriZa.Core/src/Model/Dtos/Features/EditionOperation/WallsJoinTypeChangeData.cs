/*
 * Keeps the choices for changing wall-end joins: the elements, the TLJoinType to apply and whether
 * to force it. Each choice is announced through PropertyChanged when it changes. JoinType and
 * ForceJoinType are set independently, so clearing ForceJoinType leaves the chosen JoinType as it
 * was.
 */
namespace MelriZa.Model.Dtos.Features.EditionOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.Host;
    using MelriZa.Enums.MainStructure;

    /// <summary>
    /// Settings for changing the join type at wall ends.
    /// </summary>
    [Serializable]
    public class WallsJoinTypeChangeData : IWallsJoinTypeChangeData,
                                           IOperationData,
                                           INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private TLJoinType _joinType;

        private bool _forceJoinType;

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

        public TLJoinType JoinType
        {
            get => this._joinType;
            set
            {
                // Comparing before storing means reselecting the current join type produces no
                // event. A different TLJoinType value is written first and then announced.
                if (this._joinType == value)
                    return;

                this._joinType = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.JoinType);
            }
        }

        public bool ForceJoinType
        {
            get => this._forceJoinType;
            set
            {
                // A bool has only two values, so this check lets through only a true-to-false or
                // false-to-true flip.
                if (this._forceJoinType == value)
                    return;

                this._forceJoinType = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ForceJoinType);
            }
        }

        /// <summary>
        /// Handlers are excluded from serialization through the field target, so a deserialized
        /// instance has no subscribers until new ones attach.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The local copy means a handler removed concurrently between the null check and the
            // call cannot cause a null dereference.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
