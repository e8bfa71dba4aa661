/*
 * A window that is also a view, exposing the application, its AuthHardwareViewData and a concrete
 * AuthHardwareViewCoreService rather than an interface.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Model.Dtos.UI;
using MelriZa.Services.Auth;



namespace MelriZa.Abstractions.Interfaces.UI.Auth
{
    public interface IAuthHardwareView : IWindow, IView
    {
        IApp App { get; }

        AuthHardwareViewData Data { get; }

        AuthHardwareViewCoreService Service { get; }
    }
}
