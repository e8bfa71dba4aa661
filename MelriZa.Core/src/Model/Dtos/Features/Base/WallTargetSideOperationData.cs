using System;
using System.ComponentModel;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Model.Dtos.Features.Base
{
    /// <summary>
    /// Settings for a wall operation; every setter notifies listeners only when the value actually
    /// changes.
    /// </summary>
    public class WallTargetSideOperationData : IWallTargetSideOperationData
    {
        #region Data Members

        /// <summary>
        /// Target elements to be modified.
        /// </summary>
        private SourceElements sourceElements;

        /// <summary>
        /// Wall side to head on.
        /// </summary>
        private TargetSide? targetSide;

        /// <summary>
        /// Parameter, representing height, to which target elements should adapt.
        /// </summary>
        private ParameterData<double> computationHeightParam;

        /// <summary>
        /// Event that is fired when some property of the data object changes.
        /// </summary>
        [field: NonSerialized]
        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Target elements to be modified.
        /// </summary>
        public SourceElements SourceElements
        {
            get => sourceElements;
            set
            {
                // Assigning the current value raises no event.
                if (sourceElements == value) return;
                sourceElements = value;

                this.RaisePropertyChanged(PropertyChangedEventArgsCache.SourceElements);
            }
        }

        /// <summary>
        /// Wall side to head on.
        /// </summary>
        public TargetSide? TargetSide
        {
            get => targetSide;
            set
            {
                // Nullable comparison: null to null counts as unchanged.
                if (targetSide == value) return;
                targetSide = value;

                this.RaisePropertyChanged(PropertyChangedEventArgsCache.TargetSide);
            }
        }

        /// <summary>
        /// Parameter, representing height, to which target elements should adapt.
        /// </summary>
        public ParameterData<double> ComputationHeightParam
        {
            get => computationHeightParam;
            set
            {
                // Static Equals is null-safe and uses the parameter type's own equality, so
                // assigning an equal value raises nothing.
                if (Equals(computationHeightParam, value)) return;
                computationHeightParam = value;

                this.RaisePropertyChanged(PropertyChangedEventArgsCache.ComputationHeightParam);
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Event that is fired when some property of the data object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: Delegate.Combine builds a new delegate, and CompareExchange
            // stores it only if the field still holds the snapshot; otherwise the loop retries
            // with the newer value, so concurrent subscriptions are never lost.
            add
            {
                var propertyChangedHandler = propertyChanged;

                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = propertyChangedHandler;
                    var newPropertyChangedEventHandler = (PropertyChangedEventHandler) System.Delegate.Combine(propertyChangedEventHandler, value);
                    propertyChangedHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, newPropertyChangedEventHandler, propertyChangedEventHandler);
                }
                while (propertyChangedHandler != propertyChangedEventHandler);
            }
            // Same retry loop as add; removing a handler that is not subscribed leaves the list
            // unchanged.
            remove
            {
                var propertyChangedHandler = propertyChanged;

                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = propertyChangedHandler;
                    var removedPropertyChangedEventHandler = (PropertyChangedEventHandler) System.Delegate.Remove(propertyChangedEventHandler, value);
                    propertyChangedHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, removedPropertyChangedEventHandler, propertyChangedEventHandler);
                }
                while (propertyChangedHandler != propertyChangedEventHandler);
            }
        }

        /// <summary>
        /// Protected method that raises property changed event with given event arguments.
        /// </summary>
        /// <param name="eventArgs">The arguments for raised <see cref="PropertyChanged"/> event.</param>
        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional reads the field once, so a handler removed on another thread
            // after the check cannot cause a null dereference.
            propertyChanged?.Invoke(this, eventArgs);
        }

        #endregion
    }
}
