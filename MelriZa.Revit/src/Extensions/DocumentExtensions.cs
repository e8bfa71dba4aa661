/*
 * Helpers for painting elements in a view: one checks that a document is a live, non-family
 * project, one builds surface override settings that use the document's solid fill pattern in a
 * colour, and one applies such settings to a set of elements in the active view inside a single
 * transaction. CreateOverrideCollor returns null when the document has no solid fill pattern, and
 * PaintElements then does nothing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace MelriZa.Extensions
{
	public static class DocumentExtensions
	{
		public static bool IsValidProject(this Document document) => document != null && document.IsValidObject && !document.IsFamilyDocument;

		public static OverrideGraphicSettings CreateOverrideCollor(this Document document, Color color = null)
		{

			var fillPatterns = document.GetElementsOfClass<FillPatternElement>();
			// Only a pattern whose fill is solid gives a flat colour. The null-conditional keeps a
			// null collection from throwing.
			var solidPattern = fillPatterns?.FirstOrDefault(fpe => fpe.GetFillPattern().IsSolidFill);
			OverrideGraphicSettings graphicSettings = null;
			if (solidPattern != null)
			{
				// With no colour given, the default is pure blue (0, 0, 255).
				var collor = color ?? new Color(0, 0, 255);
				graphicSettings = new OverrideGraphicSettings();
				graphicSettings.SetSurfaceForegroundPatternColor(collor);
				graphicSettings.SetSurfaceForegroundPatternId(solidPattern.Id);
				graphicSettings.SetSurfaceForegroundPatternVisible(true);
			}
			return graphicSettings;
		}

		public static void PaintElements(this UIDocument uIDocument, HashSet<ElementId> elementIdsToPaint, OverrideGraphicSettings graphicSettings)
		{
			if (graphicSettings == null) return;

			using (Transaction t = new Transaction(uIDocument.Document, "Paint Elements In View"))
			{
				t.Start();

				foreach (var item in elementIdsToPaint)
				{
					// An element whose override throws is skipped, so the rest are still painted
					// and the transaction still commits.
					try
					{
						uIDocument.ActiveView.SetElementOverrides(item, graphicSettings);
					}
					catch { }
				}

				t.Commit();
			}
		}
	}
}
