/*
 * Base for main feature controls. It sets the view title and the default window size. It also
 * links main controls into a previous/next chain, with an option to set the link on both sides.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Model.Dtos.Settings;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class MainUserControlBase : AppControlBase
    {
        #region INHERIT
        //CONSTRUCTORS
        public MainUserControlBase(IApp app, string viewTitle = "Main Feature") : base(app)
        {
            // Default window size is 780 by 467, with a minimum of 250 by 250.
            Title = viewTitle;
            DefaultWindowSettings = new ViewSettings()
            {
                WindowWidth = 780,
                WindowHeight = 467,
                MinWindowWidth = 250,
                MinWindowHeight = 250,
            };
        }
        //INTERFACES IMPLEMENTATIONS
        public void SetAsNext(IMainUserControl otherMainUserControl, bool setThisAsPrevious = true)
        {
            // With the default flag, the link is made in both directions. Passing false sets only
            // this side, and the other control's back link stays as it was.
            NextMainControl = otherMainUserControl;
            if (setThisAsPrevious)
                otherMainUserControl.PreviousMainControl = this as IMainUserControl;
        }
        public void SetAsPrevious(IMainUserControl otherMainUserControl, bool setThisAsNext = true)
        {
            PreviousMainControl = otherMainUserControl;
            if (setThisAsNext)
                otherMainUserControl.NextMainControl = this as IMainUserControl;
        }
        /// <summary>
        /// No-op default for subclasses that react to list updates.
        /// </summary>
        public virtual void ListUpdate(IView listControl) { }
        #endregion
    }
}
