/*
 * Lets the user pick elements in linked models by a category name string. The reference is
 * resolved through the link instance to the linked element. The element is then accepted if the
 * name is the "all categories" string and its category id is one of ModelCategoriesDict's values,
 * or if its category id equals the built-in category mapped from the name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Extensions;
using MelriZa.Resources.Strings;

namespace MelriZa.Filters
{
	public class LinkedModelsSelectionFilter : ISelectionFilter
	{
		private readonly Document document;
		private readonly string category;

		public LinkedModelsSelectionFilter(Document document, string category)
		{
			this.document = document;
			this.category = category;
		}

		public bool AllowElement(Element element)
		{
			return true;
		}

		public bool AllowReference(Reference refer, XYZ point)
		{
			var linkedDoc = (document?.GetElement(refer) as RevitLinkInstance)?.GetLinkDocument();
			var element = linkedDoc?.GetElement(refer.LinkedElementId);

			// Under the "all categories" string, an element whose category is not among the model
			// categories falls through to the single-category check below.
			if (category.Equals(GeneralStrings.Category_AllCategories) &&
				(DocumentRetrievalExtensions.ModelCategoriesDict?.Values?.Any(cId => cId == element?.Category?.Id?.GetValue())).GetValueOrDefault(false))
			{
				return true;
			}
			if (element?.Category?.Id == null) return false;

			if (element.Category.Id.GetValue() == (long)DocumentRetrievalExtensions.GetBuiltInModelCategory(category)) return true;

			return false;
		}
	}
}
