/*
 * Copies identity, category, type and name data from Revit elements onto list items, and resolves
 * items back to elements in the host document or in a linked document. SetRevitProperties and
 * UpdateRevitProperties both end in SetTypeAndNames, which prefers the element's type and
 * otherwise falls back to rules for each element kind. GetElement and GetElementData rely on the
 * stored IdValue and LinkInstanceIdValue, where a link id of -1 means the host document. The
 * RoomItem helpers copy a parent's operation settings to its children, find a local wall type by
 * name and seed default millimetre parameters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Data;
using MelriZa.Model.Dtos.Base;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services;

namespace MelriZa.Extensions;

public static class Revit_BimListIemExtensions
{
    /// <summary>
    /// A null element still overwrites the item: IdValue becomes -1 and CategoryName becomes empty.
    /// For a RoomItem, a host object supplies the wall function and, if it is a wall, its length
    /// parameter, while a room supplies its Area.
    /// </summary>
    public static void SetRevitProperties<T>(this T? bimItem, Element? revitElement, long linkInstanceIdValue = -1) where T : BimListItem<T>, IListItem<T>, new()
    {
        if (bimItem != null)
        {
            bimItem.IdValue = revitElement?.Id?.GetValue() ?? -1;
            bimItem.LinkInstanceIdValue = linkInstanceIdValue;

            bimItem.CategoryName = revitElement?.Category?.Name ?? string.Empty;

            // This must run after IdValue is set, because for a wall type SetTypeAndNames matches
            // each wall's type id against IdValue.
            bimItem.SetTypeAndNames(revitElement);

            if (bimItem is RoomItem roomItem)
            {
                if (revitElement is HostObject hostObject)
                {
                    WallType? wallType = hostObject.GetWallType();
                    if (wallType != null)
                    {
                        // The wall type's function enum is stored as its integer value.
                        roomItem.Function = (int)wallType.Function;
                    }

                    if (revitElement is Wall wall)
                    {
                        roomItem.InternalLengthValue = wall?.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble() ?? 0;
                    }
                }
                else if (revitElement is Room room)
                {
                    roomItem.InternalAreaValue = room?.Area ?? 0;
                }
            }
        }
    }

    /// <summary>
    /// Re-resolves the element from the stored ids, so the link id is kept as it is. An element
    /// that can't be found resets IdValue to -1 and clears CategoryName. Room-only values set by
    /// SetRevitProperties are not refreshed here.
    /// </summary>
    public static void UpdateRevitProperties<T>(this T? bimItem, Document? activeDocument) where T : BimListItem<T>, IListItem<T>, new()
    {
        if (bimItem != null)
        {
            Element? element = bimItem.GetElement(activeDocument);

            bimItem.IdValue = element?.Id?.GetValue() ?? -1;
            bimItem.CategoryName = element?.Category?.Name ?? string.Empty;

            bimItem.SetTypeAndNames(element);
        }
    }

    /// <summary>
    /// A link id of -1 reads the id from activeDocument. Any other value must name a
    /// RevitLinkInstance in activeDocument, and the id is then read from that link's document. The
    /// result is null when that instance is missing or its document isn't available.
    /// </summary>
    public static Element? GetElement<T>(this T? bimItem, Document? activeDocument) where T : BimListItem<T>, IListItem<T>, new()
    {
        ElementId? elementId = bimItem?.IdValue.NewElementId();

        if (bimItem?.LinkInstanceIdValue != -1)
        {
            var linkInstance = activeDocument?.GetElement(bimItem?.LinkInstanceIdValue.NewElementId()) as RevitLinkInstance;
            var linkDoc = linkInstance?.GetLinkDocument();

            if (linkDoc == null)
            {
                return null;
            }

            return linkDoc.GetElement(elementId);
        }

        return activeDocument?.GetElement(elementId);
    }

    /// <summary>
    /// A null item gives -1 for both ids, and a new ElementData is created in every case.
    /// </summary>
    public static ElementData<T1>? GetElementData<T, T1>(this T? bimItem, Document? activeDocument) where T : BimListItem<T>, IListItem<T>, new() where T1 : Element
        => new ElementData<T1>(bimItem?.IdValue ?? -1, activeDocument, bimItem?.LinkInstanceIdValue ?? -1);

    /// <summary>
    /// The same as GetElementData&lt;T, Element&gt;, for callers that need no narrower element type.
    /// </summary>
    public static ElementData<Element>? GetElementData<T>(this T? bimItem, Document? activeDocument) where T : BimListItem<T>, IListItem<T>, new()
        => bimItem.GetElementData<T, Element>(activeDocument);

    /// <summary>
    /// An element that is itself a type fills the fields from itself. Otherwise its type id is
    /// resolved. If that fails, names come from the element's kind, and TypeIdValue keeps whatever
    /// value it had before.
    /// </summary>
    private static void SetTypeAndNames<T>(this T? bimItem, Element? element) where T : BimListItem<T>, new()
    {
        if (bimItem == null) { return; }

        ElementId? typeId = element?.GetTypeId();

        if (element is ElementType elementType)
        {
            bimItem.TypeIdValue = elementType.Id.GetValue();
            bimItem.FamilyName = elementType?.FamilyName ?? string.Empty;
            bimItem.Name = elementType?.Name ?? string.Empty;

            // Armazenar as informações dos hóspedes para os tipos de paredes
            if (bimItem is ElementItem elementItem && elementType is WallType)
            {
                // For a wall type on an ElementItem, every Wall and FaceWall in the type's
                // document is collected. Those whose wall type id equals IdValue (here the type's
                // own id) become RelatedIds, and ElementsCount holds how many there are.
                List<Element> elements = [];
                elements.AddRange(element!.Document.GetElementsOfClass<Wall>());
                elements.AddRange(element!.Document.GetElementsOfClass<FaceWall>());

                elementItem.RelatedIds = [.. elements.OfType<HostObject>().Where(w =>
                {
                    // Objects that are no longer valid are left out.
                    if (w.IsValidObject)
                    {
                        var wallType = w.GetWallType();

                        return wallType?.Id?.GetValue() == bimItem.IdValue;
                    }

                    return false;
                }).Select(w => w.Id.GetValue())];
                elementItem.ElementsCount = elementItem.RelatedIds.Count();
            }
        }
        else
        {
            // A resolvable type takes precedence, and the return skips the kind-specific fallbacks
            // below.
            if (element?.Document?.GetElement(typeId) is ElementType foundElementType)
            {
                bimItem.TypeIdValue = foundElementType.Id.GetValue();
                bimItem.FamilyName = foundElementType?.FamilyName ?? string.Empty;
                bimItem.Name = foundElementType?.Name ?? string.Empty;

                return;
            }

            if (element is Room)
            {
                // Department "A" and number "101" give "A – 101". A missing parameter leaves its
                // side of the dash empty.
                bimItem.FamilyName = $"{element.get_Parameter(BuiltInParameter.ROOM_DEPARTMENT)?.AsValueString()} – {element.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsValueString()}";
                bimItem.Name = element.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? string.Empty;
            }
            else if (element is ModelCurve)
            {
                bimItem.FamilyName = element.get_Parameter(BuiltInParameter.ELEM_CATEGORY_PARAM)?.AsValueString() ?? string.Empty;
                bimItem.Name = element.Name ?? string.Empty;
            }
            else if (element is GraphicsStyle graphicsStyle)
            {
                bimItem.FamilyName = graphicsStyle.Name;
                // Name is null when the style has no category.
                bimItem.Name = graphicsStyle?.GraphicsStyleCategory?.Name;
            }
            else
            {
                bimItem.FamilyName = element?.Name ?? string.Empty;
                // Name is null when the element or the parameter is missing.
                bimItem.Name = element?.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM)?.AsValueString();
            }
        }
    }

    // Update children operation properties with the values of the parent item
    public static void TransferOperationPropertyValuesToChildren(this RoomItem item, bool transferHighlightStatus = false)
    {
        // A null or empty child list does nothing. Only direct children are updated, and nested
        // levels are not visited.
        if (item.Children?.Count > 0)
        {
            foreach (RoomItem childItem in item.Children)
            {
                // Children keep their own IsChecked unless transferHighlightStatus is true.
                childItem.IsChecked = transferHighlightStatus ? item.IsChecked : childItem.IsChecked;
                childItem.InnerFinishMaterialName = item.InnerFinishMaterialName;
                childItem.FinishThicknessParam = item.FinishThicknessParam;

                childItem.WallTypeName = item.WallTypeName;

                childItem.FloorTypeName = item.FloorTypeName;
                childItem.FloorElevationParam = item.FloorElevationParam;
                childItem.FloorOutlineOffsetParam = item.FloorOutlineOffsetParam;

                childItem.CeilingTypeName = item.CeilingTypeName;
                childItem.CeilingElevationParam = item.CeilingElevationParam;
                childItem.CeilingOutlineOffsetParam = item.CeilingOutlineOffsetParam;

                childItem.DoorTypeName = item.DoorTypeName;
                childItem.DoorElevationParam = item.DoorElevationParam;
                childItem.DoorHorizontalOffsetParam = item.DoorHorizontalOffsetParam;

                childItem.WindowTypeName = item.WindowTypeName;
                childItem.WindowElevationParam = item.WindowElevationParam;
                childItem.WindowHorizontalOffsetParam = item.WindowHorizontalOffsetParam;
            }
        }
    }

    /// <summary>
    /// Strips the family part from WallTypeName and returns the first local wall type whose Name
    /// equals the rest. It returns null when the name or the retriever data is null, or when
    /// nothing matches.
    /// </summary>
    internal static WallType? GetWallType(this RoomItem roomItem, RevitDataRetriever retriever)
    {
        var typeMinusFamilyName = roomItem.WallTypeName?.GetTypeNameMinusFamilyName();

        if (typeMinusFamilyName != null)
        {
            var localWallTypeDatas = retriever?.GetLocalWallTypesData();

            if (localWallTypeDatas == null)
            {
                return null;
            }

            return localWallTypeDatas.FirstOrDefault(d => d.WallType?.Name == typeMinusFamilyName)?.WallType;
        }

        return null;
    }

    public static void InitializeParameters(this RoomItem roomItem, Document? document)
    {
        // Only the 10 mm finish thickness (which must be positive) and the 2500 mm ceiling
        // elevation are converted through the document. The zero defaults pass a null document, so
        // they use the fixed millimetre fallback.
        roomItem.FinishThicknessParam = Revit_ParamsFactory.CreateMillimeterParam(document, 10, Enums.ValueRequirement.MustBePositive);

        roomItem.FloorElevationParam = Revit_ParamsFactory.CreateMillimeterParam(null, 0);
        roomItem.FloorOutlineOffsetParam = Revit_ParamsFactory.CreateMillimeterParam(null, 0);

        roomItem.CeilingElevationParam = Revit_ParamsFactory.CreateMillimeterParam(document, 2500);
        roomItem.CeilingOutlineOffsetParam = Revit_ParamsFactory.CreateMillimeterParam(null, 0);

        roomItem.DoorElevationParam = Revit_ParamsFactory.CreateMillimeterParam(null, 0);
        roomItem.DoorHorizontalOffsetParam = Revit_ParamsFactory.CreateMillimeterParam(null, 0);

        roomItem.WindowElevationParam = Revit_ParamsFactory.CreateMillimeterParam(null, 0);
        roomItem.WindowHorizontalOffsetParam = Revit_ParamsFactory.CreateMillimeterParam(null, 0);
    }
}
