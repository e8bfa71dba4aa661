/*
 * Gathers the names and global parameters read from the model into one notifying object, in three
 * groups. The first is observable name lists for each kind of type, material, level and source.
 * The second is two plain lists of integer and length global parameters. The third is two flags
 * saying whether each kind of global exists. Every setter replaces the whole reference and raises
 * PropertyChanged only when the new value differs by Equals. Nothing here fills, sorts,
 * deduplicates or cross-checks the lists. Every field is null until a caller assigns it, so
 * consumers must allow for null collections.
 */
namespace MelriZa.Model.Dtos.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// Names and global parameters collected from the model, offered in the views' drop-down lists.
    /// </summary>
    [Serializable]
    public class ParametersStorage : INotifyPropertyChanged
    {
        /// <summary>
        /// Name lists are ObservableCollection&lt;string&gt;, so bound lists can follow in-place
        /// Add and Remove through CollectionChanged, which this class does not relay as
        /// PropertyChanged.
        /// </summary>
        private ObservableCollection<string> _allIntGlobalParameterNames;

        private ObservableCollection<string> _allLengthGlobalParameterNames;

        private ObservableCollection<string> _categoryNames;

        private ObservableCollection<string> _instancedBoundaryTypeNames;

        private ObservableCollection<string> _instancedDividingElementTypeNames;

        private ObservableCollection<string> _instancedFloorTypeNames;

        private ObservableCollection<string> _instancedFrameTypeNames;

        private ObservableCollection<string> _instancedLocalPartMaterialNames;

        private ObservableCollection<string> _instancedWallTypeNames;

        private ObservableCollection<string> _linesSourceNames;

        private ObservableCollection<string> _localCeilingTypeNames;

        private ObservableCollection<string> _localDoorTypeNames;

        private ObservableCollection<string> _localFloorTypeNames;

        private ObservableCollection<string> _localFrameTypeNames;

        private ObservableCollection<string> _localMaterialNames;

        private ObservableCollection<string> _localProfileTypeNames;

        private ObservableCollection<string> _localTopLevelNames;

        private ObservableCollection<string> _localWallTypeNames;

        private ObservableCollection<string> _localWindowTypeNames;

        private ObservableCollection<string> _referenceRoomLevelNames;

        private ObservableCollection<string> _roomLevelNames;

        /// <summary>
        /// The parameter lists are plain List&lt;T&gt;: adding to or removing from them raises
        /// nothing anywhere, so only assigning a new list notifies.
        /// </summary>
        private List<ParameterData<int>> _allIntGlobalParameters;

        private List<ParameterData<double>> _allLengthGlobalParameters;

        /// <summary>
        /// The two flags are stored apart from the lists and nothing sets them from the list
        /// counts. A caller assigning AllIntGlobalParameters with three items must also set
        /// AreThereIntGlobalParameters to true for the two to agree.
        /// </summary>
        private bool _areThereIntGlobalParameters;

        private bool _areThereLengthGlobalParameters;

        public ObservableCollection<string> AllIntGlobalParameterNames
        {
            get => this._allIntGlobalParameterNames;
            set
            {
                // ObservableCollection<T> does not override Equals, so this compares references. A
                // new collection holding the same names still raises AllIntGlobalParameterNames,
                // while the same instance assigned again raises nothing.
                if (Equals(this._allIntGlobalParameterNames, value))
                    return;

                this._allIntGlobalParameterNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllIntGlobalParameterNames);
            }
        }

        public ObservableCollection<string> AllLengthGlobalParameterNames
        {
            get => this._allLengthGlobalParameterNames;
            set
            {
                // The length names list is not derived from AllLengthGlobalParameters; the two can
                // hold different sets of names if only one is replaced.
                if (Equals(this._allLengthGlobalParameterNames, value))
                    return;

                this._allLengthGlobalParameterNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllLengthGlobalParameterNames);
            }
        }

        public ObservableCollection<string> CategoryNames
        {
            get => this._categoryNames;
            set
            {
                // Assigning null over a list raises the change, and null over null is a no-op,
                // since object.Equals treats two nulls as equal.
                if (Equals(this._categoryNames, value))
                    return;

                this._categoryNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CategoryNames);
            }
        }

        public ObservableCollection<string> InstancedBoundaryTypeNames
        {
            get => this._instancedBoundaryTypeNames;
            set
            {
                // Instanced lists are kept apart from the matching Local lists; the same name can
                // appear in both, and neither setter looks at the other.
                if (Equals(this._instancedBoundaryTypeNames, value))
                    return;

                this._instancedBoundaryTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InstancedBoundaryTypeNames);
            }
        }

        public ObservableCollection<string> InstancedDividingElementTypeNames
        {
            get => this._instancedDividingElementTypeNames;
            set
            {
                // Duplicates are allowed: the collection keeps whatever names are added, in the
                // order they were added.
                if (Equals(this._instancedDividingElementTypeNames, value))
                    return;

                this._instancedDividingElementTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InstancedDividingElementTypeNames);
            }
        }

        public ObservableCollection<string> InstancedFloorTypeNames
        {
            get => this._instancedFloorTypeNames;
            set
            {
                // Replacing the collection object hands listeners a new instance. Adding to the
                // current instance keeps the same reference and only raises CollectionChanged.
                if (Equals(this._instancedFloorTypeNames, value))
                    return;

                this._instancedFloorTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InstancedFloorTypeNames);
            }
        }

        public ObservableCollection<string> InstancedFrameTypeNames
        {
            get => this._instancedFrameTypeNames;
            set
            {
                if (Equals(this._instancedFrameTypeNames, value))
                    return;

                this._instancedFrameTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InstancedFrameTypeNames);
            }
        }

        public ObservableCollection<string> InstancedLocalPartMaterialNames
        {
            get => this._instancedLocalPartMaterialNames;
            set
            {
                // Stored apart from LocalMaterialNames; nothing keeps the two lists in step.
                if (Equals(this._instancedLocalPartMaterialNames, value))
                    return;

                this._instancedLocalPartMaterialNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InstancedLocalPartMaterialNames);
            }
        }

        public ObservableCollection<string> InstancedWallTypeNames
        {
            get => this._instancedWallTypeNames;
            set
            {
                // XpressData's WallTypeName and ExternalWallTypeName are plain strings; neither
                // this list nor LocalWallTypeNames is used to check them.
                if (Equals(this._instancedWallTypeNames, value))
                    return;

                this._instancedWallTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InstancedWallTypeNames);
            }
        }

        public ObservableCollection<string> LinesSourceNames
        {
            get => this._linesSourceNames;
            set
            {
                // Clearing the current collection in place empties bound lists without raising
                // LinesSourceNames, because the reference stays the same.
                if (Equals(this._linesSourceNames, value))
                    return;

                this._linesSourceNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LinesSourceNames);
            }
        }

        public ObservableCollection<string> LocalCeilingTypeNames
        {
            get => this._localCeilingTypeNames;
            set
            {
                if (Equals(this._localCeilingTypeNames, value))
                    return;

                this._localCeilingTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalCeilingTypeNames);
            }
        }

        public ObservableCollection<string> LocalDoorTypeNames
        {
            get => this._localDoorTypeNames;
            set
            {
                // Door and window type names live in separate collections; replacing one leaves
                // the other as it was.
                if (Equals(this._localDoorTypeNames, value))
                    return;

                this._localDoorTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalDoorTypeNames);
            }
        }

        public ObservableCollection<string> LocalFloorTypeNames
        {
            get => this._localFloorTypeNames;
            set
            {
                if (Equals(this._localFloorTypeNames, value))
                    return;

                this._localFloorTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalFloorTypeNames);
            }
        }

        public ObservableCollection<string> LocalFrameTypeNames
        {
            get => this._localFrameTypeNames;
            set
            {
                if (Equals(this._localFrameTypeNames, value))
                    return;

                this._localFrameTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalFrameTypeNames);
            }
        }

        public ObservableCollection<string> LocalMaterialNames
        {
            get => this._localMaterialNames;
            set
            {
                // XpressData.ExternalMaterialName is a separate string, and nothing re-checks it
                // when this list is replaced.
                if (Equals(this._localMaterialNames, value))
                    return;

                this._localMaterialNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalMaterialNames);
            }
        }

        public ObservableCollection<string> LocalProfileTypeNames
        {
            get => this._localProfileTypeNames;
            set
            {
                if (Equals(this._localProfileTypeNames, value))
                    return;

                this._localProfileTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalProfileTypeNames);
            }
        }

        public ObservableCollection<string> LocalTopLevelNames
        {
            get => this._localTopLevelNames;
            set
            {
                // Replacing this list does not clear choices made from the old one elsewhere; a
                // stale level name can outlive its removal here.
                if (Equals(this._localTopLevelNames, value))
                    return;

                this._localTopLevelNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalTopLevelNames);
            }
        }

        public ObservableCollection<string> LocalWallTypeNames
        {
            get => this._localWallTypeNames;
            set
            {
                if (Equals(this._localWallTypeNames, value))
                    return;

                this._localWallTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalWallTypeNames);
            }
        }

        public ObservableCollection<string> LocalWindowTypeNames
        {
            get => this._localWindowTypeNames;
            set
            {
                if (Equals(this._localWindowTypeNames, value))
                    return;

                this._localWindowTypeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocalWindowTypeNames);
            }
        }

        public ObservableCollection<string> ReferenceRoomLevelNames
        {
            get => this._referenceRoomLevelNames;
            set
            {
                // ReferenceRoomLevelNames and RoomLevelNames are two independent collections;
                // filling one never fills the other.
                if (Equals(this._referenceRoomLevelNames, value))
                    return;

                this._referenceRoomLevelNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ReferenceRoomLevelNames);
            }
        }

        public ObservableCollection<string> RoomLevelNames
        {
            get => this._roomLevelNames;
            set
            {
                // XpressData.RoomLevelName is not checked against this collection when either one
                // changes.
                if (Equals(this._roomLevelNames, value))
                    return;

                this._roomLevelNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RoomLevelNames);
            }
        }

        public List<ParameterData<int>> AllIntGlobalParameters
        {
            get => this._allIntGlobalParameters;
            set
            {
                // List<T> also uses reference equality, so replacing it with a copy of the same
                // parameters still raises AllIntGlobalParameters.
                if (Equals(this._allIntGlobalParameters, value))
                    return;

                this._allIntGlobalParameters = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllIntGlobalParameters);
            }
        }

        public List<ParameterData<double>> AllLengthGlobalParameters
        {
            get => this._allLengthGlobalParameters;
            set
            {
                // Entries are ParameterData<double>, the same type as XpressData's thickness and
                // elevation parameters. An entry's Value can change through its own notification
                // without this setter running.
                if (Equals(this._allLengthGlobalParameters, value))
                    return;

                this._allLengthGlobalParameters = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AllLengthGlobalParameters);
            }
        }

        public bool AreThereIntGlobalParameters
        {
            get => this._areThereIntGlobalParameters;
            set
            {
                // A bool flip raises; setting true over true does nothing.
                if (this._areThereIntGlobalParameters == value)
                    return;

                this._areThereIntGlobalParameters = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AreThereIntGlobalParameters);
            }
        }

        public bool AreThereLengthGlobalParameters
        {
            get => this._areThereLengthGlobalParameters;
            set
            {
                if (this._areThereLengthGlobalParameters == value)
                    return;

                this._areThereLengthGlobalParameters = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AreThereLengthGlobalParameters);
            }
        }

        /// <summary>
        /// Excluded from serialization so saving the storage does not write its subscribers along
        /// with the lists.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The handler is read once into a local, so an unsubscribe racing with this call
            // cannot null it between the check and the invoke.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
