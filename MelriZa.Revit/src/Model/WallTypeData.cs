/*
 * Builds string signatures of a wall type's compound layers, each entry being a material id
 * followed by the layer width. LayersMaterialIds lists every layer. With two or more layers,
 * MaterialIdsMinusInternal drops the last layer and MaterialIdsMinusExternal drops the first. A
 * null structure leaves every string null, while a structure with no layers gives three empty
 * signatures.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace MelriZa.Model
{
    public class WallTypeData
    {
        public WallType WallType { get; private set; }
        public string LayersMaterialIds { get; private set; }
        public string MaterialIdsMinusExternal { get; private set; }
        public string MaterialIdsMinusInternal { get; private set; }
        public string ExternalMaterialId { get; private set; }
        public string InternalMaterialId { get; private set; }

        /// <summary>
        /// The constructor stores the type and fills the signatures once; the structure itself is
        /// not kept.
        /// </summary>
        public WallTypeData(WallType wallType, CompoundStructure wallStructure)
        {
            WallType = wallType;
            SetMaterialIds(wallStructure);
        }

        private void SetMaterialIds(CompoundStructure wallStructure)
        {
            if (wallStructure == null)
            {
                return;
            }

            LayersMaterialIds = string.Empty;
            MaterialIdsMinusExternal = string.Empty;
            MaterialIdsMinusInternal = string.Empty;

            IList<CompoundStructureLayer> layers = wallStructure.GetLayers();

            // The first layer counts as external and the last as internal; the external and
            // internal ids carry the face layer's width too, as the signatures do. In
            // MinusExternal the entries are written with a trailing ";" rather than a leading one,
            // so its format differs from the other two signatures.
            for (int i = 0; i < layers.Count; i++)
            {                
                // For three layers A, B and C, LayersMaterialIds is A;B;C,
                // MaterialIdsMinusInternal is A;B and MaterialIdsMinusExternal is B;C. For two
                // layers, the last two hold just A and just B.
                if (i == 0)
                {
                    LayersMaterialIds += layers[i].MaterialId.ToString() + layers[i].Width.ToString();
                    MaterialIdsMinusInternal += layers[i].MaterialId.ToString() + layers[i].Width.ToString();

                    // A single layer counts as neither face, so ExternalMaterialId and
                    // InternalMaterialId stay null. That layer goes into both Minus signatures.
                    if (layers.Count > 1)
                    {
                        ExternalMaterialId = layers[i].MaterialId.ToString() + layers[i].Width.ToString();
                    }
                    else
                    {
                        MaterialIdsMinusExternal += layers[i].MaterialId.ToString() + layers[i].Width.ToString();
                    }
                }
                else if (i == layers.Count - 1)
                {
                    LayersMaterialIds += ";" + layers[i].MaterialId.ToString() + layers[i].Width.ToString();
                    MaterialIdsMinusExternal += layers[i].MaterialId.ToString() + layers[i].Width.ToString();

                    if (layers.Count > 1)
                    {
                        InternalMaterialId = layers[i].MaterialId.ToString() + layers[i].Width.ToString();
                    }
                }
                else
                {
                    LayersMaterialIds += ";" + layers[i].MaterialId.ToString() + layers[i].Width.ToString();
                    MaterialIdsMinusInternal += ";" + layers[i].MaterialId.ToString() + layers[i].Width.ToString();
                    MaterialIdsMinusExternal += layers[i].MaterialId.ToString() + layers[i].Width.ToString() + ";";
                }
            }
        }
    }
}
