/*
 * Sorts wrapped Revit data into lists by kind (elements, element types, materials) and by origin
 * (local or linked). No list is created here, so each stays null until a caller assigns it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelriZa.Model.Data
{
    public class ElementsDataCollection
    {
        public List<ElementData<Element>> LocalElements { get; set; }
        public List<ElementData<ElementType>> LocalElementTypes { get; set; }
        public List<ElementData<Material>> LocalMaterials { get; set; }
        public List<ElementData<Element>> LinkedElements { get; set; }
        public List<ElementData<ElementType>> LinkedElementTypes { get; set; }
    }
}
