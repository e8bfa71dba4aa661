/*
 * Finds basic walls that have a loose end and places short cover walls across those ends, either
 * on end faces the user picks or on walls chosen from a list. GetWallsWithLooseEnd collects walls
 * (optionally from linked models, optionally only those in the active view) and turns each match
 * into a list item T. Both creation paths build a line across the wall's thickness at the end
 * face, pulled inward by half the cover type's width. Each then creates the wall with its end
 * joins disallowed and geometry-joins it to basic walls whose bounding boxes intersect it. All
 * edits of one run sit in a transaction group, and progress, created-wall count and filtered
 * failure text go to the list service.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Extensions.ContinuationExtensions;
using MelriZa.Filters;
using MelriZa.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
	/// <summary>
	/// List items of type T are built from walls by CreateItem and resolved back to walls by
	/// GetElementData, so both paths work on the same item type.
	/// </summary>
	public class WallEndOperation<T> : IWallEndOperation<T> where T : BimListItem<T>, IListItem<T>, new()
	{
		readonly IRevitApp app;
		/// <summary>
		/// Vertical slack when comparing a joined wall's base and top with this wall's, so nearly
		/// equal heights still count as covering the end.
		/// </summary>
		readonly double tolerance;

		public WallEndOperation(IRevitApp app)
		{
			this.app = app;
			// Set once from 100 millimetres, passed through the document's unit conversions, and
			// reused for every comparison.
			this.tolerance = app.GetDocument().ConvertLenghtToRevitUnits(app.GetDocument().MillimeterToProjectUnits(100));
		}

		/// <summary>
		/// Each public member only forwards to its private P_ counterpart.
		/// </summary>
		public ObservableCollection<T> GetWallsWithLooseEnd(string selectedInstancedWallTypeName, bool isLooseByLowerOrHigherWalls, bool includeLinkedModels)
		{
			return P_GetWallsWithLooseEnd(selectedInstancedWallTypeName, isLooseByLowerOrHigherWalls, includeLinkedModels);
		}

		public void CreateCoverWallByPicking(string selectedRevestWallTypeName, ListControlCoreService<T> listService)
		{
			P_CreateCoverWallByPicking(selectedRevestWallTypeName, listService);
		}

		public void CreateCoverWallByFiltering(ICollection<T> selectedWallItems, string selectedRevestWallTypeName, bool isLooseByLowerOrHigherWalls, ListControlCoreService<T> listService)
		{
			P_CreateCoverWallByFiltering(selectedWallItems, selectedRevestWallTypeName, isLooseByLowerOrHigherWalls, listService);
		}

		ObservableCollection<T> P_GetWallsWithLooseEnd(string selectedInstancedWallTypeName, bool isLooseByLowerOrHigherWalls, bool includeLinkedModels)
		{
			var doc = app.GetDocument();

			List<ElementData<Wall>> wallsData = new();

			// The active view id limits collection to visible walls only when LimitToVisible is
			// set; otherwise null is passed.
			var view = app.StateManager?.Definitions?.LimitToVisible == true ? doc.ActiveView?.Id : null;

			// The "all types" entry accepts every basic wall; any other entry matches the wall's
			// Name against the selected name with its family part stripped by
			// GetTypeNameMinusFamilyName.
			if (selectedInstancedWallTypeName == GeneralStrings.Type_AllTypes)
			{
				wallsData.AddRange(doc.GetElementsDataOfClass<Wall>(includeLinkedModels, view).Where(d => d.Element.WallType.Kind == WallKind.Basic));
			}
			else
			{
				wallsData.AddRange(doc.GetElementsDataOfClass<Wall>(includeLinkedModels, view).Where(d => d.Element.Name == selectedInstancedWallTypeName.GetTypeNameMinusFamilyName())
															   .Where(d => d.Element.WallType.Kind == WallKind.Basic));
			}
			
			// With no candidate walls an empty collection is returned, so callers never receive
			// null.
			if (wallsData == null || wallsData?.Count <= 0)
				return new ObservableCollection<T>();
			
			// An end is loose when no wall is joined there, or when every other joined wall either
			// tops out more than the tolerance below this wall's top or starts more than the
			// tolerance above its base. Example with base 0, height 3000 mm and tolerance 100 mm:
			// a joined wall with base 0 and height 2800 mm has its top at 2800, below 2900, so the
			// end is loose. A joined wall with base 50 and height 3000 mm fails both tests, so it
			// is not.
			if (isLooseByLowerOrHigherWalls)
			{
				return new ObservableCollection<T>(wallsData
					.Where(d
						=> 
						(d.Element.LocationCurve().get_ElementsAtJoin(0).OfType<Wall>().Count() < 1
						|| d.Element.LocationCurve().get_ElementsAtJoin(0).OfType<Wall>().Where(w => w.Id.GetValue() != d.Element.Id.GetValue())
						   .All(w => w.LocationCurve().Curve.GetEndPoint(0).Z + w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() < d.Element.LocationCurve().Curve.GetEndPoint(0).Z + d.Element.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() - tolerance
								  || w.LocationCurve().Curve.GetEndPoint(0).Z > d.Element.LocationCurve().Curve.GetEndPoint(0).Z + tolerance)) 
						||
						(d.Element.LocationCurve().get_ElementsAtJoin(1).OfType<Wall>().Count() < 1
						|| d.Element.LocationCurve().get_ElementsAtJoin(1).OfType<Wall>().Where(w => w.Id.GetValue() != d.Element.Id.GetValue())
						   .All(w => w.LocationCurve().Curve.GetEndPoint(1).Z + w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() < d.Element.LocationCurve().Curve.GetEndPoint(1).Z + d.Element.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() - tolerance
								  || w.LocationCurve().Curve.GetEndPoint(1).Z > d.Element.LocationCurve().Curve.GetEndPoint(1).Z + tolerance))
				).Select(d => d.Element.CreateItem<T>(d.LinkInstanceId == null ? -1 : d.LinkInstanceId.GetValue())));
			}
			else
			{
				// Without the height test, a wall is listed when either end has no wall joined.
				return new ObservableCollection<T>(wallsData
					.Where(d => d.Element.LocationCurve().get_ElementsAtJoin(0).OfType<Wall>().Count() < 1 || d.Element.LocationCurve().get_ElementsAtJoin(1).OfType<Wall>().Count() < 1)				
					.Select(d => d.Element.CreateItem<T>(d.LinkInstanceId == null ? -1 : d.LinkInstanceId.GetValue())));
			}
		}

		void P_CreateCoverWallByPicking(string selectedRevestWallTypeName, ListControlCoreService<T> listService)
		{
			var uiDoc = app.GetUIDocument();
			var doc = uiDoc.Document;

			List<Wall> newWalls = new();

			// Overlap warnings from the new walls are expected: this handler deletes them and
			// leaves them out of the failure text reported afterwards through the list service.
			FailureHandler failureHandler = new(exceptionalDescriptionIds: new List<string>(2) { FailureIds.WallsOverlap,
														 						  FailureIds.WallRoomSeparationOverlap });

			// The cover wall type is looked up by the selected name with its family part stripped.
			var wallType = doc.GetFirstElementOfType<WallType>(selectedRevestWallTypeName.GetTypeNameMinusFamilyName());

			List<Reference> references = null;		
			// Kept so the view's own parts setting can be put back after picking.
			var partsVisibility = doc.ActiveView.PartsVisibility;

			// Visibility changes, created walls and joins all run inside this group; it is merged
			// into one undo step at the end, or rolled back when nothing was picked.
			using (TransactionGroup transGroup = new TransactionGroup(doc, TransactionStrings.CoverWallEnds))
			{
				transGroup.Start();

				//--------------------------
				// Show Wall Parts together with Original Walls and overrides Walls Transparency

				var wallCategory = Category.GetCategory(doc, BuiltInCategory.OST_Walls).Id;
				// The category override is read before it is changed so that its original
				// transparency can be written back in the finally block.
				OverrideGraphicSettings baseOverride = doc.ActiveView.GetCategoryOverrides(wallCategory);
				int baseTransparency = baseOverride.Transparency;
				using (Transaction transaction = new Transaction(doc, "Set Walls Visibility"))
				{
					transaction.Start();
					doc.ActiveView.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;
					// Parts are shown and walls made 75% transparent while picking so that end
					// faces can be selected.
					baseOverride.SetSurfaceTransparency(75);
					doc.ActiveView.SetCategoryOverrides(wallCategory, baseOverride);

					transaction.Commit();
				}

				//--------------------------
				// Get wall references

				try
				{
					app.StateManager?.FocusOnHostViewport(MessageStrings.SelectWallEndFaces);
					// If the pick is cancelled or fails, the exception is logged and references
					// stays null, which ends the operation below.
					references = uiDoc.Selection.PickObjects(ObjectType.Face, new FaceSelectionFilter(doc, BuiltInCategory.OST_Walls), MessageStrings.SelectWallEndFaces).ToList();
				}
				catch (Exception e)
				{
					app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Get Picked Wall References", e.Message, e.StackTrace));
				}
				finally
				{
					// Runs whether or not picking succeeded: focus returns to the main container
					// and the user's transparency and parts setting are restored in their own
					// transaction.
					app.StateManager?.RestoreMainContainerFocus();

					using (Transaction transaction = new Transaction(uiDoc.Document, "Set User Visibility"))
					{
						transaction.Start();
						//Restore User Transparency Surface Setting
						baseOverride.SetSurfaceTransparency(baseTransparency);
						uiDoc.Document.ActiveView.SetCategoryOverrides(wallCategory, baseOverride);
						uiDoc.Document.ActiveView.PartsVisibility = partsVisibility;

						transaction.Commit();
					}
				}
				

				if (references == null)
				{
					// Rolling back the group also discards the two visibility transactions, so the
					// view ends as it was.
					transGroup.RollBack();
					return;
				}

				//--------------------------
				// Create "Cover Wall" on Wall's End

				listService?.ProgressIncrementUpdate(references.Count());

				foreach (var reference in references)
				{
					var wall = uiDoc.Document.GetElement(reference) as Wall;

					// Faces on curtain or stacked walls, or on anything that is not a wall, are
					// counted as done and skipped.
					if (wall == null || wall.WallType.Kind != WallKind.Basic)
					{
						listService?.ProgressIncrement(1);
						continue;
					}

					// Both location-curve end points are kept; the one nearer the picked face's
					// sample point is taken as the end being covered.
					List<XYZ> points = new() { (wall.Location as LocationCurve)?.Curve?.GetEndPoint(0), (wall.Location as LocationCurve)?.Curve?.GetEndPoint(1) };

					var wallLevelId = wall.LevelId;
					// The cover wall copies the source wall's level, unconnected height and base
					// offset so they span the same vertical range.
					var wallHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
					var wallbaseoffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();

					//--------------------------
					// Get and create line "Cover Wall Location"

					var geometry = wall.GetGeometryObjectFromReference(reference);

					Face wallFace = geometry as Face;

					// Projecting that end point onto the picked face puts the cover wall's
					// reference point on the end face itself.
					var wallEndPoint = wallFace?.Project(points.OrderBy(p => p.DistanceTo(wallFace.PointOnFace())).FirstOrDefault()).XYZPoint;

					var normal = wallFace?.ComputeNormal(new UV(0.5, 0.5));

					// Normal × Z is horizontal and runs along the end face, so p0 and p1 lie half
					// the wall's width on each side of the end point. Example: normal (1,0,0)
					// gives direction (0,-1,0), and a 200 mm wall gives p0 and p1 100 mm each
					// side.
					XYZ p0 = wallEndPoint - normal?.CrossProduct(XYZ.BasisZ)?.Multiply(wall.WallType.Width / 2);
					XYZ p1 = wallEndPoint + normal?.CrossProduct(XYZ.BasisZ)?.Multiply(wall.WallType.Width / 2);

					// Both points move inward against the normal by half the cover type's width,
					// so a cover wall centred on this line has one face in the end face's plane.
					XYZ a = p0 - normal?.Multiply(wallType?.Width / 2 ?? 0);
					XYZ b = p1 - normal?.Multiply(wallType?.Width / 2 ?? 0);

					var line = Line.CreateBound(a, b);

					//--------------------------
					// Create Wall

					Wall newWall = null;

					// Each cover wall gets its own transaction with the failure handler attached,
					// so its overlap warnings are filtered as it commits.
					using (Transaction t = new Transaction(doc, "Wall End Operation"))
					{
						t.Start();
						FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
						failOpt.SetFailuresPreprocessor(failureHandler);
						t.SetFailureHandlingOptions(failOpt);

						try
						{
							newWall = Wall.Create(uiDoc.Document, line, wallType.Id, wallLevelId, wallHeight, wallbaseoffset, false, false);

							if (newWall != null)
							{
								// Joins are disallowed at both ends so the cover wall forms no
								// automatic end joins with the wall it covers.
								WallUtils.DisallowWallJoinAtEnd(newWall, 0);
								WallUtils.DisallowWallJoinAtEnd(newWall, 1);
							}								
						}
						catch (Exception e)
						{
							app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Wall End by Picking", e.Message, e.StackTrace));
						}

						// The commit runs even after a failed Wall.Create, so the failure handler
						// still sees that transaction's failures.
						t.Commit();
					}

					if (newWall == null || newWall.IsValidObject == false)
					{
						// A face whose cover fails is skipped; the covers already made stay in the
						// group.
						listService?.ProgressIncrement(1);
						continue;
					}

					newWalls.Add(newWall);

					//--------------------------
					//Join new wall with other ones that already exists on the point

					var joinedElements = new List<Element>();

					// The box comes from the active view; when it is null, no geometry joins are
					// made for this wall.
					var wallBBox = newWall.get_BoundingBox(doc.ActiveView);

					if (wallBBox != null)
					{
						var bBox = new Outline(wallBBox.Min, wallBBox.Max);

						var bBoxFilter = new BoundingBoxIntersectsFilter(bBox);

						// All basic walls in the document are collected again for each face, then
						// kept only when they are not the new wall and their boxes intersect.
						var walls = doc.GetElementsOfClass<Wall>().Where(w => w.WallType.Kind == WallKind.Basic).ToList();

						joinedElements.AddRange(walls?.Where(e => e.Id.GetValue() != newWall.Id.GetValue() && bBoxFilter.PassesFilter(e)));

						using (Transaction t = new Transaction(uiDoc.Document, "Join walls Operation"))
						{
							t.Start();
							try
							{
								// The empty catch means the first failing join stops the remaining
								// joins for this wall, while joins already made are still
								// committed.
								foreach (var e in joinedElements)
								{
									JoinGeometryUtils.JoinGeometry(uiDoc.Document, newWall, e);
								}
							}
							catch { }
							t.Commit();
						}

						listService?.ProgressIncrement(1);
					}					
				}

				// Assimilate merges every transaction in the group into a single undo entry.
				transGroup.Assimilate();
			}

			// Failure text is sent after the group closes; the created-wall count is reported only
			// when at least one wall was made.
			listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
			
			if (newWalls?.Count > 0)
				listService?.SetOperationsCount(newWalls.Count);
		}


		void P_CreateCoverWallByFiltering(ICollection<T> selectedWallItems, string selectedRevestWallTypeName, bool isLooseByLowerOrHigherWalls, ListControlCoreService<T> listService)
		{
			var doc = app.GetDocument();

			List<Wall> newWalls = new();		

			FailureHandler failureHandler = new(exceptionalDescriptionIds: new List<string>(2) { FailureIds.WallsOverlap,
																				  FailureIds.WallRoomSeparationOverlap });

			var wallType = doc.GetFirstElementOfType<WallType>(selectedRevestWallTypeName.GetTypeNameMinusFamilyName());

			// The first non-template 3D view supplies bounding boxes for the join step, so walls
			// are found even when hidden in the active view.
			var view3d = doc.GetElementsOfClass<View3D>().FirstOrDefault(isNotTemplate);

			bool isNotTemplate(View3D v3) => v3.IsTemplate == false;

			// The expected progress total is the number of selected items; each one gets a single
			// increment, including skipped ones.
			listService?.ProgressIncrementUpdate(selectedWallItems.Count);

			using (TransactionGroup transGroup = new TransactionGroup(doc, TransactionStrings.CoverWallEnds))
			{
				transGroup.Start();

				foreach (var wallItem in selectedWallItems)
				{
					var data = wallItem.GetElementData<T, Wall>(doc);

					var wall = data?.Element;
					
					// Items whose wall cannot be resolved or is no longer valid are counted and
					// skipped.
					if (wall == null || wall?.IsValidObject != true)
					{
						listService?.ProgressIncrement();
						continue;
					}

					var wallLevelId = wall.LevelId;
					var wallHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
					var wallbaseoffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();

					// Holds at most two end points, chosen by the same loose-end tests used by
					// GetWallsWithLooseEnd, with the wall height read above.
					List<XYZ> wallEndPoints = new();

					if (wall.LocationCurve().get_ElementsAtJoin(0).OfType<Wall>().Count() < 1)
					{
						wallEndPoints.Add(wall.LocationCurve().Curve.GetEndPoint(0));
					}
					else if (isLooseByLowerOrHigherWalls &&
							 wall.LocationCurve().get_ElementsAtJoin(0).OfType<Wall>().Where(w => w.Id.GetValue() != wall.Id.GetValue())
								.All(w => w.LocationCurve().Curve.GetEndPoint(0).Z + w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() < wall.LocationCurve().Curve.GetEndPoint(0).Z + wallHeight - tolerance
								|| w.LocationCurve().Curve.GetEndPoint(0).Z > wall.LocationCurve().Curve.GetEndPoint(0).Z + tolerance))
					{
						wallEndPoints.Add(wall.LocationCurve().Curve.GetEndPoint(0));
					}

					if (wall.LocationCurve().get_ElementsAtJoin(1).OfType<Wall>().Count() < 1)
					{
						wallEndPoints.Add(wall.LocationCurve().Curve.GetEndPoint(1));
					}
					else if (isLooseByLowerOrHigherWalls &&
						     wall.LocationCurve().get_ElementsAtJoin(1).OfType<Wall>().Where(w => w.Id.GetValue() != wall.Id.GetValue())
								.All(w => w.LocationCurve().Curve.GetEndPoint(1).Z + w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() < wall.LocationCurve().Curve.GetEndPoint(1).Z + wallHeight - tolerance
								|| w.LocationCurve().Curve.GetEndPoint(1).Z > wall.LocationCurve().Curve.GetEndPoint(1).Z + tolerance))
					{
						wallEndPoints.Add(wall.LocationCurve().Curve.GetEndPoint(1));
					}

					//--------------------------
					// Get faces normals

					Dictionary<XYZ, XYZ> pointNormal = new();

					// This transaction is always rolled back: it only unjoins the wall's geometry
					// long enough to read clean end faces, so existing joins survive.
					using (Transaction t = new Transaction(doc, "Extract Walls Data"))
					{
						t.Start();

						using (SubTransaction subTrans = new SubTransaction(doc))
						{
							subTrans.Start();
							foreach (ElementId joinedId in JoinGeometryUtils.GetJoinedElements(doc, wall))
							{
								JoinGeometryUtils.UnjoinGeometry(doc, wall, doc.GetElement(joinedId));
							}
							subTrans.Commit();
						}

						// Regenerate makes the solid reflect the unjoined geometry before its
						// faces are read.
						doc.Regenerate();

						Solid solid = wall.GetBiggestSolid(true, false);

						foreach (var wallEndPoint in wallEndPoints)
						{
							// Among planar faces for which IsVerticallyFaced is false, the one
							// taken is the face whose sample point, moved to the end point's
							// height, lies nearest the end point.
							PlanarFace selectedFace = solid?.Faces?.OfType<PlanarFace>().Where(f => !f.IsVerticallyFaced()).OrderBy(f => f.PointOnFace().WithNewZValue(wallEndPoint.Z).DistanceTo(wallEndPoint)).FirstOrDefault();

							var normal = selectedFace?.ComputeNormal(new UV(0.5, 0.5));

							if (normal != null)
							{
								// The end point projected onto the chosen face becomes the key,
								// paired with that face's normal.
								XYZ wallBasePointInFace = selectedFace.Project(wallEndPoint).XYZPoint;
								pointNormal.Add(wallBasePointInFace, normal);
							}
						}

						t.RollBack();
					}

					//--------------------------
					// Create Walls

					using (Transaction t = new Transaction(doc, "Wall End Operation"))
					{
						t.Start();
						FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
						failOpt.SetFailuresPreprocessor(failureHandler);
						t.SetFailureHandlingOptions(failOpt);

						foreach (var point in pointNormal.Keys)
						{
							var normal = pointNormal[point];

							// Same line construction as in the picking path: it spans the source
							// wall's width at the end point and is pulled inward by half the cover
							// type's width.
							XYZ p0 = point - normal.CrossProduct(XYZ.BasisZ).Multiply(wall.WallType.Width / 2);
							XYZ p1 = point + normal.CrossProduct(XYZ.BasisZ).Multiply(wall.WallType.Width / 2);

							XYZ a = p0 - normal.Multiply(wallType.Width / 2);
							XYZ b = p1 - normal.Multiply(wallType.Width / 2);

							var line = Line.CreateBound(a, b);

							Wall newWall = null;

							try
							{
								using (SubTransaction subTrans = new(doc))
								{
									subTrans.Start();

									newWall = Wall.Create(doc, line, wallType.Id, wallLevelId, wallHeight, wallbaseoffset, false, false);

									if (newWall != null)
									{
										WallUtils.DisallowWallJoinAtEnd(newWall, 0);
										WallUtils.DisallowWallJoinAtEnd(newWall, 1);
									}

									subTrans.Commit();
								}
							}
							catch (Exception e)
							{
								app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Wall End", e.Message, e.StackTrace));
							}

							if (newWall != null && newWall.IsValidObject)
								newWalls.Add(newWall);
						}

						t.Commit();
					}

					listService?.ProgressIncrement();
				}

				// When no cover wall was made, the whole group is rolled back and the method
				// returns before any failure text is reported.
				if (newWalls?.Count > 0)
					listService?.SetOperationsCount(newWalls.Count);
				else
				{
					transGroup.RollBack();
					return;
				}

				//--------------------------
				//Join all new walls with other ones that already exists on the point

				using (Transaction t = new Transaction(doc, "Join walls Operation"))
				{
					t.Start();

					foreach (var newWall in newWalls)
					{
						var joinedElements = new List<Element>();

						var wallBBox = newWall.get_BoundingBox(view3d);

						if (wallBBox != null)
						{
							var bBox = new Outline(wallBBox.Min, wallBBox.Max);

							var bBoxFilter = new BoundingBoxIntersectsFilter(bBox);

							var walls = doc.GetElementsOfClass<Wall>().Where(w => w.WallType.Kind == WallKind.Basic).ToList();

							joinedElements.AddRange(walls?.Where(e => e.Id.GetValue() != newWall.Id.GetValue() && bBoxFilter.PassesFilter(e)));

							try
							{
								foreach (var e in joinedElements)
								{
									JoinGeometryUtils.JoinGeometry(doc, newWall, e);
								}
							}
							catch { }
						}
					}

					t.Commit();
				}

				// Creation and join transactions are merged into one undo step.
				transGroup.Assimilate();
			}

			// Failure text, with the expected overlap warnings removed by the handler, goes to the
			// list service after the group closes.
			listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
		}
	}
}
