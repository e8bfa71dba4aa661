/*
 * Hides, unhides, isolates, shows and selects Revit elements in the active view for callers that
 * pass raw element id values. Each Request method first records the target view and ids in shared
 * properties, then either runs the matching action at once when a request is already in progress
 * or hands it to MakeRequest to run later. The hide and isolate actions record what they hid in
 * App.HiddenIds so that ResetView and UnhideElements can restore exactly those elements and
 * graphics-style categories. Graphics styles get special handling: their category is toggled and
 * the import instance whose category name matches the style name stands in for them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Abstractions.Services;
using MelriZa.Extensions;
using MelriZa.Resources.Strings;

namespace MelriZa.Services;

public class RevitVisualizationService : RequestingClass, IVisualizationService
{
	#region Integration
	/// <summary>
	/// The view the actions operate on, captured from the active view when a request is made, not
	/// when the action runs.
	/// </summary>
	public View StoredView { get; private set; }
	/// <summary>
	/// Targets of the next action; Isolate and Unhide add import-instance ids to it while they run.
	/// </summary>
	public ICollection<ElementId> StoredElementIds { get; set; }
	/// <summary>
	/// Ids of the current temporary isolation, kept so UnhideElements can re-isolate with extra
	/// elements added.
	/// </summary>
	public ICollection<ElementId> IsolatedElementIds { get; set; }
	#endregion

	#region Constructors
	public RevitVisualizationService(IRevitApp app) : base(app)
	{
		IsolatedElementIds = new List<ElementId>();
	}
	#endregion

	#region Request Methods
	public void RequestClearSelection()
	{
		if (App?.StateManager?.IsInRequest == true)
			ClearSelection();
		else
			MakeRequest(new Action(ClearSelection));
	}

	public void RequestResetView()
	{
		StoredView = ((IRevitApp)App).GetDocument()?.ActiveView;

		if (App?.StateManager?.IsInRequest == true)
		{
			ResetView();
			ClearSelection();
		}
		else
		{
			// Outside a request the queued ResetView clears the selection itself; a second queued
			// request would replace this one before it runs.
			MakeRequest(new Action(ResetView));
		}
	}

	public void RequestHighlightElements(IEnumerable<long> idValues = null)
	{
		// A null argument leaves the previous StoredElementIds in place, so an action can be
		// repeated on the last targets.
		var ids = idValues?.Select(i => i.NewElementId()).ToList();

		if (ids is not null)
			StoredElementIds = ids;

		if (App?.StateManager?.IsInRequest == true)
			HighlightElements();
		else
			MakeRequest(new Action(HighlightElements));
	}

	public void RequestShowElements(IEnumerable<long> idValues = null)
	{
		var ids = idValues?.Select(i => i.NewElementId()).ToList();

		if (ids is not null)
			StoredElementIds = ids;

		if (App?.StateManager?.IsInRequest == true)
			ShowElements();
		else
			MakeRequest(new Action(ShowElements));
	}

	public void RequestIsolateElements(IEnumerable<long> idValues = null)
	{
		var ids = idValues?.Select(i => i.NewElementId()).ToList();

		StoredView = ((IRevitApp)App).GetDocument()?.ActiveView;

		if (ids is not null)
			StoredElementIds = ids;

		if (App?.StateManager?.IsInRequest == true)
			IsolateElements();
		else
			MakeRequest(new Action(IsolateElements));
	}

	public void RequestHideElements(IEnumerable<long> idValues = null)
	{
		var ids = idValues?.Select(i => i.NewElementId()).ToList();

		StoredView = ((IRevitApp)App).GetDocument()?.ActiveView;

		if (ids is not null)
			StoredElementIds = ids;

		if (App?.StateManager?.IsInRequest == true)
			HideElements();
		else
			MakeRequest(new Action(HideElements));
	}

	public void RequestUnhideElements(IEnumerable<long> idValues = null)
	{
		var ids = idValues?.Select(i => i.NewElementId()).ToList();

		StoredView = ((IRevitApp)App).GetDocument()?.ActiveView;

		if (ids is not null)
			StoredElementIds = ids;

		if (App?.StateManager?.IsInRequest == true)
			UnhideElements();
		else
			MakeRequest(new Action(UnhideElements));
	}
	#endregion

	#region Revit Actions
	/// <summary>
	/// Empties the selection by clearing the current id collection and setting it back on the
	/// selection.
	/// </summary>
	public void ClearSelection()
	{
		var uiDoc = ((IRevitApp)App).GetUIDocument();

		if (uiDoc?.Selection is not null)
		{
			var selectedIds = uiDoc.Selection?.GetElementIds();
			selectedIds?.Clear();
			uiDoc.Selection.SetElementIds(selectedIds);
		}
	}

	public void ResetView()
	{
		// Restores everything the hide and isolate actions recorded and then forgets it.
		var doc = ((IRevitApp)App).GetDocument();

		ClearSelection();
		IsolatedElementIds?.Clear();
		// IsInRequest is forced on for the duration so any Request call made meanwhile runs
		// directly instead of queuing; the finally block restores the prior value even if the
		// transaction throws.
		var wasInRequest = App.StateManager.IsInRequest;
		App.StateManager.IsInRequest = true;
		try
		{
		using (var transaction = new Transaction(doc, TransactionStrings.ResetView))
		{
			transaction.Start();
			if (StoredView?.IsTemporaryHideIsolateActive() == true)
			{
				var mode = TemporaryViewMode.TemporaryHideIsolate;
				StoredView.DisableTemporaryViewMode(mode);
			}

			try
			{
				// Only elements that are both hidden in the stored view and listed in
				// App.HiddenIds are unhidden, so elements hidden by other means stay hidden.
				var hiddenElems = new FilteredElementCollector(doc).WhereElementIsNotElementType().Where(x => x.IsHidden(StoredView) && App.HiddenIds.Contains(x.Id.GetValue())).Select(x => x.Id).Cast<ElementId>().ToList();
				// Recorded ids that resolve to graphics styles get their category made visible
				// again, whether or not the element reports itself hidden.
				var overrideElems = new FilteredElementCollector(doc).WhereElementIsNotElementType().Where(x => App.HiddenIds.Contains(x.Id.GetValue())).Select(x => x.Id).Cast<ElementId>().ToList();
				foreach (var eId in overrideElems)
				{
					if (StoredView?.Document?.GetElement(eId) is GraphicsStyle graphicsStyle)
						StoredView?.SetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id, false);
				}

				StoredView?.UnhideElements(hiddenElems);
				App.HiddenIds?.Clear();
			}
			catch { }

			transaction.Commit();
		}
		}
		finally
		{
			App.StateManager.IsInRequest = wasInRequest;
		}
	}

	public void HighlightElements()
	{
		if (StoredElementIds is null)
			return;

		((IRevitApp)App).GetUIDocument()?.Selection.SetElementIds(StoredElementIds);
	}

	public void ShowElements()
	{
		if (!(StoredElementIds?.Count > 0))
			return;

		((IRevitApp)App).GetUIDocument()?.ShowElements(StoredElementIds);
	}

	public void IsolateElements() 
	{
		if (!(StoredElementIds?.Count > 0))
			return;

		var uiDoc = ((IRevitApp)App).GetUIDocument();
		IsolatedElementIds.Clear();
		var wasInRequest = App.StateManager.IsInRequest;
		App.StateManager.IsInRequest = true;
		try
		{
		using (var transaction = new Transaction(uiDoc?.Document, TransactionStrings.IsolateElements))
		{
			transaction.Start();
			try
			{
				if (StoredView?.IsInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate) == true)
				{
					var mode = TemporaryViewMode.TemporaryHideIsolate;
					StoredView.DisableTemporaryViewMode(mode);
				}
				// updateIds collects graphics-style ids to remove, groupIds the import instances
				// that replace them, since a style is not an element that can be isolated.
				var updateIds = new List<ElementId>();
				var groupIds = new List<ElementId>();
				foreach (var id in StoredElementIds)
				{
					var elem = (StoredView)?.Document?.GetElement(id);
					if (elem is GraphicsStyle graphicsStyle)
					{
						StoredView?.SetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id, false);
						updateIds.Add(id);
						var importInstance = StoredView?.Document?.GetElementsOfClass<ImportInstance>()?.FirstOrDefault(i => i.Category?.Name == graphicsStyle.Name);
						if (importInstance is not null)
						{
							var overridingStyles = uiDoc?.Document?.GetElementsOfClass<GraphicsStyle>();
							if (overridingStyles?.Count > 0)
							{
								foreach (var style in overridingStyles)
								{
									// Other styles sharing the import's name but belonging to a
									// different category than both the import and the chosen style
									// are hidden, so only the chosen style's layer of that import
									// stays visible.
									if (style?.Name == importInstance?.Category?.Name)
									{
										if (style?.GraphicsStyleCategory.Name != importInstance?.Category?.Name)
										{
											if (style?.GraphicsStyleCategory.Name != graphicsStyle.GraphicsStyleCategory.Name)
											{
												// Only categories that are visible now are hidden
												// and recorded, so ResetView later reveals just what
												// this method changed.
												if (StoredView?.GetCategoryHidden(style?.GraphicsStyleCategory?.Id) == false)
												{
													StoredView?.SetCategoryHidden(style?.GraphicsStyleCategory?.Id, true);
													if (style?.Id != null)
														App.HiddenIds.Add(style.Id.GetValue());
												}
											}
										}
									}
								}
							}
							
							groupIds.Add(importInstance.Id);
						}
					}
				}
				// The stored ids are edited in place, so after isolating, StoredElementIds holds
				// the import-instance ids rather than the style ids.
				if (updateIds.Count > 0)
					StoredElementIds.RemoveRange(updateIds);
				if (groupIds.Count > 0)
					StoredElementIds.AddRange(groupIds);
				IsolatedElementIds.AddRange(StoredElementIds);
				StoredView?.IsolateElementsTemporary(IsolatedElementIds);
			}
			catch { }

			transaction.Commit();
		}
		}
		finally
		{
			App.StateManager.IsInRequest = wasInRequest;
		}
	}

	public void HideElements() 
	{
		if (!(StoredElementIds?.Count > 0))
			return;

		var wasInRequest = App.StateManager.IsInRequest;
		App.StateManager.IsInRequest = true;
		try
		{
		using (var transaction = new Transaction(((IRevitApp)App).GetDocument(), TransactionStrings.HideElements))
		{
			transaction.Start();
			try
			{
				// A graphics style has its whole category hidden, while its id is still passed to
				// HideElements below along with ordinary elements.
				foreach (var id in StoredElementIds)
				{
					var elem = (StoredView)?.Document?.GetElement(id);
					if (elem is GraphicsStyle graphicsStyle)
						StoredView?.SetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id, true);
				}
				// The ids are recorded before hiding so ResetView can find and unhide them later.
				App.HiddenIds?.AddRange(StoredElementIds.Select(id => id.GetValue()).ToHashSet());
				StoredView?.HideElements(StoredElementIds);
			}
			catch { }

			transaction.Commit();
		}
		}
		finally
		{
			App.StateManager.IsInRequest = wasInRequest;
		}
	}

	public void UnhideElements()
	{
		if (!(StoredElementIds?.Count > 0))
			return;

		var wasInRequest = App.StateManager.IsInRequest;
		App.StateManager.IsInRequest = true;
		try
		{
		using (var transaction = new Transaction(((IRevitApp)App).GetDocument(), TransactionStrings.UnhideElements))
		{
			transaction.Start();
			try
			{
				var updateIds = new List<ElementId>();
				// When a temporary isolation is active, it is dropped and rebuilt with the
				// unhidden ids added to IsolatedElementIds, so the new elements show inside the
				// isolation rather than ending it.
				if (StoredView?.IsInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate) == true)
				{
					var mode = TemporaryViewMode.TemporaryHideIsolate;
					StoredView.DisableTemporaryViewMode(mode);
					foreach (var id in StoredElementIds)
					{
						var elem = StoredView?.Document.GetElement(id);
						if (elem is GraphicsStyle graphicsStyle)
						{
							StoredView?.SetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id, false);
							if (StoredView?.Document.GetElementsOfClass<ImportInstance>().FirstOrDefault(i => i.Category?.Name == graphicsStyle.Name) is ImportInstance instance)
								updateIds.Add(instance.Id);
						}
					}
					if (updateIds.Count > 0)
						StoredElementIds.AddRange(updateIds);
					if (StoredElementIds.Count > 0)
					{
						IsolatedElementIds.AddRange(StoredElementIds);
						StoredView?.IsolateElementsTemporary(IsolatedElementIds);
					}
				}
				else
				{
					// Without a temporary isolation, only the categories and matching import
					// instances are collected; the elements are then unhidden directly.
					foreach (var id in StoredElementIds)
					{
						var elem = (StoredView)?.Document?.GetElement(id);
						if (elem is GraphicsStyle graphicsStyle)
						{
							StoredView?.SetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id, false);
							if (StoredView?.Document?.GetElementsOfClass<ImportInstance>().FirstOrDefault(i => i.Category?.Name == graphicsStyle.Name) is ImportInstance instance)
								updateIds.Add(instance.Id);
						}
					}
				}
				if (updateIds.Count > 0)
					StoredElementIds.AddRange(updateIds);
				StoredView?.UnhideElements(StoredElementIds);
				// Unhidden ids are removed from HiddenIds so ResetView no longer tries to restore
				// them.
				App.HiddenIds?.RemoveRange(StoredElementIds?.Select(id => id.GetValue()).ToHashSet());
			}
			catch { }

			transaction.Commit();
		}
		}
		finally
		{
			App.StateManager.IsInRequest = wasInRequest;
		}
	}
	#endregion
}
