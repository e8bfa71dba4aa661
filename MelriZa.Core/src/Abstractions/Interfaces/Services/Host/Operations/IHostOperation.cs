namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    /// <summary>
    /// Marker for the operations that act on the host model; the operation initializer creates and
    /// keeps them by this type.
    /// </summary>
    public interface IHostOperation
    {
    }
}
