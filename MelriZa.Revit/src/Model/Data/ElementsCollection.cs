/*
 * Groups elements and element types into local and linked lists. No list is created here, so each
 * starts null.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace MelriZa.Model.Data
{
    public class ElementsCollection
    {
        public List<Element> LocalElements { get; set; }
        public List<ElementType> LocalElementTypes { get; set; }
        public List<Element> LinkedElements { get; set; }
        public List<ElementType> LinkedElementTypes { get; set; }
    }
}
