using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MelriZa.Model.Dtos.Base
{
    /// <summary>
    /// Base record for model elements; setters raise PropertyChanged only on a real change, except
    /// Uid, which notifies nobody.
    /// </summary>
    public class BaseObject : INotifyPropertyChanged
    {
        #region Data members

        /// <summary>
        /// Backing field for the <see cref="Name"/> property.
        /// </summary>
        private string name;

        /// <summary>
        /// Backing field for the <see cref="IdValue"/> property.
        /// </summary>
        private long idValue;

        /// <summary>
        /// Backing field for the <see cref="RelatedIds"/> property.
        /// </summary>
        private HashSet<long> relatedIds;

        /// <summary>
        /// Event that is fired when some property of the data object changes.
        /// </summary>
        [field: NonSerialized]
        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Representation name of an instance.
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                // Ordinal, null-safe comparison; a null and an empty name are treated as
                // different.
                if (string.Equals(name, value)) return;
                name = value;

                this.RaisePropertyChanged(PropertyChangedEventArgsCache.Name);
            }
        }

        /// <summary>
        /// Unique identifier.
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Single integer representation of the identifier.
        /// </summary>
        public long IdValue
        {
            get => idValue;
            set
            {
                // Raises the event only when the id actually changes.
                if (idValue == value) return;
                idValue = value;

                this.RaisePropertyChanged(PropertyChangedEventArgsCache.IdValue);
            }
        }

        /// <summary>
        /// Collection of identifiers that are related to current element.
        /// </summary>
        public HashSet<long> RelatedIds
        {
            get => relatedIds;
            set
            {
                // HashSet does not override Equals, so this compares references: a new set with
                // the same ids still raises the event, and adding or removing ids in the existing
                // set raises nothing.
                if (Equals(relatedIds, value)) return;
                relatedIds = value;

                this.RaisePropertyChanged(PropertyChangedEventArgsCache.RelatedIds);
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Event that is fired when some property of the data object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: retry until CompareExchange swaps in the combined delegate
            // against an unchanged snapshot, so handlers added concurrently are not dropped.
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
            // Same retry loop for removal; unknown handlers leave the list as it is.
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
            // Reading the field once through ?. keeps a concurrent last unsubscribe from causing a
            // null dereference.
            propertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Raises the property changed event for the named property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) => RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Raises the property changed event for the calling property.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));

        #endregion
    }
}
