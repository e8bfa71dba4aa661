namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Rooms Creation data properties.
    /// </summary>
    public interface IRoomsCreationData
    {
        /// <summary>
        /// Prefix given to the names of created rooms.
        /// </summary>
        string RoomPrefix { get; set; }
    }
}
