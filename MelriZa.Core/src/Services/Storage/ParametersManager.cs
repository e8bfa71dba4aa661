/*
 * Keeps a ParametersStorage of global length and integer parameters and many name collections, and
 * uses the global lists to bind individual parameters to a global value. The constructor and
 * ResetStatus fill every collection with new empty instances, and UpdateGlobalParameters refills
 * the two global lists from the app's retriever. SeGlobalParameterData depends on that refill: it
 * looks the parameter up by UIName in those lists and keeps it global only if some global value
 * meets its requirement. It falls back to SetFirstValidParameterValue, and shows a failure dialog
 * when no global value qualifies.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Utils;

namespace MelriZa.Services.Storage
{
    /// <summary>
    /// Created to manage default parameters pulled from the system
    /// </summary>
    public class ParametersManager
    {
        /// <summary>
        /// The storage for automatical application parameter values
        /// </summary>
        public ParametersStorage Storage { get; set; }

        /// <summary>
        /// Supplies the Retriever used by UpdateGlobalParameters and the DialogLauncher used when
        /// no global value meets a requirement.
        /// </summary>
        private readonly IApp app;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public ParametersManager(IApp app)
        {
            this.app = app;
            Storage = new ParametersStorage();
            // Collections are created here so every Storage list is non-null before the first
            // UpdateGlobalParameters call.
            InitializeCollections();
        }

        /// <summary>
        /// Resets all automatic parameter statuses
        /// </summary>
        public void ResetStatus()
        {
            // New instances replace the old collections instead of clearing them, so code still
            // holding the previous instances keeps their contents.
            InitializeCollections();
        }

        /// <summary>
        /// Sets the length and int global parameters and their names
        /// </summary>
        public void UpdateGlobalParameters()
        {
            (List<ParameterData<double>> doubles, List<ParameterData<int>> ints) parameters = app.Retriever.GetAllLengthAndIntGlobalParamaters();

            Storage.AllLengthGlobalParameters = parameters.doubles;
            // Names are projected from the list in the same order, so index i of the names matches
            // index i of the parameters.
            Storage.AllLengthGlobalParameterNames = new ObservableCollection<string>(Storage.AllLengthGlobalParameters.Select(g => g.UIName));

            Storage.AllIntGlobalParameters = parameters.ints;
            Storage.AllIntGlobalParameterNames = new ObservableCollection<string>(Storage.AllIntGlobalParameters.Select(g => g.UIName));

            // Each flag is true only when at least one name was retrieved, so empty lists give
            // false.
            Storage.AreThereLengthGlobalParameters = Storage.AllLengthGlobalParameterNames?.Count > 0;
            Storage.AreThereIntGlobalParameters = Storage.AllIntGlobalParameterNames?.Count > 0;
        }

        /// <summary>
        /// Utility method that checks if the parameter is setup as Global, and sets
        /// the GlobalValue and the current SetupValue as the current Global value.
        /// </summary>
        public void SeGlobalParameterData<T>(ParameterData<T> paramData)
        {
            // Non-global parameters, and global ones whose UIName is not found, get null here;
            // integer parameters search the int list and all others the length list.
            ParameterData<T> corresponding = paramData.IsGlobal ? paramData is ParameterData<int> ? ParameterDataUtils.GetParameterByUIName(Storage.AllIntGlobalParameters, paramData.UIName) as ParameterData<T> : ParameterDataUtils.GetParameterByUIName(Storage.AllLengthGlobalParameters, paramData.UIName) as ParameterData<T> : null;

            bool isValidatedByRequirement = false;
            // Null is passed to TryParse when no match was found, so parsing fails and the
            // parameter ends up non-global below.
            if (double.TryParse(corresponding?.GlobalValue?.ToString(), out double _result))
            {
                if (_result.CheckRequirement(paramData.Requirement))
                {
                    // The named global meets the requirement, so its data is copied across with
                    // CopyParameterData and the parameter stays global.
                    ParameterDataUtils.CopyParameterData(paramData, corresponding, false);
                    isValidatedByRequirement = true;
                }
                else
                {
                    // The named global fails the requirement, so the first global in list order
                    // that passes is taken, which also changes the parameter's UIName.
                    isValidatedByRequirement = SetFirstValidParameterValue(ref paramData);
                    if (!isValidatedByRequirement)
                    {
                        // The failure dialog shows only when no global passes; a null app or
                        // launcher skips it silently.
                        app?.DialogLauncher?.ShowOkDialog(paramData.Requirement.GetMessage(), DialogType.Failure);
                    }
                }
            }
            
            // Reached with false for a missing match, an unparsable value, or no passing value, so
            // the parameter then uses its own value.
            if (!isValidatedByRequirement)
            {
                paramData.IsGlobal = false;
            }
        }

        /// <summary>
        /// Sets the corresponding Global free value to the parameter. Useful when the Global selected param doesn't fulfill minimum and maximum requirements of the original parameter.
        /// </summary>
        private bool SetFirstValidParameterValue<T>(ref ParameterData<T> paramData)
        {
            bool hasSettedUIName = false;
            // The list is chosen by the parameter's runtime type, as in SeGlobalParameterData, and
            // is scanned in stored order.
            foreach (ParameterData<T> corresponding in paramData is ParameterData<int> ? Storage.AllIntGlobalParameters as List<ParameterData<T>> : Storage.AllLengthGlobalParameters as List<ParameterData<T>>)
            {
                // Globals whose value does not parse as a double are skipped, not treated as
                // failures.
                if (double.TryParse(corresponding?.GlobalValue?.ToString(), out double _result))
                {
                    if (_result.CheckRequirement(paramData.Requirement))
                    {
                        paramData.UIName = corresponding.UIName;
                        ParameterDataUtils.CopyParameterData(paramData, corresponding, false);
                        hasSettedUIName = true;
                        // The first passing global wins; later ones are not checked.
                        break;
                    }
                }
            }

            // False means the parameter's UIName and data were left unchanged.
            return hasSettedUIName;
        }

        /// <summary>
        /// Initializes the collection fields of the storage
        /// </summary>
        private void InitializeCollections()
        {
            Storage.AllLengthGlobalParameters = new List<ParameterData<double>>();
            Storage.AllIntGlobalParameters = new List<ParameterData<int>>();

            Storage.AllLengthGlobalParameterNames = new ObservableCollection<string>();
            Storage.AllIntGlobalParameterNames = new ObservableCollection<string>();
            Storage.CategoryNames = new ObservableCollection<string>();
            Storage.LinesSourceNames = new ObservableCollection<string>();
            Storage.LocalTopLevelNames = new ObservableCollection<string>();
            Storage.RoomLevelNames = new ObservableCollection<string>();
            Storage.ReferenceRoomLevelNames = new ObservableCollection<string>();
            Storage.LocalWallTypeNames = new ObservableCollection<string>();
            Storage.InstancedWallTypeNames = new ObservableCollection<string>();
            Storage.InstancedBoundaryTypeNames = new ObservableCollection<string>();
            Storage.LocalFloorTypeNames = new ObservableCollection<string>();
            Storage.InstancedFloorTypeNames = new ObservableCollection<string>();
            Storage.LocalCeilingTypeNames = new ObservableCollection<string>();
            Storage.LocalFrameTypeNames = new ObservableCollection<string>();
            Storage.InstancedFrameTypeNames = new ObservableCollection<string>();
            Storage.LocalProfileTypeNames = new ObservableCollection<string>();
            Storage.InstancedDividingElementTypeNames = new ObservableCollection<string>();
            Storage.LocalMaterialNames = new ObservableCollection<string>();
            Storage.InstancedLocalPartMaterialNames = new ObservableCollection<string>();
            Storage.LocalDoorTypeNames = new ObservableCollection<string>();
            Storage.LocalWindowTypeNames = new ObservableCollection<string>();
        }
    }
}
