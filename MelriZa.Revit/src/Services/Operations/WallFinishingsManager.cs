/*
 * Builds wall-finishing data for Revit rooms or walls and keeps it between calls. The main path,
 * SetBoundaryFinishingsForRooms, reads every room's boundary segments inside a transaction that is
 * rolled back at the end. Inside it the code may raise the level's room computation height, delete
 * wall inserts and place temporary walls over beams or linked walls. The resulting groups get
 * outer curves and column pieces and are then turned into BoundaryFinishing objects and child list
 * items. The fields finishings, checkedFinishings, boundaryGroups, checkedBoundaryGroups and
 * storedIsExternalFinishing are shared state. The Set and Retrieve calls fill them, and the Match
 * calls filter them, so the Match calls must run later. GetCurveLoopsByBoundaries separately joins
 * boundary curves into closed loops and offsets them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Base;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;
using O = System.Collections.ObjectModel;

namespace MelriZa.Services.Operations
{
	/// <summary>
	/// Several branches test whether T or an item is RoomItem before they set checked state,
	/// IsWallExternal, related ids or finish parameters, so room lists get richer children than
	/// other lists.
	/// </summary>
	public class WallFinishingsManager<T> where T : BimListItem<T>, IListItem<T>, new()
	{
		private readonly IRevitApp app;
		/// <summary>
		/// Holds the latest computed finishings. SetFinishingsByWalls and
		/// SetBoundaryFinishingsForRooms replace it, and GetDividingFinishingIds and the Match
		/// methods read it.
		/// </summary>
		private ICollection<BoundaryFinishing> finishings;
		/// <summary>
		/// A subset of finishings chosen by the Match methods. SetBoundaryFinishingsForRooms copies
		/// it before recomputing so that earlier highlights can be restored.
		/// </summary>
		private ICollection<BoundaryFinishing> checkedFinishings;
		/// <summary>
		/// Filled only by P_RetrieveRoomSeparators, which clears it on each call, and filtered into
		/// checkedBoundaryGroups by MatchRoomLinesAndBoundaries.
		/// </summary>
		private readonly ICollection<BoundaryGroup> boundaryGroups;
		private ICollection<BoundaryGroup> checkedBoundaryGroups;
		/// <summary>
		/// The minimum length the application accepts for a curve. When a gap between loop curves
		/// is this short or shorter, the neighbouring curve is shortened first so that the bridging
		/// line is long enough to be created.
		/// </summary>
		private readonly double shortCurveTolerance;
		/// <summary>
		/// The side that the current finishings represent. P_MatchRoomWallsAndFinishings compares
		/// it with the requested side and flips every finishing when they differ, so it has to
		/// change together with finishings.
		/// </summary>
		private bool storedIsExternalFinishing;
		/// <summary>
		/// Numeric suffix for the names of duplicated replacement wall types. It is reset to 1 only
		/// when the computation height is positive and goes up after each successful duplicate.
		/// </summary>
		private int tempWallTypeCount;
		/// <summary>
		/// Pool searched for a replacement wall type of the right width. Each
		/// SetBoundaryFinishingsForRooms call resets it to the retriever's local wall types, and it
		/// grows as types are duplicated.
		/// </summary>
		private HashSet<WallType> existingWallTypes;
		/// <summary>
		/// Only initialised in this class. GetDividingWallItems filters wall items against whatever
		/// ids it holds.
		/// </summary>
		internal HashSet<long> DividingWallIds { get; set; }

		public WallFinishingsManager(IRevitApp app)
		{
			this.app = app;
			boundaryGroups = [];
			checkedBoundaryGroups = [];
			DividingWallIds = [];
			finishings = [];
			checkedFinishings = [];
			existingWallTypes = [];

			// Read once here, so every curve-joining step uses the same tolerance for the life of
			// the manager.
			shortCurveTolerance = app.GetDocument().Application.ShortCurveTolerance;
		}
		internal void ClearFinishings()
		{
			finishings?.Clear();
		}
		/// <summary>
		/// Replaces finishings with one finishing per wall item, all on the requested side. A null
		/// or empty wallItems leaves the previous finishings in place, but the stored side is still
		/// updated.
		/// </summary>
		internal void SetFinishingsByWalls(ICollection<T> wallItems, IWallTargetSideOperationData operationData)
		{
			Document doc = app.GetDocument();
			storedIsExternalFinishing = operationData.TargetSide == TargetSide.External;
			if (wallItems != null && wallItems.Count > 0)
			{
				finishings?.Clear();
				foreach (T item in wallItems)
				{
					finishings?.Add(new BoundaryFinishing(item.GetElementData<T, Element>(doc), storedIsExternalFinishing));
				}
			}
		}
		/// <summary>
		/// Keeps the finishings whose element is still valid and whose element id matches any of
		/// the given wall items. Example: finishings for walls 5 and 9 with items for 9 only leaves
		/// the finishing for wall 9.
		/// </summary>
		internal void MatchWallsAndFinishings(ICollection<T> wallItems)
		{
			checkedFinishings = [.. finishings.Where(f =>
				(f.BoundaryData.Element?.IsValidObject ?? false)
				&& wallItems.Any(i => i.IdValue == f.BoundaryData.Element?.Id?.GetValue()))];
		}
		internal void MatchRoomWallsAndFinishings(ICollection<T> allRoomItems, IWallTargetSideOperationData operationData, out bool noFinishingToMatch)
		{
			P_MatchRoomWallsAndFinishings(allRoomItems, operationData, out noFinishingToMatch);
		}
		/// <summary>
		/// Returns the element ids that have finishings on both sides. A group passes only if it
		/// has more than one finishing and is neither all external nor all internal. Example: id 10
		/// with sides {external, internal} is returned, and id 11 with {external, external} is not.
		/// </summary>
		internal HashSet<long> GetDividingFinishingIds()
		{
			IEnumerable<IGrouping<long, BoundaryFinishing>> dividingFinishings = finishings
				.GroupBy(f => f.BoundaryIdValue)
				.Where(g =>
				{
					if (g.Count() > 1)
					{
						if (!g.All(f => f.IsExternal))
						{
							return !g.All(f => !f.IsExternal);
						}
					}
					return false;
				});
			// Every kept group holds at least two finishings that share one id, so its first entry
			// supplies that id.
			return [.. dividingFinishings.Select(g => g.FirstOrDefault().BoundaryIdValue)];
		}
		/// <summary>
		/// Keeps the wall items whose id is in DividingWallIds and collapses repeated ids to the
		/// first item found.
		/// </summary>
		public List<T> GetDividingWallItems(ICollection<T> wallItems)
		{
			return [.. wallItems
				.Where(w => DividingWallIds.Contains(w.IdValue))
				.GroupBy(w => w.IdValue)
				.Select(g => g.FirstOrDefault())];
		}
		/// <summary>
		/// Groups the matched finishings by room id so that callers can handle one room at a time.
		/// </summary>
		internal List<IGrouping<long, BoundaryFinishing>> GetCheckedFinishingsByRoomId()
		{
			return [.. checkedFinishings
				.GroupBy(f => f.RoomIdValue)];
		}
		internal ICollection<BoundaryFinishing> GetFinishings()
		{
			return finishings;
		}
		internal ICollection<BoundaryFinishing> GetCheckedFinishings()
		{
			return checkedFinishings;
		}
		/// <summary>
		/// Keeps the separator and wall groups from the last RetrieveRoomSeparators call whose
		/// element id matches a checked item. When nothing has been retrieved, the list is empty
		/// and so is the result.
		/// </summary>
		internal void MatchRoomLinesAndBoundaries(ICollection<T> checkedBoundaryItems)
		{
			if (boundaryGroups is not null)
			{
				checkedBoundaryGroups = [.. boundaryGroups.Where(b =>
					checkedBoundaryItems.Any(i =>
						i.IdValue == b.ElementIdValue
					)
				)];
			}
		}
		/// <summary>
		/// Filters the matched groups to one room. It returns an empty list until
		/// MatchRoomLinesAndBoundaries has run.
		/// </summary>
		internal ICollection<BoundaryGroup> GetCheckedBoundaryGroupsForRoom(long roomId)
		{
			return [.. checkedBoundaryGroups.Where(b => b.RoomIdValue == roomId)];
		}
		internal O::ObservableCollection<T> RetrieveRoomSeparators(ICollection<T> selectedRoomItems, ListControlCoreService<T> listService)
		{
			return P_RetrieveRoomSeparators(selectedRoomItems, listService);
		}
		internal List<CurveLoop> GetCurveLoopsByBoundaries(IDictionary<Curve, Element> boundariesDict, double userOffsetValue, TLWallLocationLine wallLocationLine, bool preventCurtainWallOffset, out bool impossibleLoop)
		{
			return P_GetCurveLoopsByBoundaries(boundariesDict, userOffsetValue, wallLocationLine, preventCurtainWallOffset, out impossibleLoop);
		}
		internal O::ObservableCollection<T> SetBoundaryFinishingsForRooms(ICollection<T> roomItems, IWallTargetSideOperationData operationData, ListControlCoreService<T> listService, bool keepPreviousHighlights = false)
		{
			return P_SetBoundaryFinishingsForRooms(roomItems, operationData, listService, keepPreviousHighlights);
		}

		/// <summary>
		/// Reads each room's core-centre boundary, records a BoundaryGroup for every model-curve or
		/// wall segment and rebuilds the room's Children from them. Only rooms that end up with at
		/// least one child are returned. Progress is sized to the room count and advanced once per
		/// room, including invalid rooms that are skipped before the increment.
		/// </summary>
		private O::ObservableCollection<T> P_RetrieveRoomSeparators(ICollection<T> selectedRoomItems, ListControlCoreService<T> listService)
		{
			Document doc = app.GetDocument();
			O::ObservableCollection<T> roomsWithSeparators = new O::ObservableCollection<T>();
			if (selectedRoomItems == null || selectedRoomItems.Count <= 0)
			{
				return roomsWithSeparators;
			}
			listService?.ProgressIncrementUpdate(selectedRoomItems.Count);
			// Cleared before the loop, so the groups reflect only the rooms passed to this call.
			boundaryGroups.Clear();
			foreach (T roomItem in selectedRoomItems)
			{
				ElementData<Room> roomElementData = roomItem.GetElementData<T, Room>(doc);
				Room room = roomElementData?.Element;
				if (room == null || !room.IsValidObject)
				{
					continue;
				}
				// Children is reset even for rooms that end up without children and are left out
				// of the result.
				roomItem.Children = [];
				SpatialElementBoundaryOptions options = new() { SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.CoreCenter };
				// Segments from all of the room's loops are flattened into one list because each
				// one is handled on its own.
				List<BoundarySegment> segments = [.. room.GetBoundarySegments(options).SelectMany(s => s)];
				Dictionary<Curve, Element> boundariesDict;
				// For a room that comes from a link, the curves are moved into host coordinates
				// with the room's transform. Elements are still looked up in the room's own
				// document.
				if (roomElementData?.LinkInstanceId != null && roomElementData?.LinkInstanceId != ElementId.InvalidElementId)
				{
					boundariesDict = segments.ToDictionary(
						b => b.GetCurve()?.CreateTransformed(roomElementData?.Transform),
						b => room.Document.GetElement(b.ElementId));
				}
				else
				{
					boundariesDict = segments.ToDictionary(
						b => b.GetCurve(),
						b => room.Document.GetElement(b.ElementId));
				}
				List<BoundaryGroup> roomBoundaryGroups = [];
				foreach (Curve curve in boundariesDict.Keys)
				{
					// A failure on one segment skips only that segment and leaves the rest of the
					// room intact.
					try
					{
						Element boundary = boundariesDict[curve];
						if (boundary == null)
						{
							continue;
						}
						// Only model curves and walls are kept. Segments owned by other elements,
						// or with no element at all, add nothing.
						if (boundary is not ModelCurve && boundary is not Wall)
						{
							continue;
						}
						BoundaryGroup boundaryGroup;
						if (boundary is ModelCurve modelCurve)
						{
							boundaryGroup = new BoundaryGroup(null, boundary.Id.GetValue(), roomItem.IdValue, curve, null, 0d, 0d, false, false, -1L, false);
							T separatorItem = modelCurve.CreateItem<T>(roomItem.LinkInstanceIdValue, null);
							roomItem.Children.Add(separatorItem);
							// Separators are pre-checked only for RoomItem lists. Other item types
							// get them unchecked, and wall children are added only for RoomItem.
							if (roomItem is RoomItem)
							{
								separatorItem.IsChecked = true;
							}
						}
						else
						{
							boundaryGroup = new BoundaryGroup(null, boundary.Id.GetValue(), roomItem.IdValue, curve, null, 0d, 0d, true, false, -1L, false);
							if (roomItem is RoomItem && boundary is Wall wall)
							{
								T wallItem = wall.CreateItem<T>(-1L, null);
								wallItem.IsChecked = true;
								roomItem.Children.Add(wallItem);
							}
						}
						roomBoundaryGroups.Add(boundaryGroup);
					}
					catch
					{
					}
				}
				if (roomBoundaryGroups.Count > 0)
				{
					boundaryGroups.AddRange(roomBoundaryGroups);
				}
				if (roomItem.Children?.Count > 0)
				{
					roomsWithSeparators.Add(roomItem);
				}
				listService?.ProgressIncrement(1);
			}
			return roomsWithSeparators;
		}

		/// <summary>
		/// Applies the requested finishing side to the stored finishings and works out which ones
		/// are checked. noFinishingToMatch is true only when finishings is null or empty.
		/// </summary>
		private void P_MatchRoomWallsAndFinishings(ICollection<T> allRoomItems, IWallTargetSideOperationData operationData, out bool noFinishingToMatch)
		{
			noFinishingToMatch = false;
			bool isExternalFinishing = operationData.TargetSide == TargetSide.External;
			if (finishings?.Count > 0)
			{
				try
				{
					// Example: finishings stored as internal, External requested. Every
					// finishing's IsExternal is inverted and the stored flag becomes true, so
					// calling it again with External changes nothing.
					if (isExternalFinishing != storedIsExternalFinishing)
					{
						foreach (BoundaryFinishing finishing in finishings)
						{
							finishing.IsExternal = !finishing.IsExternal;
						}
						storedIsExternalFinishing = !storedIsExternalFinishing;
					}
					// Room lists match a finishing on both the element id and the parent room id,
					// and they copy the finishing side back onto the matched child item.
					if (typeof(T) == typeof(RoomItem))
					{
						IEnumerable<T> checkedRoomItemsWalls = allRoomItems
							.SelectMany(i => i.Children)
							.Where(c => c.IsChecked);
						// ToDictionary is keyed by the finishing, so each finishing maps to the
						// checked child with the same element and parent room. Only finishings
						// that have such a child are kept.
						Dictionary<BoundaryFinishing, T> finishingsByWall = finishings
							.Where(f => checkedRoomItemsWalls.Any(i => i.IdValue == f.BoundaryIdValue && i.ParentIdValue == f.RoomIdValue))
							.ToDictionary(
								f => f,
								f => checkedRoomItemsWalls.FirstOrDefault(i => i.IdValue == f.BoundaryIdValue && i.ParentIdValue == f.RoomIdValue));
						foreach (BoundaryFinishing finishing in finishingsByWall.Keys)
						{
							(finishingsByWall[finishing] as RoomItem).IsWallExternal = finishing.IsExternal;
						}
						// From here, checkedFinishings is the dictionary's key collection, holding
						// only finishings that have a checked child.
						checkedFinishings = finishingsByWall.Keys;
					}
					else
					{
						// Other lists keep a finishing when its element is still valid and a room
						// with the finishing's room id has a checked child with that element id.
						checkedFinishings = [.. finishings.Where(f =>
							(f.BoundaryData.Element?.IsValidObject ?? false)
							&& allRoomItems.Any(i =>
								i.IdValue == f.RoomIdValue
								&& i.Children.Any(c => c.IsChecked && c.IdValue == f.BoundaryData.Element?.Id?.GetValue())))];
					}
				}
				catch
				{
				}
			}
			else
			{
				noFinishingToMatch = true;
			}
		}

		/// <summary>
		/// Recomputes the finishings for the given rooms. Boundary data for every room is collected
		/// inside a transaction that is rolled back. The finishings are then rebuilt from that data
		/// by element id, and child items are added under each room. The transaction group only
		/// commits the parts-visibility change and its restore. Progress advances by the room count
		/// plus three more steps, so both branches below make up the same total.
		/// </summary>
		private O::ObservableCollection<T> P_SetBoundaryFinishingsForRooms(ICollection<T> roomItems, IWallTargetSideOperationData operationData, ListControlCoreService<T> listService, bool keepPreviousHighlights = false)
		{
			Document doc = app.GetDocument();
			RevitDataRetriever retriever = app.Retriever as RevitDataRetriever;
			RevitWallTargetSideOperationData revitOperationData = operationData.GetRevitClass(retriever);
			FailureHandler failureHandler = new FailureHandler(null, null, null);
			storedIsExternalFinishing = revitOperationData.TargetSide == TargetSide.External;
			O::ObservableCollection<T> roomsWithFinishings = new O::ObservableCollection<T>();
			// A copy taken before finishings is cleared. With keepPreviousHighlights, it decides
			// which new items start checked.
			List<BoundaryFinishing> previousCheckedFinishings = checkedFinishings?.Select(f => f).ToList();
			finishings?.Clear();
			List<BoundaryFinishing> allRoomsFinishings = [];
			PartsVisibility originalPartsVisibility = doc.ActiveView.PartsVisibility;
			listService?.ProgressIncrementUpdate(roomItems.Count);
			// The counter is reset only when computation height is used. Otherwise duplicated type
			// names go on from the previous count.
			if (revitOperationData.ComputationHeight > 0d)
			{
				tempWallTypeCount = 1;
			}
			HashSet<WallType> localWallTypes = [];
			foreach (WallType wallType in retriever?.GetLocalWallTypesData().Select(f => f.WallType))
			{
				localWallTypes.Add(wallType);
			}
			// Replacement wall types are reused from this pool first. Types duplicated later are
			// added to it during this call.
			existingWallTypes = localWallTypes;
			List<RoomBoundaryData<T>> allBoundaryData = [];
			using (TransactionGroup transactionGroup = new TransactionGroup(doc, TransactionStrings.SetWallsFinishings))
			{
				transactionGroup.Start();
				using (Transaction visibilityTransaction = new Transaction(doc, "Set Walls Visibility"))
				{
					visibilityTransaction.Start();
					// The view is switched to show original elements rather than parts while room
					// geometry and bounding boxes are read from it. The original setting is put
					// back before the group is assimilated.
					doc.ActiveView.PartsVisibility = PartsVisibility.ShowOriginalOnly;
					visibilityTransaction.Commit();
				}
				using (Transaction extractionTransaction = new Transaction(doc, "Extract Rooms Data"))
				{
					extractionTransaction.Start();
					// The failure handler takes the failures raised by the temporary edits of this
					// transaction. Its collected text is appended to the exception message once
					// the group is closed.
					FailureHandlingOptions failureOptions = extractionTransaction.GetFailureHandlingOptions();
					failureOptions.SetFailuresPreprocessor(failureHandler);
					extractionTransaction.SetFailureHandlingOptions(failureOptions);
					foreach (T roomItem in roomItems)
					{
						RoomBoundaryData<T> boundaryData = GetBoundaryDataForSingleRoom(doc, roomItem, revitOperationData.ComputationHeight);
						if (boundaryData != null)
						{
							allBoundaryData.Add(boundaryData);
						}
						listService?.ProgressIncrement(1);
					}
					// This runs after all rooms because it needs to know which elements bound more
					// than one room.
					AddExternalCurvesToBoundaryGroups(doc, ref allBoundaryData, revitOperationData.ComputationHeight);
					listService?.ProgressIncrement(1);
					// Rolling back undoes every temporary edit: computation height, deleted
					// inserts and separators, temporary walls and duplicated wall types. Only the
					// in-memory boundary data survives, which is why finishings later look
					// elements up again by id.
					extractionTransaction.RollBack();
				}
				if (allBoundaryData?.Count > 0)
				{
					foreach (RoomBoundaryData<T> boundaryData in allBoundaryData)
					{
						List<BoundaryGroup> roomBoundaryGroups = boundaryData?.BoundaryLoops?.SelectMany(l => l.BoundaryGroups).ToList();
						List<BoundaryFinishing> roomFinishings = RegenerateRoomFinishingsByBoundaries(doc, retriever, roomBoundaryGroups, revitOperationData.TargetSide == TargetSide.External, boundaryData.RoomItem);
						if (roomFinishings?.Count > 0)
						{
							foreach (BoundaryFinishing finishing in roomFinishings)
							{
								try
								{
									T finishingItem = default;
									long linkInstanceIdValue = finishing.BoundaryData.LinkInstanceId?.GetValue() ?? -1L;
									// An item starts checked only when a previous checked
									// finishing had the same room id and boundary id. Everything
									// else is created unchecked by the ??= below.
									if (keepPreviousHighlights && previousCheckedFinishings != null
										&& previousCheckedFinishings.Any(f => f.RoomIdValue == finishing.RoomIdValue && f.BoundaryIdValue == finishing.BoundaryIdValue))
									{
										finishingItem = finishing.BoundaryData.Element.CreateItem<T>(linkInstanceIdValue, null);
										finishingItem.IsChecked = true;
									}
									finishingItem ??= finishing.BoundaryData.Element.CreateItem<T>(linkInstanceIdValue, null);
									finishingItem.ParentIdValue = boundaryData.RoomItem.IdValue;
									if (finishingItem is RoomItem)
									{
										finishingItem.RelatedIds = new HashSet<long> { boundaryData.RoomItem.IdValue };
									}
									boundaryData.RoomItem.Children.Add(finishingItem);
								}
								catch (Exception ex)
								{
									app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Handling itens highlights", ex.Message, ex.StackTrace));
								}
							}
							allRoomsFinishings.AddRange(roomFinishings);
							// Only rooms that produced at least one finishing are returned.
							roomsWithFinishings.Add(boundaryData.RoomItem);
						}
					}
					listService?.ProgressIncrement(1);
					if (allRoomsFinishings?.Count > 0)
					{
						// Duplicates with the same room, element and side are collapsed, keeping
						// the first one found; a wall that bounds several rooms on one side keeps
						// each room's finishing.
						finishings = [.. allRoomsFinishings
							.GroupBy(f => new { f.BoundaryData.Element, f.IsExternal, f.RoomIdValue })
							.Select(g => g.FirstOrDefault())];
					}
					// This runs even when no room produced a finishing. In that case finishings is
					// empty because it was cleared above.
					SettingExternalColumnsCurves(finishings);
					listService?.ProgressIncrement(1);
				}
				else
				{
					// Advances the two steps the other branch spends on finishing collection and
					// column curves.
					listService?.ProgressIncrement(2);
				}
				using (Transaction restoreTransaction = new Transaction(doc, TransactionStrings.SetWallsFinishings))
				{
					restoreTransaction.Start();
					doc.ActiveView.PartsVisibility = originalPartsVisibility;
					restoreTransaction.Commit();
				}
				// Assimilate merges the committed transactions into one undo step. Only visibility
				// was committed, and it is set back to its original value.
				transactionGroup.Assimilate();
			}
			app.ExceptionHandler.AppendToExceptionMessage(failureHandler?.GetFailureString());
			return roomsWithFinishings;
		}

		/// <summary>
		/// Turns boundary curves into offset closed loops. The first pass gives each curve an
		/// offset: a location-line offset for basic walls, userOffsetValue for other host objects,
		/// and zero for null elements, curtain elements when preventCurtainWallOffset is set, and
		/// the category id tested below. The second pass appends curves in dictionary order. When a
		/// curve cannot be joined, the current loop is closed and offset, and a new loop starts at
		/// that curve. Example: A, B and C join but D does not, so loop A-B-C is closed back to A,
		/// and D starts the next loop.
		/// </summary>
		private List<CurveLoop> P_GetCurveLoopsByBoundaries(IDictionary<Curve, Element> boundariesDict, double userOffsetValue, TLWallLocationLine wallLocationLine, bool preventCurtainWallOffset, out bool impossibleLoop)
		{
			impossibleLoop = false;
			List<CurveLoop> curveLoops = [];
			CurveLoop loop = new CurveLoop();
			List<double> offsets = [];
			CurveLoop offsetLoop = null;
			Dictionary<Curve, double> curveAndOffsetDict = [];
			for (int i = 0; i < boundariesDict.Keys.Count; i++)
			{
				Curve boundary = boundariesDict.Keys.ElementAt(i);
				bool applyOffset = false;
				double offsetValue = userOffsetValue;
				Element element = boundariesDict[boundary];
				// Elements whose category id equals the fixed value checked here get no offset,
				// the same as null elements.
				if (element != null && element.Category.Id.GetValue() != -2000066L)
				{
					HostObject hostObject = element as HostObject;
					if (preventCurtainWallOffset && (hostObject is Wall curtainWall && curtainWall.WallType.Kind == WallKind.Curtain || hostObject is CurtainSystem))
					{
						applyOffset = false;
					}
					else if (wallLocationLine != TLWallLocationLine.None && hostObject is Wall basicWall && basicWall.WallType.Kind == WallKind.Basic)
					{
						applyOffset = true;
						offsetValue = GetOffsetValue(boundary, basicWall, wallLocationLine, userOffsetValue);
					}
					else if (hostObject != null)
					{
						applyOffset = true;
					}
				}
				curveAndOffsetDict.Add(boundary, applyOffset ? offsetValue : 0d);
			}
			Curve lastCurve = null;
			Curve firstCurve = curveAndOffsetDict.Keys.FirstOrDefault();
			for (int i = 0; i < curveAndOffsetDict.Keys.Count; i++)
			{
				if (!AppendToLoop(ref loop, ref curveAndOffsetDict, i, ref offsets, ref lastCurve))
				{
					// The loop is closed against the dictionary curve before the failing one, not
					// against any bridging line added for it.
					lastCurve = curveAndOffsetDict.Keys.ElementAt(i - 1);
					AdjustLastToFirstInLoop(ref lastCurve, ref firstCurve, ref loop, ref offsets);
					// The first attempt uses a copy of the loop. The retry offsets the loop itself
					// with offsets equalised in place by AdjustOffsetsToImpossibleLoop.
					CurveLoop loopCopy = new CurveLoop();
					foreach (Curve curve in loop)
					{
						loopCopy.Append(curve);
					}
					offsetLoop = null;
					try
					{
						// CreateViaOffset needs one offset per curve. AppendToLoop and
						// AdjustLastToFirstInLoop add one offset for each curve they append, which
						// keeps the two lists the same length.
						offsetLoop = CurveLoop.CreateViaOffset(loopCopy, offsets, XYZ.BasisZ);
					}
					catch
					{
						AdjustOffsetsToImpossibleLoop(ref loopCopy, ref offsets);
						try
						{
							offsetLoop = CurveLoop.CreateViaOffset(loop, offsets, XYZ.BasisZ);
						}
						catch (Exception ex)
						{
							// The loop is dropped and the caller is told through impossibleLoop,
							// while the remaining loops are still built.
							impossibleLoop = true;
							app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Loop Via Offset", ex.Message, ex.StackTrace));
						}
					}
					if (offsetLoop != null && offsetLoop.Count() > 0)
					{
						curveLoops.Add(offsetLoop);
					}
					// The failing curve starts the new loop. Appending it again to an empty loop
					// succeeds directly.
					firstCurve = curveAndOffsetDict.Keys.ElementAt(i);
					loop = new CurveLoop();
					offsets = [];
					AppendToLoop(ref loop, ref curveAndOffsetDict, i, ref offsets, ref lastCurve);
				}
			}
			// The last loop is always closed against the final dictionary curve, whether or not a
			// split happened earlier.
			Curve lastLoopCurve = curveAndOffsetDict.Keys.LastOrDefault();
			AdjustLastToFirstInLoop(ref lastLoopCurve, ref firstCurve, ref loop, ref offsets);
			offsetLoop = null;
			try
			{
				offsetLoop = CurveLoop.CreateViaOffset(loop, offsets, XYZ.BasisZ);
			}
			catch
			{
				AdjustOffsetsToImpossibleLoop(ref loop, ref offsets);
				try
				{
					offsetLoop = CurveLoop.CreateViaOffset(loop, offsets, XYZ.BasisZ);
				}
				catch (Exception ex)
				{
					impossibleLoop = true;
					app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Loop Via Offset", ex.Message, ex.StackTrace));
				}
			}
			if (offsetLoop != null && offsetLoop.Count() > 0)
			{
				curveLoops.Add(offsetLoop);
			}
			return curveLoops;
		}

		/// <summary>
		/// Returns the distance from the boundary curve to the chosen wall location line, plus
		/// userOffsetValue. The side of the wall nearer the boundary midpoint decides which finish
		/// face the offset starts from and the sign used.
		/// </summary>
		private double GetOffsetValue(Curve boundary, Wall aWall, TLWallLocationLine wallLocationLine, double userOffsetValue)
		{
			double offset = 0d;
			XYZ midPoint = GeometryUtils.GetMidPoint(boundary);
			Face interiorFace = HostObjectUtils.GetSideFaces(aWall, ShellLayerType.Interior)
				.Select(r => aWall.GetGeometryObjectFromReference(r) as Face)
				.FirstOrDefault();
			Face exteriorFace = HostObjectUtils.GetSideFaces(aWall, ShellLayerType.Exterior)
				.Select(r => aWall.GetGeometryObjectFromReference(r) as Face)
				.FirstOrDefault();
			IntersectionResult interiorProjection = interiorFace?.Project(midPoint);
			IntersectionResult exteriorProjection = exteriorFace?.Project(midPoint);
			// When projecting the midpoint onto a face gives no result, a point on that face is
			// lifted to the midpoint's height and projected onto the boundary curve instead.
			interiorProjection ??= boundary.Project(interiorFace != null ? GeometryUtils.WithNewZValue(GeometryUtils.PointOnFace(interiorFace), midPoint.Z) : null);
			exteriorProjection ??= boundary.Project(exteriorFace != null ? GeometryUtils.WithNewZValue(GeometryUtils.PointOnFace(exteriorFace), midPoint.Z) : null);
			double interiorDistance = interiorProjection?.Distance ?? 0d;
			// When neither distance is known, both sides count as zero and the interior side is
			// used.
			bool isExteriorCloser = (exteriorProjection?.Distance ?? 0d) < interiorDistance;
			CompoundStructure structure = aWall.WallType.GetCompoundStructure();
			if (wallLocationLine == TLWallLocationLine.FinishFaceExterior)
			{
				// FinishFaceExterior ignores the nearer side and uses the full type width.
				offset = aWall.WallType.Width;
			}
			else
			{
				// Example: the exterior face is nearer and
				// GetOffsetForLocationLine(FinishFaceExterior) returns 0.4. WallCenterline then
				// yields 0.4 + userOffsetValue.
				double faceOffset = isExteriorCloser
					? structure.GetOffsetForLocationLine(WallLocationLine.FinishFaceExterior)
					: -structure.GetOffsetForLocationLine(WallLocationLine.FinishFaceInterior);
				if (wallLocationLine == TLWallLocationLine.WallCenterline)
				{
					offset = faceOffset;
				}
				else if (wallLocationLine == TLWallLocationLine.CoreCenterline)
				{
					// Example: faceOffset 0.4 and a CoreCenterline offset of 0.05 give 0.4 -
					// (-0.05) = 0.45.
					double coreCenterOffset = -structure.GetOffsetForLocationLine(WallLocationLine.CoreCenterline);
					offset = faceOffset - coreCenterOffset;
				}
				else if (wallLocationLine == TLWallLocationLine.CoreInterior)
				{
					// When the exterior face is nearer, CoreInterior uses the CoreExterior offset,
					// and the reverse holds in the CoreExterior branch.
					double coreOffset = isExteriorCloser
						? structure.GetOffsetForLocationLine(WallLocationLine.CoreExterior)
						: -structure.GetOffsetForLocationLine(WallLocationLine.CoreInterior);
					offset = faceOffset - coreOffset;
				}
				else if (wallLocationLine == TLWallLocationLine.CoreExterior)
				{
					double coreOffset = isExteriorCloser
						? structure.GetOffsetForLocationLine(WallLocationLine.CoreInterior)
						: -structure.GetOffsetForLocationLine(WallLocationLine.CoreExterior);
					offset = faceOffset - coreOffset;
				}
			}
			// Location lines without a branch above leave offset at zero, so only the user offset
			// applies.
			return offset + userOffsetValue;
		}

		/// <summary>
		/// Appends one dictionary curve to the loop and adds its offset. When a direct append
		/// throws, it measures the gap between the nearest ends of this curve and the previous one.
		/// Under the fixed gap limit, it bridges the gap with a line that carries the curve's
		/// offset. It returns false when the gap is larger or bridging fails, and the caller then
		/// starts a new loop.
		/// </summary>
		private bool AppendToLoop(ref CurveLoop loop, ref Dictionary<Curve, double> curveAndOffsetDict, int i, ref List<double> offsets, ref Curve lastCurve)
		{
			bool appended = false;
			Curve curve = curveAndOffsetDict.Keys.ElementAt(i);
			try
			{
				loop.Append(curve);
				offsets.Add(curveAndOffsetDict[curve]);
				lastCurve = curve;
				appended = true;
			}
			catch
			{
				// With no appended curve yet, the previous dictionary entry is used as the
				// neighbour.
				Curve previousCurve = lastCurve ?? curveAndOffsetDict.Keys.ElementAt(i - 1);
				(int curveEnd, int previousEnd, double distance) = GeometryUtils.GetClosesEndsBetweenCurves(curve, previousCurve);
				if (distance < 0.022965879265091863)
				{
					double offset = curveAndOffsetDict[curve];
					// A gap no longer than the short-curve tolerance would make a bridging line
					// too short to create. The curve's end is pulled back first so the connection
					// has room.
					if (distance <= shortCurveTolerance)
					{
						CurveData curveData = new CurveData(curve);
						GeometryUtils.ReduceAtEnd(curveData, curveEnd, shortCurveTolerance, shortCurveTolerance);
						curve = curveData.Curve;
					}
					Line connection = Line.CreateBound(previousCurve.GetEndPoint(previousEnd), curve.GetEndPoint(curveEnd));
					if (connection != null)
					{
						try
						{
							loop.Append(connection);
							// The bridging line and the curve both get the curve's offset, keeping
							// offsets aligned with loop entries.
							offsets.Add(offset);
							lastCurve = connection;
							loop.Append(curve);
							offsets.Add(offset);
							lastCurve = curve;
							appended = true;
						}
						catch
						{
						}
					}
				}
			}
			return appended;
		}

		/// <summary>
		/// Closes the loop when its last and first curves do not meet. The loop's final entry is
		/// replaced by lastCurve, which may have been shortened, and a closing line back to the
		/// first curve is added. The closing line reuses the last offset. On failure the loop is
		/// left unchanged, although lastCurve may already be shortened.
		/// </summary>
		private void AdjustLastToFirstInLoop(ref Curve lastCurve, ref Curve firstCurve, ref CurveLoop loop, ref List<double> offsets)
		{
			if (lastCurve == null || firstCurve == null)
			{
				return;
			}
			(int firstEnd, int lastEnd, double distance) = GeometryUtils.GetClosesEndsBetweenCurves(firstCurve, lastCurve);
			// Ends that already coincide need no closing line.
			if (firstCurve.GetEndPoint(firstEnd).IsAlmostEqualTo(lastCurve.GetEndPoint(lastEnd)))
			{
				return;
			}
			if (distance <= shortCurveTolerance)
			{
				CurveData curveData = new CurveData(lastCurve);
				GeometryUtils.ReduceAtEnd(curveData, lastEnd, shortCurveTolerance, shortCurveTolerance);
				lastCurve = curveData.Curve;
			}
			Line closingLine = Line.CreateBound(lastCurve.GetEndPoint(lastEnd), firstCurve.GetEndPoint(firstEnd));
			if (closingLine != null)
			{
				try
				{
					CurveLoop adjustedLoop = new CurveLoop();
					// Every curve except the final one is copied, so the final entry can be
					// swapped for the possibly shortened lastCurve.
					for (int i = 0; i < loop.Count() - 1; i++)
					{
						adjustedLoop.Append(loop.OfType<Curve>().ElementAt(i));
					}
					adjustedLoop.Append(lastCurve);
					adjustedLoop.Append(closingLine);
					loop = adjustedLoop;
					offsets.Add(offsets.LastOrDefault());
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Equalises the offsets of neighbouring curves that share an axis in plan view within 0.1
		/// by raising the smaller offset to the larger. Example: collinear curves with offsets 0.1
		/// and 0.3 both end at 0.3. It runs only when there is one offset per curve, makes a single
		/// forward pass and does not compare the last curve with the first.
		/// </summary>
		private void AdjustOffsetsToImpossibleLoop(ref CurveLoop loop, ref List<double> offsets)
		{
			if (loop?.Count() == offsets.Count)
			{
				for (int i = 0; i < loop.Count(); i++)
				{
					if (i + 1 < loop.Count() && offsets[i] != offsets[i + 1])
					{
						Curve curve = loop.ElementAt(i);
						if (curve != null && GeometryUtils.HasSameAxisInPlanView(curve, loop.ElementAt(i + 1), 0.1))
						{
							if (offsets[i] > offsets[i + 1])
							{
								offsets[i + 1] = offsets[i];
							}
							else
							{
								offsets[i] = offsets[i + 1];
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects one room's boundary groups per segment loop at the finish boundary location.
		/// All model edits happen in a sub-transaction that is rolled back before returning. With a
		/// positive computation height on a host-document room, walls are placed over beams, the
		/// level's computation height is raised and constraints are adjusted. Otherwise wall
		/// inserts near the room are deleted. Any exception is logged and the room yields null.
		/// </summary>
		private RoomBoundaryData<T> GetBoundaryDataForSingleRoom(Document document, T roomItem, double wallsComputationHeight)
		{
			RoomBoundaryData<T> roomBoundaryData = null;
			try
			{
				ElementData<Room> roomData = roomItem.GetElementData<T, Room>(document);
				Room room = roomData?.Element;
				if (room == null || !room.IsValidObject)
				{
					return roomBoundaryData;
				}
				double levelElevation;
				if (roomData.Transform == null)
				{
					levelElevation = room.Level.Elevation;
				}
				else
				{
					// For transformed rooms, the Z of the origin returned by roomData.GetPoint is
					// used, falling back to the level elevation.
					levelElevation = roomData.GetPoint(XYZ.Zero)?.Z ?? room.Level.Elevation;
				}
				roomItem.Children = [];
				List<BoundaryLoopInfo> boundaryLoops = [];
				List<long> usedLongitudinalIds = [];
				SpatialElementBoundaryOptions options = new() { SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish, StoreFreeBoundaryFaces = true };
				// The room solid is computed before any edit, so it describes the unchanged room.
				SpatialElementGeometryResults geometryResults = new SpatialElementGeometryCalculator(document, options).CalculateSpatialElementGeometry(room);
				// The boundary before edits. Later steps use it to find separators and objects
				// that stop bounding the room.
				List<BoundarySegment> firstSegments = [.. room.GetBoundarySegments(options).SelectMany(s => s)];
				double? roomUpperLimit = room.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET)?.AsDouble();
				using (SubTransaction subTransaction = new SubTransaction(document))
				{
					subTransaction.Start();
					List<WallReplacement> wallReplacements = null;
					HashSet<long> newBoundariesIds = null;
					if (wallsComputationHeight > 0d && !room.Document.IsLinked)
					{
						BoundingBoxXYZ roomBoundingBox = room.get_BoundingBox(document.ActiveView);
						if (roomData.Transform != null)
						{
							roomBoundingBox = roomBoundingBox != null ? GeometryUtils.GetSortedMinMax(roomBoundingBox, roomData.Transform, false) : null;
						}
						// Constraints are adjusted only when the raised height left the room with
						// a bounding box.
						if (roomBoundingBox != null && ChangeComputationHeightForWallsDataExtraction(document, room, roomData.Transform, roomBoundingBox, wallsComputationHeight, true, out wallReplacements))
						{
							List<Element> firstObjects = firstSegments?.Select(s => document.GetElement(s.ElementId)).ToList();
							newBoundariesIds = AdjustWallsConstraintsAfterChangedComputationHeight(document, room, options, roomBoundingBox, wallsComputationHeight, ref wallReplacements, firstObjects, levelElevation);
						}
					}
					else
					{
						DeleteRoomWallsNestedObjects(document, room, roomData.Transform);
					}
					List<IList<BoundarySegment>> segmentLoops = [.. room.GetBoundarySegments(options)];
					// After the height change, every boundary element not in the adjusted id set
					// is deleted, and the segments are read again so that only the expected
					// boundaries remain.
					if (newBoundariesIds?.Count > 0)
					{
						List<ElementId> intrusiveIds = [.. segmentLoops
							.SelectMany(b => b)
							.Select(b => b.ElementId)
							.Where(id => !newBoundariesIds.Contains(id.GetValue()))];
						if (intrusiveIds.Count > 0)
						{
							using (SubTransaction deleteTransaction = new SubTransaction(document))
							{
								deleteTransaction.Start();
								try
								{
									document.Delete(intrusiveIds);
								}
								catch (Exception ex)
								{
									app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Delete Intrusive Boundaries", ex.Message, ex.StackTrace));
								}
								deleteTransaction.Commit();
							}
							try
							{
								document.Regenerate();
							}
							catch
							{
							}
							segmentLoops = [.. room.GetBoundarySegments(options)];
						}
					}
					// Every element id in the final boundary. GetBoundarySegmentData uses it to
					// avoid borrowing an element that is already a boundary.
					List<long> allIds = [.. segmentLoops.SelectMany(s => s).Select(s => s.ElementId.GetValue())];
					Solid roomSolid = roomData.Transform != null
						? SolidUtils.CreateTransformed(geometryResults.GetGeometry(), roomData.Transform)
						: geometryResults.GetGeometry();
					foreach (IList<BoundarySegment> segmentLoop in segmentLoops)
					{
						List<BoundaryGroup> loopGroups = [];
						for (int i = 0; i < segmentLoop.Count; i++)
						{
							BoundarySegmentData segmentData = GetBoundarySegmentData(room, roomData.Transform, allIds, segmentLoop, i);
							BoundarySegment segment = segmentData.Segment;
							ElementData<Element> boundaryTransformData = new ElementData<Element>(segmentData.Boundary, null, null);
							if (boundaryTransformData.Element == null)
							{
								continue;
							}
							bool isRoomLinked = room.Document.IsLinked;
							bool isLinked = isRoomLinked;
							long linkIdValue = -1L;
							double boundaryWidth = -1d;
							FamilyInstance replacedBeam = null;
							Wall replacedWall = null;
							ElementData<Element> replacementWallData = new ElementData<Element>(null, null, null);
							WallReplacement wallReplacement = null;
							if (wallReplacements?.Count > 0)
							{
								// A temporary wall is mapped back to the beam or linked wall it
								// was placed over, so the group refers to the original element.
								wallReplacement = wallReplacements.FirstOrDefault(r => r.NewWall.Id.GetValue() == boundaryTransformData.Element.Id.GetValue());
								replacedBeam = wallReplacement?.ReplacedBeam;
								replacedWall = wallReplacement?.ReplacedWall;
								boundaryWidth = wallReplacement?.ReplacementWidth ?? boundaryWidth;
							}
							if (replacedBeam != null)
							{
								replacementWallData.Element = boundaryTransformData.Element;
								replacementWallData.Transform = boundaryTransformData.Transform;
								// A beam from a link takes the link instance's transform and id,
								// so the finishing can find it in the link document later.
								if (replacedBeam.Document.IsLinked)
								{
									isLinked = true;
									RevitLinkInstance beamLinkInstance = document.GetElement(IdExtensions.NewElementId(wallReplacement?.LinkInstanceId ?? -1L)) as RevitLinkInstance;
									linkIdValue = wallReplacement?.LinkInstanceId ?? -1L;
									boundaryTransformData.Transform = beamLinkInstance?.GetTransform();
								}
								segmentData.Boundary = replacedBeam;
								boundaryTransformData.Element = replacedBeam;
							}
							// A replaced wall always comes from a link, so it is marked linked
							// unconditionally.
							if (replacedWall != null)
							{
								replacementWallData.Element = boundaryTransformData.Element;
								replacementWallData.Transform = boundaryTransformData.Transform;
								isLinked = true;
								RevitLinkInstance wallLinkInstance = document.GetElement(IdExtensions.NewElementId(wallReplacement?.LinkInstanceId ?? -1L)) as RevitLinkInstance;
								linkIdValue = wallReplacement?.LinkInstanceId ?? -1L;
								boundaryTransformData.Transform = wallLinkInstance?.GetTransform();
								segmentData.Boundary = replacedWall;
								boundaryTransformData.Element = replacedWall;
							}
							if (boundaryTransformData.Element is RevitLinkInstance boundaryLinkInstance)
							{
								// A link instance boundary is resolved to the linked element that
								// the segment names, using the link's transform.
								if (segment == null || segment.LinkElementId?.GetValue() != -1L)
								{
									isLinked = true;
									boundaryTransformData.Element = boundaryLinkInstance.GetLinkDocument().GetElement(segment?.LinkElementId);
									boundaryTransformData.Transform = boundaryLinkInstance.GetTransform();
								}
							}
							if (boundaryTransformData.Element != null)
							{
								// Only walls, face walls and family instances produce groups.
								// Curtain walls are skipped as well.
								if (boundaryTransformData.Element is not Wall && boundaryTransformData.Element is not FaceWall && boundaryTransformData.Element is not FamilyInstance)
								{
									continue;
								}
								if (boundaryTransformData.Element is Wall boundaryWall && boundaryWall.WallType.Kind == WallKind.Curtain)
								{
									continue;
								}
							}
							if (boundaryTransformData.Element is HostObject hostObject)
							{
								boundaryWidth = hostObject.GetWallType()?.Width ?? boundaryWidth;
							}
							double slantAngle = 0d;
							if (replacedBeam == null && replacedWall == null)
							{
								// For linked boundaries that were not replaced, the link id is the
								// segment's own ElementId value.
								linkIdValue = isLinked ? segment != null ? segment.ElementId.GetValue() : -1L : -1L;
							}
							if (roomData.Transform != null)
							{
								boundaryTransformData.Transform = roomData.Transform;
							}
							Curve roomCurve = segmentData.Curve;
							Curve previousRoomCurve = loopGroups.LastOrDefault()?.RoomCurve;
							long? previousElementIdValue = loopGroups.LastOrDefault()?.ElementIdValue;
							// Consecutive segments of the same element where the earlier curve
							// equals or contains the current one keep only the longer curve.
							// Example: earlier length 5 and current length 3 skips the current
							// one, while earlier 3 and current 5 replaces the earlier group.
							if (previousRoomCurve != null && previousElementIdValue.HasValue
								&& previousElementIdValue == boundaryTransformData.Element?.Id?.GetValue())
							{
								SetComparisonResult comparison = previousRoomCurve.Intersect(roomCurve);
								if (comparison == SetComparisonResult.Equal || comparison == SetComparisonResult.Superset)
								{
									if (previousRoomCurve.Length >= roomCurve?.Length)
									{
										continue;
									}
									loopGroups.RemoveAt(loopGroups.Count - 1);
								}
							}
							if (boundaryTransformData.Element is Wall locationWall)
							{
								Curve wallCurve = (locationWall.Location as LocationCurve)?.Curve;
								if (locationWall.CrossSection == WallCrossSection.SingleSlanted)
								{
									Parameter slantParameter = locationWall.get_Parameter(BuiltInParameter.WALL_SINGLE_SLANT_ANGLE_FROM_VERTICAL);
									double slantValue = slantParameter != null ? slantParameter.AsDouble() : 0d;
									// Example: the room curve's start point lies 1 from the wall's
									// end point and 4 from its start point, so startsAtWallEnd is
									// true and the angle is negated.
									bool startsAtWallEnd = wallCurve != null
										&& roomCurve?.GetEndPoint(0).DistanceTo(wallCurve.GetEndPoint(0)) > roomCurve?.GetEndPoint(0).DistanceTo(wallCurve.GetEndPoint(1));
									slantAngle = startsAtWallEnd ? -slantValue : slantValue;
								}
							}
							// Family instances outside structural framing become column groups
							// without an outer curve. AddColumnsCurvesToBoundaryGroups adds those
							// pieces later.
							if (boundaryTransformData.Element is FamilyInstance column && !column.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming))
							{
								BoundaryGroup columnGroup = new BoundaryGroup(boundaryTransformData, column.Id.GetValue(), roomItem.IdValue, roomCurve, null, boundaryWidth, 0d, false, isLinked, linkIdValue, isRoomLinked);
								loopGroups.Add(columnGroup);
							}
							else
							{
								bool isNotFamilyInstance = boundaryTransformData.Element is not FamilyInstance;
								long boundaryIdValue = boundaryTransformData.Element?.Id?.GetValue() ?? -1L;
								Curve externalCurve = null;
								// A replaced linked wall gets its outer curve here, at computation
								// elevation, from the temporary wall while it still exists. Each
								// element gets one per room.
								if (!usedLongitudinalIds.Contains(boundaryIdValue) && isNotFamilyInstance && replacedWall != null)
								{
									double computationElevation = levelElevation + wallsComputationHeight;
									XYZ roomCurveMidPoint = roomCurve != null ? GeometryUtils.GetMidPoint(roomCurve) : null;
									externalCurve = GeometryUtils.GetLongitudinalCurve(replacementWallData, document, computationElevation, null, roomCurveMidPoint, true, slantAngle != 0d);
									usedLongitudinalIds.Add(boundaryIdValue);
								}
								BoundaryGroup boundaryGroup = new BoundaryGroup(boundaryTransformData, boundaryIdValue, roomItem.IdValue, roomCurve, externalCurve, boundaryWidth, slantAngle, isNotFamilyInstance, isLinked, linkIdValue, isRoomLinked);
								loopGroups.Add(boundaryGroup);
							}
						}
						boundaryLoops.Add(new BoundaryLoopInfo(loopGroups, levelElevation, roomUpperLimit, roomSolid));
					}
					roomBoundaryData = new RoomBoundaryData<T>(roomItem, boundaryLoops);
					// Rolling back per room means the next room is read from the unedited model.
					subTransaction.RollBack();
				}
			}
			catch (Exception ex)
			{
				app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "General Room Finishing Data Building", ex.Message, ex.StackTrace));
			}
			return roomBoundaryData;
		}

		/// <summary>
		/// Prepares the raised-height boundary of one room and returns the element ids that should
		/// bound it. It deletes base separators that are covered above and low walls, deletes
		/// objects that no longer bound the room, places walls over linked walls, resets wall base
		/// offsets and finally sets the level computation height back to zero. wallReplacements
		/// gets the linked-wall replacements appended to it.
		/// </summary>
		private HashSet<long> AdjustWallsConstraintsAfterChangedComputationHeight(Document document, Room room, SpatialElementBoundaryOptions spatialElementBoundaryOptions, BoundingBoxXYZ originalHeightBoundingBox, double newComputationHeight, ref List<WallReplacement> wallReplacements, List<Element> firstObjects, double levelElevation)
		{
			HashSet<long> newBoundariesIds = [];
			wallReplacements ??= [];
			double computationElevation = room.Level.Elevation + newComputationHeight;
			XYZ newMax = GeometryUtils.WithNewZValue(originalHeightBoundingBox.Max, computationElevation);
			Outline outline = new Outline(originalHeightBoundingBox.Min, newMax);
			// Walls whose boxes meet the space from the original bottom up to the computation
			// elevation, with a tolerance of 0.1, are the candidates for new boundaries.
			BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(outline, 0.1);
			List<Wall> newBoundaryWalls = [.. document.GetElementsOfClass<Wall>(false, null).Where(e => bBoxFilter.PassesFilter(e))];
			try
			{
				List<ModelCurve> separationLines = [.. firstObjects.OfType<ModelCurve>()];
				if (separationLines.Count > 0 && originalHeightBoundingBox?.Min != null)
				{
					bool allSeparatorsCovered = true;
					foreach (ModelCurve separationLine in separationLines)
					{
						if (!IsThereNewBoundaryAboveCurve(separationLine?.GeometryCurve, newBoundaryWalls, newComputationHeight))
						{
							allSeparatorsCovered = false;
						}
					}
					// Separation lines are deleted only when every one of them has a new wall
					// above it. Otherwise all of them stay.
					if (allSeparatorsCovered)
					{
						List<ElementId> separationLineIds = [.. separationLines.Select(c => c.Id)];
						GeometryUtils.DeleteElementsById(document, separationLineIds, false, true);
						try
						{
							document.Regenerate();
						}
						catch
						{
						}
					}
				}
			}
			catch (Exception ex)
			{
				app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Trying to delete Separation Lines at the base", ex.Message, ex.StackTrace));
			}
			List<ElementId> idsToDelete = [];
			if (newBoundaryWalls?.Count > 0)
			{
				foreach (Wall wall in newBoundaryWalls)
				{
					Curve highestCurve = GeometryUtils.GetHighestCurve(wall);
					double? highestCurveZ = highestCurve != null ? GeometryUtils.GetMidPoint(highestCurve).Z : null;
					// A null height compares as false, so walls without a highest curve are kept.
					// Example: a top midpoint at 3.0 with computation elevation 3.5 is deleted.
					if (highestCurveZ < computationElevation)
					{
						idsToDelete.Add(wall.Id);
					}
				}
			}
			// Segments are read before the deletions below, and their ids decide which original
			// objects count as obsolete.
			List<BoundarySegment> segments = [.. room.GetBoundarySegments(spatialElementBoundaryOptions).SelectMany(s => s)];
			IEnumerable<long> newElementIds = segments.Select(s => s.ElementId.GetValue());
			// Original boundary objects missing from the new boundary are deleted. Link instances
			// are left alone.
			List<ElementId> obsoleteIds = [.. firstObjects
				.Where(o => o?.IsValidObject == true && o is not RevitLinkInstance && !newElementIds.Contains(o.Id.GetValue()))
				.Select(e => e.Id)];
			if (obsoleteIds.Count > 0)
			{
				idsToDelete.AddRange(obsoleteIds);
			}
			if (idsToDelete.Count > 0)
			{
				GeometryUtils.DeleteElementsById(document, idsToDelete, false, true);
				try
				{
					document.Regenerate();
				}
				catch
				{
				}
			}
			// Each segment boundary adds an id to the result. A linked wall is replaced with a
			// temporary host wall when possible, and that wall's id is used instead.
			foreach (BoundarySegment segment in segments)
			{
				Element boundary = document.GetElement(segment.ElementId);
				if (boundary != null)
				{
					long linkElementIdValue = segment.LinkElementId?.GetValue() ?? -1L;
					if (boundary is RevitLinkInstance linkInstance && linkElementIdValue != -1L)
					{
						if (linkInstance.GetLinkDocument().GetElement(segment.LinkElementId) is Wall linkedWall)
						{
							WallReplacement wallReplacement = PlaceWallOverLinkedWallAboveBoundary(document, linkedWall, linkInstance.GetTransform(), linkInstance.Id.GetValue(), room, newComputationHeight);
							// When no replacement could be made, the segment's own id is kept as
							// the boundary.
							if (wallReplacement?.NewWall != null)
							{
								boundary = wallReplacement.NewWall;
								wallReplacements.Add(wallReplacement);
								newBoundariesIds.Add(boundary.Id.GetValue());
							}
							else
							{
								newBoundariesIds.Add(segment.ElementId.GetValue());
							}
						}
						else
						{
							newBoundariesIds.Add(segment.ElementId.GetValue());
						}
					}
					else
					{
						newBoundariesIds.Add(segment.ElementId.GetValue());
					}
				}
				if (boundary is Wall wall && wall.WallType.Kind != WallKind.Curtain)
				{
					Parameter baseOffsetParameter = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
					double baseOffset = baseOffsetParameter.AsDouble();
					Parameter topOffsetParameter = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
					double topOffset = topOffsetParameter != null ? topOffsetParameter.AsDouble() : 0d;
					// A base offset tied to a global parameter is detached first, so it can be set
					// directly.
					ElementId globalParameterId = baseOffsetParameter.GetAssociatedGlobalParameter();
					if (globalParameterId != null && globalParameterId != ElementId.InvalidElementId)
					{
						baseOffsetParameter.DissociateFromGlobalParameter();
					}
					// A positive base offset is reset to zero and the top-offset handling is
					// skipped for that wall.
					if (baseOffset > 0d)
					{
						try
						{
							wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.Set(0d);
						}
						catch (Exception ex)
						{
							app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Set Base Wall Offset", ex.Message, ex.StackTrace));
						}
						continue;
					}
					// Equivalent to baseOffset + topOffset being negative. Example: -1 and 0.5
					// give -0.5, so the top constraint is cleared, the top offset is written back
					// and the base offset is set to zero.
					if (levelElevation + baseOffset + topOffset < levelElevation)
					{
						try
						{
							wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE)?.Set(ElementId.InvalidElementId);
							if (topOffsetParameter != null && !topOffsetParameter.IsReadOnly)
							{
								topOffsetParameter.Set(topOffset);
								wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.Set(0d);
							}
						}
						catch (Exception ex)
						{
							app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Set Base Wall Offset", ex.Message, ex.StackTrace));
						}
					}
				}
			}
			using (SubTransaction restoreTransaction = new SubTransaction(document))
			{
				restoreTransaction.Start();
				try
				{
					// The computation height is set back to zero rather than to a stored earlier
					// value.
					room.Level.get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT)?.Set(0d);
				}
				catch (Exception ex)
				{
					app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Return Computation Height", ex.Message, ex.StackTrace));
				}
				restoreTransaction.Commit();
			}
			try
			{
				document.Regenerate();
			}
			catch
			{
			}
			return newBoundariesIds;
		}

		/// <summary>
		/// Returns true when any of the walls' largest solids crosses a short horizontal test line.
		/// The line starts at the curve midpoint raised by computationHeight. Null walls are
		/// ignored.
		/// </summary>
		private bool IsThereNewBoundaryAboveCurve(Curve curve, ICollection<Wall> newBoundaries, double computationHeight)
		{
			XYZ testPoint = GeometryUtils.GetMidPoint(curve) + XYZ.BasisZ.Multiply(computationHeight);
			Line testLine = Line.CreateBound(testPoint, testPoint + XYZ.BasisX.Multiply(0.16404199475065617));
			foreach (Wall wall in newBoundaries)
			{
				SolidCurveIntersection intersection = wall != null
					? GeometryUtils.GetBiggestSolid(wall, false, false)?.IntersectWithCurve(testLine, null)
					: null;
				if (intersection?.SegmentCount > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Places walls over beams first, then raises the level's room computation height and
		/// regenerates. When the room loses its bounding box at the new height, the height goes
		/// back to zero and false is returned. wallsToBeams holds the created walls in both cases,
		/// and inserts are deleted whenever deleteNestedObjects is set.
		/// </summary>
		private bool ChangeComputationHeightForWallsDataExtraction(Document document, Room room, Transform roomTransform, BoundingBoxXYZ originalHeightBoundingBox, double wallsComputationHeight, bool deleteNestedObjects, out List<WallReplacement> wallsToBeams)
		{
			bool heightChanged = false;
			wallsToBeams = PlaceWallsOverBeamsAboveBoundaries(document, room, roomTransform, originalHeightBoundingBox, wallsComputationHeight);
			using (SubTransaction changeTransaction = new SubTransaction(document))
			{
				changeTransaction.Start();
				try
				{
					room.Level.get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT)?.Set(wallsComputationHeight);
				}
				catch (Exception ex)
				{
					app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Change Computation Height", ex.Message, ex.StackTrace));
				}
				changeTransaction.Commit();
			}
			try
			{
				document.Regenerate();
			}
			catch
			{
			}
			if (room?.get_BoundingBox(document.ActiveView) == null)
			{
				using (SubTransaction restoreTransaction = new SubTransaction(document))
				{
					restoreTransaction.Start();
					try
					{
						room?.Level?.get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT)?.Set(0d);
					}
					catch (Exception ex)
					{
						app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Return Computation Height", ex.Message, ex.StackTrace));
					}
					restoreTransaction.Commit();
				}
				try
				{
					document.Regenerate();
				}
				catch
				{
				}
			}
			else
			{
				heightChanged = true;
			}
			if (deleteNestedObjects)
			{
				DeleteRoomWallsNestedObjects(document, room, roomTransform);
			}
			return heightChanged;
		}

		/// <summary>
		/// Creates a short temporary wall along each beam that passes over a room boundary segment,
		/// centred on the computation height. A beam qualifies when its solid meets a test line
		/// from the raised segment midpoint toward the beam's location curve. Each beam is replaced
		/// at most once, and the walls and the beams they cover are returned.
		/// </summary>
		private List<WallReplacement> PlaceWallsOverBeamsAboveBoundaries(Document document, Room room, Transform roomTransform, BoundingBoxXYZ originalHeightBoundingBox, double computationHeight)
		{
			List<WallReplacement> wallReplacements = [];
			XYZ min = originalHeightBoundingBox.Min;
			XYZ max = originalHeightBoundingBox.Max;
			XYZ center = (max + min) / 2d;
			XYZ toMin = Line.CreateBound(center, min).Direction;
			XYZ toMax = Line.CreateBound(center, max).Direction;
			// Each corner is pushed one unit outward along the diagonal from the centre, and the
			// top is set to the computation elevation.
			Outline outline = new Outline(min.Add(toMin), GeometryUtils.WithNewZValue(max.Add(toMax), room.Level.Elevation + computationHeight));
			BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(outline);
			List<ElementData<FamilyInstance>> beamsData = [];
			List<ElementData<FamilyInstance>> allBeamsData = document.GetElementsDataOfCategory<FamilyInstance>(BuiltInCategory.OST_StructuralFraming, true, null);
			// Beams are grouped by transform. Beams from each link are tested against the room box
			// moved into that link's coordinates, and host beams are tested against the plain box.
			List<Transform> transforms = allBeamsData?
				.GroupBy(b => b.Transform)
				.Select(g => g.FirstOrDefault().Transform)
				.ToList();
			if (transforms?.Count > 0)
			{
				foreach (Transform transform in transforms)
				{
					BoundingBoxXYZ boundingBox = new() { Min = originalHeightBoundingBox.Min, Max = originalHeightBoundingBox.Max };
					if (transform != null)
					{
						boundingBox = GeometryUtils.GetSortedMinMax(boundingBox, transform, true);
						XYZ transformedMin = boundingBox.Min;
						XYZ transformedMax = boundingBox.Max;
						XYZ transformedCenter = (transformedMax + transformedMin) / 2d;
						XYZ toTransformedMin = Line.CreateBound(transformedCenter, transformedMin).Direction;
						XYZ toTransformedMax = Line.CreateBound(transformedCenter, transformedMax).Direction;
						Outline transformedOutline = new Outline(transformedMin.Add(toTransformedMin), GeometryUtils.WithNewZValue(transformedMax.Add(toTransformedMax), room.Level.Elevation + computationHeight));
						BoundingBoxIntersectsFilter transformBBoxFilter = new BoundingBoxIntersectsFilter(transformedOutline);
						beamsData.AddRange(allBeamsData.Where(e => Equals(e.Transform, transform) && transformBBoxFilter.PassesFilter(e.Element)));
					}
					else
					{
						beamsData.AddRange(allBeamsData.Where(e => e.Transform == null && bBoxFilter.PassesFilter(e.Element)));
					}
				}
			}
			if (beamsData.Count <= 0)
			{
				return wallReplacements;
			}
			SpatialElementBoundaryOptions options = new() { SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Center, StoreFreeBoundaryFaces = true };
			// Segments are read at the wall centre location for this test, unlike the finish
			// location used elsewhere.
			List<BoundarySegment> segments = [.. room.GetBoundarySegments(options).SelectMany(s => s)];
			HashSet<FamilyInstance> replacedBeams = [];
			foreach (BoundarySegment segment in segments)
			{
				Curve segmentCurve = roomTransform != null ? segment.GetCurve().CreateTransformed(roomTransform) : segment.GetCurve();
				XYZ testPoint = GeometryUtils.GetMidPoint(segmentCurve) + XYZ.BasisZ.Multiply(computationHeight);
				foreach (ElementData<FamilyInstance> beamData in beamsData)
				{
					FamilyInstance beam = beamData?.Element;
					Solid beamSolid = beamData?.Transform != null
						? SolidUtils.CreateTransformed(GeometryUtils.GetBiggestSolid(beam, false, false), beamData.Transform)
						: beam != null ? GeometryUtils.GetBiggestSolid(beam, false, false) : null;
					Curve beamCurve = beamData?.Transform != null
						? (beam?.Location as LocationCurve)?.Curve.CreateTransformed(beamData.Transform)
						: (beam?.Location as LocationCurve)?.Curve;
					if (beamCurve == null)
					{
						continue;
					}
					XYZ direction = Line.CreateBound(testPoint, beamCurve.Project(testPoint).XYZPoint).Direction;
					Line testLine = Line.CreateBound(testPoint, testPoint + direction.Multiply(0.32808398950131235));
					if (beamSolid?.IntersectWithCurve(testLine, null)?.SegmentCount > 0 && !replacedBeams.Contains(beam))
					{
						WallType wallType = GetWallTypeForReplacement(document, beam);
						if (wallType != null)
						{
							double wallHeight = 0.32808398950131235;
							// The base offset centres the wall on the computation height. Example:
							// computationHeight 4 and wall height h give a wall from 4 - h/2 to 4
							// + h/2 above the level.
							double wallOffset = computationHeight - wallHeight / 2d;
							using (SubTransaction subTransaction = new SubTransaction(document))
							{
								subTransaction.Start();
								try
								{
									Wall newWall = Wall.Create(document, beamCurve, wallType.Id, room.LevelId, wallHeight, wallOffset, false, false);
									wallReplacements.Add(new WallReplacement(newWall, beam, beamData?.LinkInstanceId?.GetValue() ?? -1L, wallType.Width));
								}
								catch (Exception ex)
								{
									app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Change Computation Height", ex.Message, ex.StackTrace));
								}
								subTransaction.Commit();
								// The beam is marked as replaced even when wall creation failed,
								// so it is not tried again for later segments.
								replacedBeams.Add(beam);
							}
							try
							{
								document.Regenerate();
							}
							catch
							{
							}
						}
					}
				}
			}
			return wallReplacements;
		}

		/// <summary>
		/// Copies a linked wall's location curve into host coordinates and creates a temporary host
		/// wall there, centred on the computation height in the same way as beam replacements. A
		/// single-slanted cross-section and its slant angle are copied. It returns null when no
		/// wall type fits or creation fails.
		/// </summary>
		private WallReplacement PlaceWallOverLinkedWallAboveBoundary(Document document, Wall linkedWall, Transform linkTransform, long linkInstanceId, Room room, double computationHeight)
		{
			WallReplacement wallReplacement = null;
			WallType wallType = GetWallTypeForReplacement(document, linkedWall);
			Curve wallCurve = (linkedWall.Location as LocationCurve).Curve.CreateTransformed(linkTransform);
			if (wallType == null || wallCurve == null)
			{
				return wallReplacement;
			}
			double wallHeight = 0.32808398950131235;
			double wallOffset = computationHeight - wallHeight / 2d;
			using (SubTransaction subTransaction = new SubTransaction(document))
			{
				subTransaction.Start();
				try
				{
					Wall newWall = Wall.Create(document, wallCurve, wallType.Id, room.LevelId, wallHeight, wallOffset, false, false);
					if (linkedWall.CrossSection == WallCrossSection.SingleSlanted)
					{
						Parameter linkedSlantParameter = linkedWall.get_Parameter(BuiltInParameter.WALL_SINGLE_SLANT_ANGLE_FROM_VERTICAL);
						newWall.CrossSection = linkedWall.CrossSection;
						Parameter slantParameter = newWall.get_Parameter(BuiltInParameter.WALL_SINGLE_SLANT_ANGLE_FROM_VERTICAL);
						if (slantParameter != null && !slantParameter.IsReadOnly)
						{
							slantParameter.Set(linkedSlantParameter?.AsDouble() ?? 0d);
						}
					}
					wallReplacement = new WallReplacement(newWall, linkedWall, linkInstanceId, wallType.Width);
				}
				catch (Exception ex)
				{
					app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "PlaceWallOverLinkedWallAboveBoundary", ex.Message, ex.StackTrace));
				}
				subTransaction.Commit();
			}
			try
			{
				document.Regenerate();
			}
			catch
			{
			}
			return wallReplacement;
		}

		/// <summary>
		/// Deletes the inserts of every wall whose box meets the room's box, so boundaries read
		/// afterwards come from walls without them. When the room has no bounding box in the active
		/// view, nothing is deleted.
		/// </summary>
		private void DeleteRoomWallsNestedObjects(Document document, Room room, Transform roomTransform)
		{
			using (SubTransaction subTransaction = new SubTransaction(document))
			{
				subTransaction.Start();
				BoundingBoxXYZ boundingBox = room.get_BoundingBox(document.ActiveView);
				if (boundingBox == null)
				{
					subTransaction.RollBack();
				}
				else
				{
					if (roomTransform != null)
					{
						boundingBox = GeometryUtils.GetSortedMinMax(boundingBox, roomTransform, false);
					}
					Outline outline = new Outline(boundingBox.Min, boundingBox.Max);
					BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(outline);
					foreach (Wall wall in document.GetElementsOfClass<Wall>(false, null).Where(e => bBoxFilter.PassesFilter(e)).ToList())
					{
						try
						{
							IList<ElementId> insertIds = wall.FindInserts(true, true, false, true);
							document.Delete(insertIds);
						}
						catch (Exception ex)
						{
							app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Find Inserts", ex.Message, ex.StackTrace));
						}
					}
					subTransaction.Commit();
				}
			}
			try
			{
				document.Regenerate();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Finds or builds a wall type whose width matches the element being covered. For a beam,
		/// the width is the shortest edge of its lowest face, and for a wall, its type width. An
		/// existing prefixed type of equal width is reused. Otherwise a type with a compound
		/// structure is duplicated, renamed with the prefix and counter, and given a single
		/// structural layer of that width. It returns null when the width is zero or the structure
		/// cannot be set.
		/// </summary>
		private WallType GetWallTypeForReplacement(Document document, Element elementToBeReplaced)
		{
			string replacementWallTypePrefix = string.Empty;
			double replacementWidth = 0d;
			if (elementToBeReplaced is FamilyInstance beam)
			{
				Solid beamSolid = GeometryUtils.GetBiggestSolid(beam, false, false);
				Face lowestFace = beamSolid != null ? GeometryUtils.GetLowestFace(beamSolid, false) : null;
				List<Curve> faceCurves = lowestFace != null ? GeometryUtils.GetAllCurvesInFace(lowestFace) : null;
				// Example: a lowest face with edges 0.3 and 2.0 gives a width of 0.3.
				replacementWidth = faceCurves?.OrderBy(c => c.Length).FirstOrDefault()?.Length ?? 0d;
				replacementWallTypePrefix = FamilyNames.BeamReplacement;
			}
			else if (elementToBeReplaced is Wall wall)
			{
				replacementWidth = wall.GetWallType()?.Width ?? 0d;
				replacementWallTypePrefix = FamilyNames.WallReplacement;
			}
			if (replacementWidth == 0d)
			{
				return null;
			}
			WallType wallType = null;
			// Types duplicated inside a transaction that was later rolled back are no longer valid
			// objects, so they are filtered out here.
			List<WallType> prefixedWallTypes = [.. existingWallTypes.Where(t => t?.IsValidObject == true && t.Name.StartsWith(replacementWallTypePrefix))];
			if (prefixedWallTypes.Count > 0)
			{
				wallType = prefixedWallTypes.FirstOrDefault(t => t?.IsValidObject == true && NumbersConverter.IsValueEqual(t.Width, replacementWidth, 1e-10));
			}
			if (wallType != null)
			{
				return wallType;
			}
			WallType baseWallType = existingWallTypes.FirstOrDefault(t => t.GetCompoundStructure() != null);
			if (baseWallType != null)
			{
				using (SubTransaction subTransaction = new SubTransaction(document))
				{
					subTransaction.Start();
					try
					{
						wallType = baseWallType.Duplicate(replacementWallTypePrefix + " " + tempWallTypeCount.ToString()) as WallType;
						existingWallTypes.Add(wallType);
						tempWallTypeCount++;
					}
					catch (Exception ex)
					{
						app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Duplicate Wall Type for Wall Replacement", ex.Message, ex.StackTrace));
					}
					subTransaction.Commit();
				}
				try
				{
					document.Regenerate();
				}
				catch
				{
				}
			}
			if (wallType != null)
			{
				if (NumbersConverter.IsValueEqual(wallType.Width, replacementWidth, 1e-10))
				{
					return wallType;
				}
				CompoundStructure structure = wallType.GetCompoundStructure();
				List<CompoundStructureLayer> layers = [];
				CompoundStructureLayer layer = new CompoundStructureLayer(replacementWidth, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId);
				layers.Add(layer);
				// All existing layers are replaced by one layer, so the type width becomes
				// replacementWidth.
				structure.SetLayers(layers);
				if (structure.IsLayerValid(layers.IndexOf(layer), layer))
				{
					try
					{
						// Index 0 is the only layer, so it carries the structural material.
						structure.StructuralMaterialIndex = 0;
						wallType.SetCompoundStructure(structure);
						return wallType;
					}
					catch (Exception ex)
					{
						app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Change WallType Structure for Beam Replacement", ex.Message, ex.StackTrace));
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Resolves the element and curve for the segment at index i, with curves moved into host
		/// coordinates when the room is transformed. A segment without an element borrows a family
		/// instance from the previous neighbour, or else the next one, wrapping around the loop.
		/// Failing that, it tries the element whose id is one below or one above the previous
		/// neighbour's id and is not already a boundary. That element is kept only if it is a wall
		/// whose solid meets the curve.
		/// </summary>
		private BoundarySegmentData GetBoundarySegmentData(Room room, Transform roomTransform, List<long> allIds, IList<BoundarySegment> boundarySegmentList, int i)
		{
			BoundarySegmentData segmentData = new BoundarySegmentData();
			BoundarySegment segment = boundarySegmentList[i];
			ElementId boundaryId = segment.ElementId;
			Curve curve = roomTransform != null ? segment.GetCurve().CreateTransformed(roomTransform) : segment.GetCurve();
			segmentData.Curve = curve;
			if (boundaryId.GetValue() == -1L)
			{
				// Index 0 uses the last segment as its previous neighbour, and the last index uses
				// index 0 as its next.
				int previousIndex = i > 0 ? i - 1 : boundarySegmentList.Count - 1;
				int nextIndex = i < boundarySegmentList.Count - 1 ? i + 1 : 0;
				BoundarySegment neighbourSegment = boundarySegmentList[previousIndex];
				long previousIdValue = neighbourSegment.ElementId.GetValue();
				BoundarySegmentData neighbourData = GetBoundaryAndSegmentIfFamilyInstance(room, neighbourSegment, previousIdValue);
				if (!neighbourData.IsFamilyInstance)
				{
					neighbourSegment = boundarySegmentList[nextIndex];
					long nextIdValue = neighbourSegment.ElementId.GetValue();
					neighbourData = GetBoundaryAndSegmentIfFamilyInstance(room, neighbourSegment, nextIdValue);
				}
				segmentData.IsFamilyInstance = neighbourData.IsFamilyInstance;
				if (segmentData.IsFamilyInstance)
				{
					segmentData.Boundary = neighbourData.Boundary;
					segmentData.Segment = neighbourData.Segment;
				}
				else
				{
					segmentData.Boundary = null;
					segmentData.Segment = segment;
					// Example: previous id 1000 tries 999 first. 1001 is tried only when 999 was
					// skipped or not found.
					if (previousIdValue != -1L && !allIds.Contains(previousIdValue - 1L))
					{
						segmentData.Boundary = room.Document.GetElement(IdExtensions.NewElementId(previousIdValue - 1L));
					}
					if (segmentData.Boundary == null && previousIdValue != -1L && !allIds.Contains(previousIdValue + 1L))
					{
						segmentData.Boundary = room.Document.GetElement(IdExtensions.NewElementId(previousIdValue + 1L));
					}
					if (segmentData.Boundary is Wall wall)
					{
						if (!(GeometryUtils.GetBiggestSolid(wall, false, false)?.IntersectWithCurve(curve, null)?.SegmentCount > 0))
						{
							segmentData.Boundary = null;
						}
						// Whenever the guessed element is a wall, the curve is shifted by half the
						// wall type width, even if the intersection test above has just cleared
						// the boundary.
						segmentData.Curve = curve.CreateOffset(-wall.WallType.Width / 2d, XYZ.BasisZ);
					}
					else
					{
						segmentData.Boundary = null;
					}
				}
			}
			else
			{
				segmentData.Boundary = room.Document.GetElement(boundaryId);
				segmentData.Segment = segment;
			}
			return segmentData;
		}

		/// <summary>
		/// Reports whether the segment's element is a family instance, directly or inside the link
		/// that the segment points to. Segment and boundary are set only on a match.
		/// </summary>
		private static BoundarySegmentData GetBoundaryAndSegmentIfFamilyInstance(Room room, BoundarySegment boundarySegment, long boundaryIdValue)
		{
			BoundarySegmentData segmentData = new BoundarySegmentData { IsFamilyInstance = false };
			if (boundaryIdValue != -1L)
			{
				segmentData.Boundary = room.Document.GetElement(IdExtensions.NewElementId(boundaryIdValue));
				if (segmentData.Boundary is FamilyInstance)
				{
					segmentData.IsFamilyInstance = true;
					segmentData.Segment = boundarySegment;
				}
				else if (segmentData.Boundary is RevitLinkInstance linkInstance && boundarySegment.LinkElementId?.GetValue() != -1L)
				{
					if (linkInstance.GetLinkDocument().GetElement(boundarySegment.LinkElementId) is FamilyInstance)
					{
						segmentData.IsFamilyInstance = true;
						segmentData.Segment = boundarySegment;
					}
				}
			}
			return segmentData;
		}

		/// <summary>
		/// Gives every non-column group an outer curve and then adds column pieces per loop.
		/// Elements that appear in more than one group across all rooms, and family instances, get
		/// the room curve offset by the boundary width and reversed. Other groups keep an existing
		/// outer curve, or else get a longitudinal curve from the element geometry at level
		/// elevation, at most once per element per room, with the same offset as a fallback.
		/// </summary>
		private void AddExternalCurvesToBoundaryGroups(Document document, ref List<RoomBoundaryData<T>> allBoundaryData, double wallsComputationHeight)
		{
			// Example: wall 7 bounds rooms A and B, so its id appears twice and it takes the
			// offset-curve path in both rooms.
			IEnumerable<long> sharedBoundaryIds = allBoundaryData
				.SelectMany(d => d.BoundaryLoops)
				.SelectMany(l => l.BoundaryGroups)
				.Where(b => !b.IsColumn)
				.Select(b => b.ElementIdValue)
				.GroupBy(i => i)
				.Where(g => g.Count() > 1)
				.Select(g => g.FirstOrDefault());
			foreach (RoomBoundaryData<T> boundaryData in allBoundaryData)
			{
				List<long> usedLongitudinalIds = [];
				foreach (BoundaryLoopInfo loopInfo in boundaryData.BoundaryLoops)
				{
					foreach (BoundaryGroup group in loopInfo.BoundaryGroups)
					{
						if (group.IsColumn)
						{
							continue;
						}
						Curve externalCurve = null;
						if (sharedBoundaryIds.Contains(group.ElementIdValue) || group.BoundaryTransformData?.Element is FamilyInstance)
						{
							externalCurve = group.BoundaryWidth > 0d ? group.RoomCurve?.CreateOffset(group.BoundaryWidth, XYZ.BasisZ)?.CreateReversed() : null;
						}
						else if (group.ExternalCurve != null)
						{
							continue;
						}
						if (externalCurve == null && !usedLongitudinalIds.Contains(group.ElementIdValue))
						{
							double elevation = loopInfo.LevelElevation;
							XYZ roomCurveMidPoint = group.RoomCurve != null ? GeometryUtils.GetMidPoint(group.RoomCurve) : null;
							externalCurve = group.BoundaryTransformData != null
								? GeometryUtils.GetLongitudinalCurve(group.BoundaryTransformData, document, elevation, null, roomCurveMidPoint, true, group.SlantAngle != 0d)
								: null;
							if (externalCurve != null)
							{
								usedLongitudinalIds.Add(group.ElementIdValue);
							}
							else if (group.BoundaryWidth > 0d)
							{
								externalCurve = group.RoomCurve?.CreateOffset(group.BoundaryWidth, XYZ.BasisZ)?.CreateReversed();
							}
						}
						group.ExternalCurve = externalCurve;
					}
					if (loopInfo.BoundaryGroups?.Any(b => b.IsColumn) == true)
					{
						double columnsElevation;
						// Example: computation height 4 with upper limit 10 gives level + 4.
						// Computation height 12 gives level + 10 - 0.5 = level + 9.5, and no upper
						// limit gives the level elevation.
						if (loopInfo.RoomUpperLimit.HasValue && wallsComputationHeight < loopInfo.RoomUpperLimit)
						{
							columnsElevation = loopInfo.LevelElevation + wallsComputationHeight;
						}
						else if (loopInfo.RoomUpperLimit.HasValue)
						{
							columnsElevation = loopInfo.LevelElevation + loopInfo.RoomUpperLimit.Value - loopInfo.RoomUpperLimit.Value / 20d;
						}
						else
						{
							columnsElevation = loopInfo.LevelElevation;
						}
						loopInfo.BoundaryGroups = AddColumnsCurvesToBoundaryGroups(document, loopInfo.BoundaryGroups, boundaryData.RoomItem.IdValue, loopInfo.RoomSolid, loopInfo.LevelElevation, columnsElevation);
					}
				}
			}
		}

		/// <summary>
		/// For each column, handled once by id, cuts its cross-section curves at the elevation.
		/// Pieces that the room solid passes through are trimmed against the nearest outer curves
		/// before and after the column's last group. Pieces it misses are added whole. New groups
		/// are inserted right after that last group in creation order, and the mutated list is
		/// returned.
		/// </summary>
		private List<BoundaryGroup> AddColumnsCurvesToBoundaryGroups(Document document, List<BoundaryGroup> boundaryGroups, long roomItemIdValue, Solid roomSolid, double levelElevation, double elevation)
		{
			List<long> processedColumnIds = [];
			List<BoundaryGroup> columnGroups = [.. boundaryGroups.Where(b => b.IsColumn)];
			foreach (BoundaryGroup columnBoundaryGroup in columnGroups)
			{
				if (processedColumnIds.Contains(columnBoundaryGroup.ElementIdValue))
				{
					continue;
				}
				ElementData<Element> columnData = columnBoundaryGroup.BoundaryTransformData;
				FamilyInstance column = columnData?.Element as FamilyInstance;
				double slantAngle = 0d;
				Curve roomCurve = columnBoundaryGroup.RoomCurve;
				BoundaryGroup lastColumnGroup = boundaryGroups.LastOrDefault(g => g.ElementIdValue == columnBoundaryGroup.ElementIdValue);
				bool isLinked = columnBoundaryGroup.IsLinked;
				long linkIdValue = columnBoundaryGroup.LinkIdValue;
				bool isRoomLinked = columnBoundaryGroup.IsRoomLinked;
				double boundaryWidth = columnBoundaryGroup.BoundaryWidth;
				// Insertion starts after the column's last group, so later inserts keep each
				// column's pieces together.
				int insertIndex = boundaryGroups.IndexOf(lastColumnGroup);
				Curve previousExternalCurve = GetFirstIntersectionExternalCurve(boundaryGroups, insertIndex);
				Curve nextExternalCurve = GetLastIntersectionExternalCurve(boundaryGroups, insertIndex);
				List<Curve> crossSectionCurves = columnData != null
					? GeometryUtils.GetCrossSectionCurves(columnData, document, out _, elevation, null, null, false)
					: null;
				// Above the level, neighbouring outer curves are moved up until their midpoint
				// reaches the elevation, so they can meet the cross-section curves there.
				if (elevation > levelElevation)
				{
					if (previousExternalCurve != null)
					{
						XYZ midPoint = GeometryUtils.GetMidPoint(previousExternalCurve);
						Transform translation = Transform.CreateTranslation(GeometryUtils.WithNewZValue(midPoint, elevation) - midPoint);
						previousExternalCurve = previousExternalCurve?.CreateTransformed(translation);
					}
					if (nextExternalCurve != null)
					{
						XYZ midPoint = GeometryUtils.GetMidPoint(nextExternalCurve);
						Transform translation = Transform.CreateTranslation(GeometryUtils.WithNewZValue(midPoint, elevation) - midPoint);
						nextExternalCurve = nextExternalCurve?.CreateTransformed(translation);
					}
				}
				if (crossSectionCurves?.Count > 0)
				{
					foreach (Curve crossSectionCurve in crossSectionCurves)
					{
						if (roomSolid.IntersectWithCurve(crossSectionCurve, null)?.SegmentCount > 0)
						{
							XYZ roomCurveMidPoint = roomCurve != null ? GeometryUtils.GetMidPoint(roomCurve) : null;
							if (previousExternalCurve != null)
							{
								List<Curve> previousCurves = GetCurvesForIntersection(previousExternalCurve, crossSectionCurve, roomCurveMidPoint);
								if (previousCurves?.Count > 0)
								{
									foreach (Curve curve in previousCurves)
									{
										BoundaryGroup group = new BoundaryGroup(columnData, column.Id.GetValue(), roomItemIdValue, null, curve, boundaryWidth, slantAngle, false, isLinked, linkIdValue, isRoomLinked);
										insertIndex++;
										boundaryGroups.Insert(insertIndex, group);
									}
								}
							}
							if (nextExternalCurve != null)
							{
								List<Curve> nextCurves = GetCurvesForIntersection(nextExternalCurve, crossSectionCurve, roomCurveMidPoint);
								if (nextCurves?.Count > 0)
								{
									foreach (Curve curve in nextCurves)
									{
										BoundaryGroup group = new BoundaryGroup(columnData, column.Id.GetValue(), roomItemIdValue, null, curve, boundaryWidth, slantAngle, false, isLinked, linkIdValue, isRoomLinked);
										insertIndex++;
										boundaryGroups.Insert(insertIndex, group);
									}
								}
							}
						}
						else
						{
							BoundaryGroup group = new BoundaryGroup(columnData, column.Id.GetValue(), roomItemIdValue, null, crossSectionCurve, boundaryWidth, slantAngle, false, isLinked, linkIdValue, isRoomLinked);
							insertIndex++;
							boundaryGroups.Insert(insertIndex, group);
						}
					}
				}
				processedColumnIds.Add(columnBoundaryGroup.ElementIdValue);
			}
			return boundaryGroups;
		}

		/// <summary>
		/// Walks backward around the list from the group before indexOfGroup until a group has an
		/// outer curve. It stops after one full lap, including the group at indexOfGroup, and
		/// returns null if none has one. Example: with 5 groups and index 0, it checks 4, 3, 2, 1
		/// and then 0.
		/// </summary>
		private static Curve GetFirstIntersectionExternalCurve(List<BoundaryGroup> boundaryGroups, int indexOfGroup)
		{
			Curve externalCurve = null;
			int index = indexOfGroup - 1;
			int startIndex = indexOfGroup - 1;
			while (externalCurve == null)
			{
				if (index < 0)
				{
					index = boundaryGroups.Count - 1;
				}
				externalCurve = boundaryGroups[index].ExternalCurve;
				index--;
				if (index == startIndex)
				{
					break;
				}
			}
			return externalCurve;
		}

		/// <summary>
		/// Walks forward around the list from the group after indexOfGroup until a group has an
		/// outer curve. It stops after one full lap and returns null if none has one. Example: with
		/// 5 groups and index 4, it starts at 0.
		/// </summary>
		private static Curve GetLastIntersectionExternalCurve(List<BoundaryGroup> boundaryGroups, int indexOfGroup)
		{
			Curve externalCurve = null;
			int index = indexOfGroup + 1;
			int startIndex = indexOfGroup + 1;
			while (externalCurve == null)
			{
				if (index > boundaryGroups.Count - 1)
				{
					index = 0;
				}
				externalCurve = boundaryGroups[index].ExternalCurve;
				index++;
				if (index == startIndex)
				{
					break;
				}
			}
			return externalCurve;
		}

		/// <summary>
		/// For each overlap point between the neighbouring curve and the cross-section curve,
		/// returns a copy of the cross-section curve cut at that point. The kept end is the one
		/// farther from referencePoint. Example: a section with parameters 0 to 2, start farther
		/// away and intersection V 1.2 keeps 0 to 1.2. Intersections at the kept end are skipped.
		/// </summary>
		private List<Curve> GetCurvesForIntersection(Curve intersectingCurve, Curve crossSectionCurve, XYZ referencePoint)
		{
			List<Curve> curves = [];
			IntersectionResultArray intersections = null;
			SetComparisonResult? comparison = intersectingCurve?.Intersect(crossSectionCurve, out intersections);
			if (comparison == SetComparisonResult.Overlap && intersections != null)
			{
				foreach (IntersectionResult intersection in intersections)
				{
					Curve curve = crossSectionCurve.Clone();
					XYZ start = curve.GetEndPoint(0);
					XYZ end = curve.GetEndPoint(1);
					int keptEnd = referencePoint.DistanceTo(start) > referencePoint.DistanceTo(end) ? 0 : 1;
					double endParameter = curve.GetEndParameter(keptEnd);
					// V is the intersection's parameter on crossSectionCurve, the curve passed as
					// the argument.
					if (endParameter != intersection.UVPoint.V)
					{
						curve.MakeUnbound();
						try
						{
							if (keptEnd == 0)
							{
								curve.MakeBound(endParameter, intersection.UVPoint.V);
							}
							else
							{
								curve.MakeBound(intersection.UVPoint.V, endParameter);
							}
							curves.Add(curve);
						}
						catch
						{
						}
					}
				}
			}
			return curves;
		}

		/// <summary>
		/// Turns a room's boundary groups into finishings. Elements are looked up again by id in
		/// the room's document or the link's document, because the extraction edits were rolled
		/// back. The side comes from whether the room curve runs reversed against the element and
		/// is inverted for external finishing. A group whose element matches the first finishing
		/// with that id on the same side adds its curves to that finishing. Otherwise it starts a
		/// new one.
		/// </summary>
		private List<BoundaryFinishing> RegenerateRoomFinishingsByBoundaries(Document document, RevitDataRetriever retriever, List<BoundaryGroup> boundaryGroups, bool isExternalFinishing, T roomItem)
		{
			List<BoundaryFinishing> roomFinishings = [];
			ElementData<Room> roomData = roomItem.GetElementData<T, Room>(document);
			Document roomDocument = roomData?.Element?.Document;
			if (boundaryGroups == null)
			{
				return roomFinishings;
			}
			foreach (BoundaryGroup group in boundaryGroups)
			{
				bool isLinked = false;
				try
				{
					Element boundary;
					bool isRoomLinked = group.IsRoomLinked;
					if (group.IsLinked)
					{
						isLinked = true;
						// For a linked room the boundary lives in the room's own document.
						// Otherwise it lives in the document of the link instance recorded on the
						// group.
						Document boundaryDocument = isRoomLinked
							? roomData?.Element?.Document
							: (document.GetElement(IdExtensions.NewElementId(group.LinkIdValue)) as RevitLinkInstance)?.GetLinkDocument();
						boundary = boundaryDocument?.GetElement(IdExtensions.NewElementId(group.ElementIdValue));
					}
					else
					{
						boundary = roomDocument?.GetElement(IdExtensions.NewElementId(group.ElementIdValue));
					}
					if (boundary == null)
					{
						continue;
					}
					bool isReversed = false;
					// The room curve is moved back into the room's own coordinates before the side
					// test against the element.
					Curve localRoomCurve = roomData?.Transform != null
						? group.RoomCurve?.CreateTransformed(roomData.Transform.Inverse)
						: group.RoomCurve;
					if (boundary is not FaceWall && boundary is HostObject hostObject)
					{
						isReversed = GeometryUtils.IsReversed(hostObject, localRoomCurve);
					}
					else if (boundary is FamilyInstance familyInstance && familyInstance.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming))
					{
						isReversed = GeometryUtils.IsGenerallyReversed(familyInstance, localRoomCurve);
					}
					// Example: a wall whose curve is not reversed gives false, which becomes true
					// when the external side is requested.
					if (isExternalFinishing)
					{
						isReversed = !isReversed;
					}
					BoundaryFinishing existingFinishing = roomFinishings.FirstOrDefault(f => f.BoundaryIdValue == boundary.Id.GetValue());
					if (existingFinishing != null && existingFinishing.IsExternal == isReversed)
					{
						if (group.RoomCurve != null)
						{
							existingFinishing.AddCurve(group.RoomCurve);
						}
						Curve groupExternalCurve = group.ExternalCurve;
						if (groupExternalCurve != null)
						{
							existingFinishing.AddExternalCurve(groupExternalCurve);
						}
					}
					else
					{
						List<Curve> roomCurves = group.RoomCurve != null ? [group.RoomCurve] : [];
						Curve groupExternalCurve = group.ExternalCurve;
						List<Curve> externalCurves = groupExternalCurve != null ? [groupExternalCurve] : [];
						// A linked boundary in a host room takes the group's link id. Any other
						// boundary takes the room's link instance id, or -1.
						ElementData<Element> boundaryData = new ElementData<Element>(boundary.Id.GetValue(), document, isLinked && !isRoomLinked ? group.LinkIdValue : (roomData?.LinkInstanceId?.GetValue() ?? -1L));
						BoundaryFinishing finishing;
						if (roomItem is RoomItem roomListItem)
						{
							double floorElevation = 0d;
							long floorElevationGlobalId = -1L;
							if (roomListItem.FloorElevationParam.IsGlobal)
							{
								floorElevation = roomListItem.FloorElevationParam.InternalGlobalValue;
								floorElevationGlobalId = roomListItem.FloorElevationParam.IdValue;
							}
							else
							{
								floorElevation = roomListItem.FloorElevationParam.InternalValue;
							}
							double ceilingElevation = roomListItem.CeilingElevationParam.InternalValue;
							double finishThickness = roomListItem.FinishThicknessParam.Value;
							WallType finishWallType = roomListItem.GetWallType(retriever);
							Material finishMaterial = roomDocument.GetFirstElementByClassAndName<Material>(roomListItem.InnerFinishMaterialName, false, null);
							// The height passed is ceiling minus floor. Example: floor 0.5 and
							// ceiling 3.0 give 2.5.
							finishing = new BoundaryFinishing(boundaryData, isReversed, roomData.Element, roomCurves, group.SlantAngle, externalCurves, group.BoundaryWidth, finishMaterial, finishThickness, finishWallType, floorElevation, floorElevationGlobalId, ceilingElevation - floorElevation, true);
						}
						else
						{
							finishing = new BoundaryFinishing(boundaryData, isReversed, roomData.Element, roomCurves, group.SlantAngle, externalCurves, group.BoundaryWidth);
						}
						finishing.IsLinked = isLinked;
						finishing.IsRoomLinked = isRoomLinked;
						roomFinishings.Add(finishing);
					}
				}
				catch (Exception ex)
				{
					app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Regeneration of Finish by Boundary", ex.Message, ex.StackTrace));
				}
			}
			return roomFinishings;
		}

		/// <summary>
		/// For columns that have more than one finishing, keeps only the outer curves that all of
		/// those finishings share. The first finishing receives them and the others are left
		/// without outer curves. Each ordered pair of curves that are equal, or where one contains
		/// the other, adds one to a repetition count. A shared curve reaches n × (n - 1), where n
		/// is the number of finishings for the column. Example: with three finishings each holding
		/// one equal curve, the six ordered pairs reach 6 = 3 × 2, and the shortest copy is kept.
		/// </summary>
		private void SettingExternalColumnsCurves(ICollection<BoundaryFinishing> finishings)
		{
			List<List<BoundaryFinishing>> repeatedColumnFinishings = [.. finishings
				.Where(f => f.IsColumn)
				.GroupBy(g => g.BoundaryIdValue)
				.Where(g => g.Count() > 1)
				.Select(g => g.ToList())];
			if (repeatedColumnFinishings.Count > 0)
			{
				foreach (List<BoundaryFinishing> columnFinishings in repeatedColumnFinishings)
				{
					try
					{
						int otherFinishingsCount = columnFinishings.Count - 1;
						IEnumerable<Curve> externalCurves = columnFinishings.SelectMany(f => f.ExternalCurves);
						List<Curve> commonCurves = [];
						List<CurveRepetition> repetitions = [];
						foreach (Curve curve in externalCurves)
						{
							foreach (Curve otherCurve in externalCurves)
							{
								// Only the same curve object is skipped. Separate but identical
								// curves still count as a pair.
								if (curve == otherCurve)
								{
									continue;
								}
								SetComparisonResult comparison = curve.Intersect(otherCurve);
								if (comparison == SetComparisonResult.Equal || comparison == SetComparisonResult.Superset)
								{
									CurveRepetition repetition = repetitions.FirstOrDefault(c => c.RepeatedCurves.Contains(curve));
									if (repetition != null)
									{
										repetition.SuperSetRepetitions++;
										if (!repetition.RepeatedCurves.Contains(otherCurve))
										{
											repetition.RepeatedCurves.Add(otherCurve);
										}
									}
									else
									{
										// A new repetition starts at 1 for its first pair. Later
										// pairs involving either curve add to it.
										CurveRepetition newRepetition = new CurveRepetition(1);
										newRepetition.RepeatedCurves.Add(curve);
										newRepetition.RepeatedCurves.Add(otherCurve);
										repetitions.Add(newRepetition);
									}
								}
							}
						}
						foreach (CurveRepetition repetition in repetitions)
						{
							if (repetition.SuperSetRepetitions == columnFinishings.Count * otherFinishingsCount)
							{
								commonCurves.Add(repetition.RepeatedCurves.OrderBy(c => c.ApproximateLength).FirstOrDefault());
							}
						}
						foreach (BoundaryFinishing finishing in columnFinishings)
						{
							finishing.ExternalCurves.Clear();
						}
						columnFinishings.FirstOrDefault().ExternalCurves = commonCurves;
					}
					catch (Exception ex)
					{
						app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Setting External Curves for Column", ex.Message, ex.StackTrace));
					}
				}
			}
		}
	}
}
