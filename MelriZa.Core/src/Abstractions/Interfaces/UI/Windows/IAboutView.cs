namespace MelriZa.Abstractions.Interfaces.UI.Windows
{
    /// <summary>
    /// Window showing the application's information.
    /// </summary>
    public interface IAboutView : IWindow
    {
    }
}
