/*
 * Resolves an element and its type, either from an id value or from a given element, and records
 * the link instance id and transform when the element comes from a linked model. In the id path, a
 * link id value other than -1 makes the lookup run in that link's document and stores the link's
 * total transform; otherwise the active document is used. If the element is itself an ElementType,
 * it serves as its own Type; otherwise its type id is looked up in the document the element came
 * from.
 */
using Autodesk.Revit.DB;
using MelriZa.Extensions;

namespace MelriZa.Model.Data
{
    public class ElementData<T> where T : Element
    {
        public T Element { get; set; }
        public ElementType Type { get; set; }
        public ElementId LinkInstanceId { get; set; } = null;
        public Transform Transform { get; set; } = null;        

        /// <summary>
        /// In this path a missing document, link instance or element leaves Element and Type null.
        /// LinkInstanceId is still set from the value.
        /// </summary>
        public ElementData(long elementIdValue, Document activeDocument, long linkInstanceIdValue = -1 )
        {
            SetData(elementIdValue, activeDocument, linkInstanceIdValue);           
        }
        /// <summary>
        /// The transform is stored as passed and is not read from linkInstance, which only supplies
        /// its id and document for the type lookup.
        /// </summary>
        public ElementData(T element, Transform transform = null, RevitLinkInstance linkInstance = null)
        {
            SetData(element, transform, linkInstance);
        }
        private void SetData(long elementIdValue, Document activeDocument, long linkInstanceIdValue = -1)
        {
            ElementId elementId = elementIdValue.NewElementId();
            ElementType elementType;
            Transform transform = null;
            ElementId linkInstanceId = null;

            if ( linkInstanceIdValue != -1 )
            {
                linkInstanceId = linkInstanceIdValue.NewElementId();

                RevitLinkInstance linkInstance = activeDocument?.
                    GetElement(linkInstanceId) as RevitLinkInstance;

                Document linkDocument = linkInstance?.GetLinkDocument();

                transform = linkInstance?.GetTotalTransform();

                Element = linkDocument?.GetElement(elementId) as T;

                elementType = Element as ElementType ?? (Element == null ? null : linkDocument?.GetElement
                    (Element.GetTypeId()) as ElementType);
            }
            else
            {
                Element = activeDocument?.GetElement(elementId) as T;

                elementType = Element as ElementType ?? (Element == null ? null : activeDocument?.GetElement
                    (Element.GetTypeId()) as ElementType);
            }

            Type = elementType;
            LinkInstanceId = linkInstanceId;
            Transform = transform;
        }
        private void SetData(T element, Transform transform, RevitLinkInstance linkInstance)
        {
            ElementId linkInstanceId = null;

            if (linkInstance != null)
            {
                linkInstanceId = linkInstance?.Id;
                Document linkDocument = linkInstance?.GetLinkDocument();

                Type = element as ElementType ?? linkDocument?.
                    GetElement(element?.GetTypeId()) as ElementType;
            }
            else
            {
                // Without a link, the type comes from the element's own document.
                Type = element as ElementType ?? element?.Document?.
                    GetElement(element?.GetTypeId()) as ElementType;
            }

            Element = element;
            LinkInstanceId = linkInstanceId;
            Transform = transform;
        }
    }
}
