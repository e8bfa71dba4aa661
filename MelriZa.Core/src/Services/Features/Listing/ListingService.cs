namespace MelriZa.Services.Features.Listing
{
    /// <summary>
    /// Names shared by the listing services. The two data interfaces are read only through nameof,
    /// to name the item property a list is filtered by.
    /// </summary>
    public static class ListingService
    {
        /// <summary>
        /// Drop-down buttons of the listing panels, named by the setting they choose.
        /// </summary>
        public enum DropDownButtonFeature
        {
            RetrievalMode
        }

        public interface IMainStructureElementListingData<T>
        {
            string Name { get; }
        }

        public interface ISolidsElementsListingData<T>
        {
            string CategoryName { get; }
        }
    }
}
