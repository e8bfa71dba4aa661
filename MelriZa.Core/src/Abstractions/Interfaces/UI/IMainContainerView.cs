/*
 * A view hosting main user controls. SetMainControl installs one with a given sliding Direction,
 * and the view exposes the app, its MainContainerViewData and its core service.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Enums;
using MelriZa.Model.Dtos.UI;
using MelriZa.Services.Windows;



namespace MelriZa.Abstractions.Interfaces.UI
{
    public interface IMainContainerView : IView
    {
        IApp App { get; }

        MainContainerViewData Data { get; }

        MainContainerViewCoreService Service { get; }

        void SetMainControl(Direction slidingOrientation, IMainUserControl mainControl);
    }
}
