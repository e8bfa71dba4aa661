/*
 * Keeps the whole filter view state as bindable properties: item collections per category, family,
 * type and parameter, matching name lists, the ids to send, and a few option flags. Every setter
 * except SourceElements compares the new value with the stored one and calls OnPropertyChanged
 * only on a change, so a binding gets one notification per real change. Collections start null.
 * Because their setters compare references, in-place edits reach listeners only through each
 * collection's own CollectionChanged event.
 */
namespace MelriZa.Model.Dtos.Features
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Enums;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Model.Dtos.Features.Filter;

    /// <summary>
    /// State of the filter view: the items grouped by category, family and type, the parameter
    /// conditions, and the ids to send to another view.
    /// </summary>
    [Serializable]
    public class FilterData<T> : IMainControlData, INotifyPropertyChanged
    {
        /// <summary>
        /// The filter view reads elements of every kind, so nothing sets this beyond its default.
        /// </summary>
        public SourceElements SourceElements { get; set; }

        /// <summary>
        /// Each collection field is set only through its own property, and no setter here rebuilds
        /// or clears another. The items and their name lists stay in step only if whoever assigns
        /// them keeps them so.
        /// </summary>
        private ObservableCollection<CategoryItem<T>> _categoryItems;

        private ObservableCollection<FamilyItem<T>> _familyItems;

        private ObservableCollection<TypeItem<T>> _typeItems;

        private ObservableCollection<ParameterItem> _parameterItems;

        private ObservableCollection<string> _categoryNames;

        private ObservableCollection<string> _familyNames;

        private ObservableCollection<string> _typeNames;

        private ObservableCollection<string> _parameterNames;

        /// <summary>
        /// Null until assigned, so readers of the ids have to handle the unset case as well as an
        /// empty collection.
        /// </summary>
        private ObservableCollection<string> _idsToSend;

        /// <summary>
        /// Both flags default to false. Each setter returns early on an equal value, so setting
        /// true twice raises a single notification.
        /// </summary>
        private bool _includeLinkedModels;

        private bool _mustIncludeSubCategories;

        /// <summary>
        /// The enum is compared with ==, so reassigning the current member does nothing and raises
        /// no notification.
        /// </summary>
        private ListInteraction _listInteraction;

        private string _sendItemsToolTip;

        public ObservableCollection<CategoryItem<T>> CategoryItems
        {
            get => this._categoryItems;
            set
            {
                // object.Equals returns true for the same instance or when both are null.
                // Assigning a new collection with identical contents still raises CategoryItems,
                // while assigning the same instance raises nothing.
                if (Equals(this._categoryItems, value))
                    return;

                this._categoryItems = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CategoryItems);
            }
        }

        public ObservableCollection<FamilyItem<T>> FamilyItems
        {
            get => this._familyItems;
            set
            {
                if (Equals(this._familyItems, value))
                    return;

                this._familyItems = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.FamilyItems);
            }
        }

        public ObservableCollection<TypeItem<T>> TypeItems
        {
            get => this._typeItems;
            set
            {
                if (Equals(this._typeItems, value))
                    return;

                this._typeItems = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeItems);
            }
        }

        public ObservableCollection<ParameterItem> ParameterItems
        {
            get => this._parameterItems;
            set
            {
                if (Equals(this._parameterItems, value))
                    return;

                this._parameterItems = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ParameterItems);
            }
        }

        public ObservableCollection<string> CategoryNames
        {
            get => this._categoryNames;
            set
            {
                if (Equals(this._categoryNames, value))
                    return;

                this._categoryNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CategoryNames);
            }
        }

        public ObservableCollection<string> FamilyNames
        {
            get => this._familyNames;
            set
            {
                if (Equals(this._familyNames, value))
                    return;

                this._familyNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.FamilyNames);
            }
        }

        public ObservableCollection<string> TypeNames
        {
            get => this._typeNames;
            set
            {
                if (Equals(this._typeNames, value))
                    return;

                this._typeNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeNames);
            }
        }

        public ObservableCollection<string> ParameterNames
        {
            get => this._parameterNames;
            set
            {
                if (Equals(this._parameterNames, value))
                    return;

                this._parameterNames = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ParameterNames);
            }
        }

        public ObservableCollection<string> IdsToSend
        {
            get => this._idsToSend;
            set
            {
                // Replacing the ids collection notifies bound views. Editing the assigned
                // ObservableCollection in place notifies only through its own CollectionChanged.
                if (Equals(this._idsToSend, value))
                    return;

                this._idsToSend = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IdsToSend);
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

        public bool MustIncludeSubCategories
        {
            get => this._mustIncludeSubCategories;
            set
            {
                if (this._mustIncludeSubCategories == value)
                    return;

                this._mustIncludeSubCategories = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.MustIncludeSubCategories);
            }
        }

        public ListInteraction ListInteraction
        {
            get => this._listInteraction;
            set
            {
                if (this._listInteraction == value)
                    return;

                this._listInteraction = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ListInteraction);
            }
        }

        public string SendItemsToolTip
        {
            get => this._sendItemsToolTip;
            set
            {
                // The comparison is ordinal: a tooltip that differs only in letter case counts as
                // a change and notifies, while null to null does not.
                if (string.Equals(this._sendItemsToolTip, value, StringComparison.Ordinal))
                    return;

                this._sendItemsToolTip = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SendItemsToolTip);
            }
        }

        /// <summary>
        /// Excluded from binary serialization, so subscribers such as bound views are not written
        /// out. After deserialization the event is null until something subscribes again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the check and the call cannot turn into a null invocation.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
