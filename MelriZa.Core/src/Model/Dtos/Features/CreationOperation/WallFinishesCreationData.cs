/*
 * Extends the shared wall-creation settings with options for wall finishes: a finish mode, a
 * retrieval mode, thickness and computation-height parameters, a material name, a layer function
 * and two flags. It keeps no event of its own. Every setter reuses the protected OnPropertyChanged
 * inherited from WallsCreationData, so listeners subscribe once to the base PropertyChanged and
 * receive changes from both levels. Setters follow the base pattern of returning early on equal
 * values.
 */
namespace MelriZa.Model.Dtos.Features.CreationOperation
{
    using System;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.Host;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Features.Base;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// SerializableAttribute is not inherited, so it is repeated here. Without it, binary
    /// serialization of this type fails even though the base class is marked; with it, the base
    /// fields are written too.
    /// </summary>
    [Serializable]
    public class WallFinishesCreationData : WallsCreationData,
                                            IWallFinishesCreationData,
                                            IWallTargetSideOperationData
    {
        private WallFinishMode _mode;

        private CreationByRetrievalMode _creationByRetrievalMode;

        /// <summary>
        /// As with the base parameters, the setter compares with static Equals. An identical
        /// replacement object counts as unchanged only if the parameter type overrides Equals.
        /// </summary>
        private ParameterData<double> _layerThicknessParam;

        private ParameterData<double> _computationHeightParam;

        private string _materialName;

        private TLLayerFunction _layerFunction;

        private bool _isLockedLayerThickness;

        private bool _isTypeRenamingAllowed;

        public WallFinishMode Mode
        {
            get => this._mode;
            set
            {
                if (this._mode == value)
                    return;

                this._mode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Mode);
            }
        }

        /// <summary>
        /// This property and its field are declared again in WallsByLinesCreationData rather than
        /// in the base, so each derived type keeps its own value and notification.
        /// </summary>
        public CreationByRetrievalMode CreationByRetrievalMode
        {
            get => this._creationByRetrievalMode;
            set
            {
                if (this._creationByRetrievalMode == value)
                    return;

                this._creationByRetrievalMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CreationByRetrievalMode);
            }
        }

        public ParameterData<double> LayerThicknessParam
        {
            get => this._layerThicknessParam;
            set
            {
                if (Equals(this._layerThicknessParam, value))
                    return;

                this._layerThicknessParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LayerThicknessParam);
            }
        }

        public ParameterData<double> ComputationHeightParam
        {
            get => this._computationHeightParam;
            set
            {
                if (Equals(this._computationHeightParam, value))
                    return;

                this._computationHeightParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ComputationHeightParam);
            }
        }

        public string MaterialName
        {
            get => this._materialName;
            set
            {
                // Ordinal comparison makes a case-only rename, such as "Brick" to "brick", a
                // change that raises the event.
                if (string.Equals(this._materialName, value, StringComparison.Ordinal))
                    return;

                this._materialName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.MaterialName);
            }
        }

        public TLLayerFunction LayerFunction
        {
            get => this._layerFunction;
            set
            {
                if (this._layerFunction == value)
                    return;

                this._layerFunction = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LayerFunction);
            }
        }

        public bool IsLockedLayerThickness
        {
            get => this._isLockedLayerThickness;
            set
            {
                if (this._isLockedLayerThickness == value)
                    return;

                this._isLockedLayerThickness = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsLockedLayerThickness);
            }
        }

        public bool IsTypeRenamingAllowed
        {
            get => this._isTypeRenamingAllowed;
            set
            {
                if (this._isTypeRenamingAllowed == value)
                    return;

                this._isTypeRenamingAllowed = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsTypeRenamingAllowed);
            }
        }
    }
}
