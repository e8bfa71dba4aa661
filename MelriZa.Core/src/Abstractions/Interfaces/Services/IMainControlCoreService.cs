namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Core logic behind the main control.
    /// </summary>
    public interface IMainControlCoreService
    {
        /// <summary>
        /// Set initial values of data properties based on the features definitions.
        /// </summary>
        void SetInitialValues();
        
        /// <summary>
        /// Returns the control to its state right after SetInitialValues.
        /// </summary>
        void ResetToInitialState();
        
        /// <summary>
        /// Rebuilds the collections, optionally selecting the first item.
        /// </summary>
        void SetCollections(bool selectFirstOrDefault = false);
        
        /// <summary>
        /// Method for exporting the list items to a CSV.
        /// </summary>
        void ExportToCSV();
    }
}
