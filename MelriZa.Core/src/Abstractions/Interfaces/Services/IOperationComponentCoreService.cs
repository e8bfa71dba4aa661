using System.Collections.Generic;

using MelriZa.Enums;

namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Core logic behind an operation component.
    /// </summary>
    public interface IOperationComponentCoreService
    {
        /// <summary>
        /// Set initial values of data properties based on the features definitions.
        /// </summary>
        void SetInitialValues();
        
        /// <summary>
        /// Categories available for retrieval.
        /// </summary>
        List<RetrievalCategory> GetCategories();

        /// <summary>
        /// Rebuilds the collections; the flags pick the first item and request an update.
        /// </summary>
        void SetCollections(bool selectFirstOrDefault = false, bool update = false);
        
        /// <summary>
        /// Copies property values into the listing data.
        /// </summary>
        void SetPropertiesValueOfListingData();
    }
}
