/*
 * Lets the user pick elements inside linked models by category. AllowElement accepts everything so
 * that link instances can be hovered. AllowReference resolves the picked link instance to its
 * linked document, gets the linked element from it, and checks that element's category. One
 * constructor takes a single category, where INVALID means any category. The other takes a
 * collection of categories. Either way, onlyBasicWalls narrows walls to Basic or Stacked kinds.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using MelriZa.Extensions;

namespace MelriZa.Filters
{
	public class LinkedElementsSelectionFilter : ISelectionFilter
	{
		private readonly Document document;
		/// <summary>
		/// category is read only in single-category mode and categories only in multi-category
		/// mode, as chosen by isMultiCategory.
		/// </summary>
		private readonly BuiltInCategory? category;
		private readonly ICollection<BuiltInCategory> categories;

		private readonly bool isMultiCategory;
		private readonly bool onlyBasicWalls;

		public LinkedElementsSelectionFilter(Document document, BuiltInCategory category = BuiltInCategory.INVALID, bool onlyBasicWalls = false)
		{
			this.document = document;
			this.isMultiCategory = false;
			this.category = category;
			this.onlyBasicWalls = onlyBasicWalls;
		}

		public LinkedElementsSelectionFilter(Document document, ICollection<BuiltInCategory> categories, bool onlyBasicWalls = false)
		{
			this.document = document;
			this.isMultiCategory = true;
			this.categories = categories;
			this.onlyBasicWalls = onlyBasicWalls;
		}

		public bool AllowElement(Element element)
		{
			return true;
		}

		public bool AllowReference(Reference refer, XYZ point)
		{
			var linkedDoc = (document?.GetElement(refer) as RevitLinkInstance)?.GetLinkDocument();
			var element = linkedDoc?.GetElement(refer.LinkedElementId);
			bool retorno = false;

			if (isMultiCategory)
			{
				// A null or empty category collection rejects every reference.
				if (!(categories?.Count > 0)) return false;

				foreach (var cateId in categories)
				{
					// If the reference is not a link instance, element is null, so cId is null and
					// never matches.
					var cId = element?.Category?.Id?.GetValue();
					if (cId == (long)cateId)
					{
						// With OST_Walls and onlyBasicWalls set, a curtain wall matches the
						// category but leaves retorno false, while a basic or stacked wall sets it
						// true.
						if ((long)cateId == (long)BuiltInCategory.OST_Walls && onlyBasicWalls)
						{
							if (element is Wall w && (w.WallType?.Kind == WallKind.Basic || w.WallType?.Kind == WallKind.Stacked)) retorno = true;
						}
						else retorno = true;
					}
				}
			}
			else
			{
				// The default INVALID accepts every reference without checking the linked element
				// at all.
				if (category == null || category == BuiltInCategory.INVALID) return true;
				if (element?.Category?.Id == null) return false;
				var cId = element?.Category?.Id.GetValue();

				if (cId == (long)category)
				{
					if ((long)category == (long)BuiltInCategory.OST_Walls && onlyBasicWalls)
					{
						if (element is Wall w && (w.WallType?.Kind == WallKind.Basic || w.WallType?.Kind == WallKind.Stacked)) retorno = true;
					}
					else retorno = true;
				}
			}

			return retorno;

		}
	}
}
