/*
 * Base for main feature views that are chained to a previous and a next main view. It also sets
 * the view title and the default window size used for the feature.
 */
using MelriZa.Enums;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Abstractions.Interfaces.UI;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class MainUserControlBase : AppControlBase
    {
        public IMainUserControl PreviousMainControl { get; set; }
        public IMainUserControl NextMainControl { get; set; }
        public MainContainerType MainContainerType { get; protected set; }
        public ViewSettings DefaultWindowSettings { get; set; }

        public bool IsInTransitionLoading { get; set; }
        public bool IsCurrent { get; set; }


        public MainUserControlBase(IApp app, string viewTitle = "Main Feature") : base(app) // CONSTRUCTOR
        {
            Title = viewTitle;

            // Default window of 780 × 467 with a minimum of 250 × 250.
            DefaultWindowSettings = new ViewSettings()
            {
                WindowWidth = 780,
                WindowHeight = 467,
                MinWindowWidth = 250,
                MinWindowHeight = 250
            };
        }


        // Methods:
        public void SetAsNext(IMainUserControl otherMainUserControl, bool setThisAsPrevious = true)
        {
            // Sets the forward link, and with setThisAsPrevious also points the other control's
            // back link here so both directions agree. otherMainUserControl must not be null in
            // that case. this as IMainUserControl is null unless the concrete class implements
            // that interface.
            this.NextMainControl = otherMainUserControl;
            if (setThisAsPrevious)
            {
                otherMainUserControl.PreviousMainControl = this as IMainUserControl;
            }
        }
        public void SetAsPrevious(IMainUserControl otherMainUserControl, bool setThisAsNext = true)
        {
            // Mirror of SetAsNext: sets the back link and, when setThisAsNext is true, makes the
            // other control's forward link point here.
            this.PreviousMainControl = otherMainUserControl;
            if (setThisAsNext)
            {
                otherMainUserControl.NextMainControl = this as IMainUserControl;
            }
        }


        /// <summary>
        /// Hook for subclasses to react to a list view update; the base does nothing.
        /// </summary>
        public virtual void ListUpdate(IView listControl) { }
    }
}
