using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Utils;

namespace MelriZa.Model
{
    /// <summary>
    /// Holds one finishing to be placed along a room boundary (wall or column), with its curves,
    /// layer settings and room link.
    /// </summary>
    public class BoundaryFinishing
    {
        public string Id { get; set; }
        public long RoomIdValue { get; set; }
        public long BoundaryIdValue { get; set; }
        public Room Room { get; set; }
        public ElementData<Element>? BoundaryData { get; set; }
        public List<Curve>? RoomCurves { get; set; }
        public List<Curve>? ExternalCurves { get; set; }
        public bool IsExternal { get; set; }
        /// <summary>
        /// O ângulo na inserção do acabamento com parede. Necessário apenas se essa parede tiver angulação diferentes
        /// </summary>
        public double SlantAngle { get; set; }
        /// <summary>
        /// Material do acabamento selecionado.
        /// </summary>
        public Material? Material { get; set; }
        /// <summary>
        /// Espessura do acabamento independentemente do material utilizado.
        /// </summary>
        public double? Thickness { get; set; }
        ///<summary> 
        /// Tipo de parede do acabamento
        ///</summary>
        public WallType? FinishWallType { get; set; }
        ///<summary> 
        /// Deslocamento base do acabamento de parede
        ///</summary>
        public double? BaseOffset { get; set; }
        ///<summary> 
        /// Valor do parâmetro global utilizado na definição de deslocamento base do acabamento de parede
        ///</summary>
        public long BaseOffsetGlobalParamIdValue { get; set; }
        public double? Height { get; set; }
        public bool IsFromRoomItem { get; private set; }
        public bool IsColumn { get; private set; }
        public bool IsLinked { get; set; }
        public bool IsRoomLinked { get; set; }
        public double BoundaryWidth { get; set; }

        public BoundaryFinishing(
            ElementData<Element> boundaryData,
            bool isExternal,
            Room? room = null,
            List<Curve>? wallCurves = null,
            double slantAngle = 0.0,
            List<Curve>? externalCurves = null,
            double boundaryWidth = 0.0,
            Material? material = null,
            double? thickness = null,
            WallType? finishWallType = null,
            double? baseOffset = null,
            long baseOffsetGlobalParamIdValue = -1,
            double? height = null,
            bool isFromRoomItem = false)
        {
            // A fresh GUID per instance, so two finishings on the same boundary and room still
            // differ by Id.
            Id = System.Guid.NewGuid().ToString();
            BoundaryData = boundaryData;
            // Any family instance that is not structural framing counts as a column, so beams are
            // excluded.
            IsColumn =
                boundaryData.Element is FamilyInstance
                && !boundaryData.Element.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming);
            // -1 stands for a missing boundary element id; the same holds for RoomIdValue below.
            BoundaryIdValue = boundaryData?.Element?.Id?.GetValue() ?? -1;
            // Room may still be null here despite the non-nullable property; readers must check
            // it.
            Room = room!;
            RoomIdValue = room?.Id?.GetValue() ?? -1;
            RoomCurves = wallCurves;
            ExternalCurves = externalCurves;
            IsExternal = isExternal;
            SlantAngle = slantAngle;
            Material = material;
            BoundaryWidth = boundaryWidth;
            Thickness = thickness;
            FinishWallType = finishWallType;
            BaseOffset = baseOffset;
            BaseOffsetGlobalParamIdValue = baseOffsetGlobalParamIdValue;
            Height = height;
            IsFromRoomItem = isFromRoomItem;
        }

        /// <summary>
        /// Implementa o método de setType pelo setType data.
        /// </summary>
        public void SetType()
        {
            P_SetType();
        }

        /// <summary>
        /// Adiciona a polilinha
        /// </summary>
        /// <param name="newCurve"></param>
        public void AddCurve(Curve newCurve)
        {
            P_AddCurve(newCurve);
        }

        /// <summary>
        /// Adiciona a polilinha externa do espaço
        /// </summary>
        /// <param name="newCurve"></param>
        public void AddExternalCurve(Curve newCurve)
        {
            P_AddExternalCurve(newCurve);
        }

        public bool IsThereFinishingOnTheOtherSide(IGrouping<long, BoundaryFinishing> group)
        {
            return P_IsThereFinishingOnTheOtherSide(group);
        }

