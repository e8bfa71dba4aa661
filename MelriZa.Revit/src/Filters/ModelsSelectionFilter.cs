using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Extensions;
using MelriZa.Resources.Strings;

namespace MelriZa.Filters
{
	/// <summary>
	/// Lets the user pick elements of the host model by a category name string. The matching rules
	/// are the same as LinkedModelsSelectionFilter, applied directly to the element. AllowReference
	/// returns false, so references are rejected.
	/// </summary>
	public class ModelsSelectionFilter : ISelectionFilter
	{
		private readonly string category;

		public ModelsSelectionFilter(string category)
		{
			this.category = category;
		}

		public bool AllowElement(Element element)
		{

			// The "all categories" string accepts an element only if its category id is among
			// ModelCategoriesDict's values. Otherwise the name is mapped to one built-in category
			// below.
			if (this.category.Equals(GeneralStrings.Category_AllCategories) &&
				(DocumentRetrievalExtensions.ModelCategoriesDict?.Values?.Any(cId => cId == element.Category?.Id?.GetValue())).GetValueOrDefault(false))
			{
				return true;
			}

			if (element?.Category?.Id == null) return false;
			if (element.Category.Id.GetValue() == (long)DocumentRetrievalExtensions.GetBuiltInModelCategory(category)) return true;

			return false;
		}

		public bool AllowReference(Reference refer, XYZ point)
		{
			return false;
		}
	}

}
