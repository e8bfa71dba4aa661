using System.Collections.Generic;

using MelriZa.Enums;

namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Core logic behind a listing component.
    /// </summary>
    public interface IListingComponentCoreService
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
    }
}