        #region Private Methods
        /// <summary>
        /// Copies the element's type into BoundaryData.Type for face walls, walls and family
        /// instances; other element kinds leave it unchanged.
        /// </summary>
        private void P_SetType()
        {
            // face wall
            if (BoundaryData?.Element is FaceWall faceWall)
            {
                var typeElementId = faceWall.GetTypeId();
                if (faceWall.Document.GetElement(typeElementId)
                    is ElementType type)
                {
                    // A face wall whose type is not a WallType sets Type to null.
                    BoundaryData.Type = type as WallType;
                }
            }
            // wall
            else if (BoundaryData?.Element is Wall wall)
            {
                BoundaryData.Type = wall.WallType;
            }
            // family instance
            else if (BoundaryData?.Element is FamilyInstance fInst)
            {
                BoundaryData.Type = fInst.Symbol;
            }
        }

        /// <summary>
        /// RoomCurves must be non-null before this runs, or it throws.
        /// </summary>
        private void P_AddCurve(Curve newCurve)
        {
            bool createNewWall = false;
            // Checar se os crvs desse input não cruzam com nenhum dos existentes
            if (RoomCurves!.Any())
            {
                createNewWall = true;
                foreach (var c in RoomCurves)
                {
                    var setResult = c.Intersect(newCurve);
                    // The curve is added only when no existing curve equals or fully contains it.
                    if (setResult == SetComparisonResult.Superset || setResult == SetComparisonResult.Equal)
                    {
                        createNewWall = false;
                    }
                }
            }
            else
            {
                // With an empty list the first curve is always added.
                createNewWall = true;
            }

            if (createNewWall)
            {
                RoomCurves!.Add(newCurve);
            }
        }

        /// <summary>
        /// Same rule as P_AddCurve, applied to ExternalCurves, which must be non-null.
        /// </summary>
        private void P_AddExternalCurve(Curve newCurve)
        {
            bool createNewWall = false;
            if (ExternalCurves!.Any())
            {
                createNewWall = true;
                foreach (var c in ExternalCurves)
                {
                    var setResult = c.Intersect(newCurve);
                    if (setResult == SetComparisonResult.Superset || setResult == SetComparisonResult.Equal)
                    {
                        createNewWall = false;
                    }
                }
            }
            else
            {
                createNewWall = true;
            }

            if (createNewWall)
            {
                ExternalCurves!.Add(newCurve);
            }
        }

        /// <summary>
        /// Two finishings count as the same side only when they have the same number of curves and
        /// every paired midpoint is at least 8/7 of BoundaryWidth apart. Example: width 0.7 gives a
        /// limit of 0.8, so midpoints 0.5 apart mean opposite sides.
        /// </summary>
        private bool P_IsFinishingOnSameSide(
            BoundaryFinishing anotherBoundaryFinishing)
        {
            // Differing curve counts are taken as opposite sides at once.
            if (RoomCurves?.Count == anotherBoundaryFinishing?.RoomCurves?.Count)
            {
                for (int i = 0; i < RoomCurves?.Count; i++)
                {
                    if (i < (anotherBoundaryFinishing?.RoomCurves?.Count))
                    {
                        if ((RoomCurves[i]
                            .GetMidPoint())
                            .DistanceTo(anotherBoundaryFinishing is not null
                            ? anotherBoundaryFinishing.RoomCurves[i].GetMidPoint()
                            : null) < BoundaryWidth + (BoundaryWidth / 7.0))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// True as soon as any other finishing in the group lies on the opposite side; reference
        /// equality skips this instance itself.
        /// </summary>
        private bool P_IsThereFinishingOnTheOtherSide(IGrouping<long, BoundaryFinishing> group)
        {
            // Lista de acabamentos em um mesmo grupo de agrupamento de espaço, podem haver mais que 2 acabamentos por espaço
            var groupFinishingsList = group.ToList();
            for (int j = 0; j < groupFinishingsList.Count; j++)
            {
                // Verificar se não estamos comparando o curPerBoundary com o mesmo crv do grupo de comparação
                if (groupFinishingsList[j] != this)
                {
                    // Verificar se há algum acabamento na direção oposta ao acabamento atual
                    // Se tiver, significa que eu não quero que a parede seja criada, e saio do loop de verificação
                    // dos demais acabamentos do mesmo grupo
                    if (!P_IsFinishingOnSameSide(groupFinishingsList[j]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
