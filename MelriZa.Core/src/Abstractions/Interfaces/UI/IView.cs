/*
 * Base contract for every view: title, size and minimum size, a flag to suppress UI events, an
 * event emitter and listener, resource and data-context access, sizing helpers taking nullable
 * values, lookup by element name, focus and a drop-down template helper.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Events;
using MelriZa.Enums;

namespace MelriZa.Abstractions.Interfaces.UI
{
    public interface IView
    {
        string Title { get; set; }

        double Height { get; set; }

        double Width { get; set; }

        double MinWidth { get; set; }

        double MinHeight { get; set; }

        #region INTERACTION AND UI ELEMENTS

        bool PreventUIEvents { get; set; }

        /// <summary>
        /// The emitter and listener both carry Event, the same type main controls receive in
        /// ExecuteOnListening.
        /// </summary>
        IEventEmitter<Event> EventEmitter { get; }

        IEventListener<Event> EventListener { get; }

        void SetResources(IApp app);

        object GetDataContext();

        void SetDataContext(object newDataContextObj);

        void SetWidthAndHeight(double? width, double? height);

        void SetMinWidthAndMinHeight(double? minWidth, double? minHeight);

        object FindName(string uIElement);

        void SetFocusOnMainElement();

        void ApplyMenuItemTemplateToDropDownButton(string menuItemTag, string dropDownButtonTag);
        #endregion
    }
}
