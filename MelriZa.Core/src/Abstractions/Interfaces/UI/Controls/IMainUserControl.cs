/*
 * Contract for a top-level control shown in a main container. It carries previous and next control
 * links, default window settings, loading and current flags, and hooks for loading, loaded and
 * incoming events.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Settings;

namespace MelriZa.Abstractions.Interfaces.UI.Controls
{
    public interface IMainUserControl : IView
    {
        IApp App { get; }

        /// <summary>
        /// The previous and next links are settable, so controls form a navigable chain.
        /// </summary>
        IMainUserControl PreviousMainControl { get; set; }
        IMainUserControl NextMainControl { get; set; }
        ViewSettings DefaultWindowSettings { get; set; }
        bool IsInTransitionLoading { get; set; }
        bool IsCurrent { get; set; }
        MainContainerType MainContainerType { get; }

        IMainControlData GetData();

        IMainControlCoreService GetService();

        /// <summary>
        /// The boolean parameters default to true and govern whether the reverse link on the other
        /// control is set too.
        /// </summary>
        void SetAsNext(IMainUserControl otherMainUserControl, bool setThisAsPrevious = true);

        void SetAsPrevious(IMainUserControl otherMainUserControl, bool setThisAsNext = true);

        void ExecuteOnLoading();

        void ExecuteOnLoaded();

        void ExecuteOnListening(object sender, Event incomingEvent);
    }
}
