/*
 * Declares seven Request methods and seven parameterless counterparts with matching names. Five
 * requests accept an optional sequence of long id values that defaults to null, while the
 * ClearSelection and ResetView requests take none.
 */
using System.Collections.Generic;

namespace MelriZa.Abstractions.Interfaces.Services.Host
{
    public interface IVisualizationService
    {
        void RequestClearSelection();
        void RequestResetView();
        void RequestHighlightElements(IEnumerable<long> idValues = null);
        void RequestShowElements(IEnumerable<long> idValues = null);
        void RequestIsolateElements(IEnumerable<long> idValues = null);
        void RequestHideElements(IEnumerable<long> idValues = null);
        void RequestUnhideElements(IEnumerable<long> idValues = null);

        void ClearSelection();
        void ResetView();
        void HighlightElements();
        void ShowElements();
        void IsolateElements();
        void HideElements();
        void UnhideElements();
    }
}
