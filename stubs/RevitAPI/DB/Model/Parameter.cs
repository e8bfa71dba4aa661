// Stand-in for the Revit API, written for this project: parameters kept per element, and global parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum BuiltInParameter
    {
        INVALID = -1,
        /// <summary>
        /// Each member after this one takes the next consecutive value in the order listed, so
        /// these numbers do not match Revit's own BuiltInParameter values.
        /// </summary>
        CEILING_HEIGHTABOVELEVEL_PARAM = -1001000, CURVE_ELEM_LENGTH, DOOR_WIDTH, DPART_MATERIAL_BY_ORIGINAL, DPART_MATERIAL_ID_PARAM,
        ELEM_CATEGORY_PARAM, ELEM_TYPE_PARAM, FAMILY_WIDTH_PARAM, FLOOR_HEIGHTABOVELEVEL_PARAM, FLOOR_PARAM_IS_STRUCTURAL, GENERIC_WIDTH,
        HOST_FINISH_EXT_PARAM, HOST_HEIGHT_PARAM, INSTANCE_ELEVATION_PARAM, INSTANCE_REFERENCE_LEVEL_PARAM, INSTANCE_SILL_HEIGHT_PARAM,
        LEVEL_PARAM, LEVEL_ROOM_COMPUTATION_HEIGHT, MATERIAL_ID_PARAM, MATERIAL_NAME, ROOM_DEPARTMENT, ROOM_LEVEL_ID, ROOM_LEVEL_OFFSET_PARAM,
        ROOM_NAME, ROOM_NUMBER, ROOM_UPPER_OFFSET, SLANTED_WALL_CONSTRAINT_ANGLE, STRUCTURAL_BEAM_END0_ELEVATION,
        SYMBOL_CURTAIN_WALL_SYSPANEL_PLUMBCHECK, WALL_ATTR_ROOM_BOUNDING, WALL_ATTR_WIDTH_PARAM, WALL_BASE_OFFSET, WALL_HEIGHT_TYPE,
        WALL_KEY_REF_PARAM, WALL_SINGLE_SLANT_ANGLE_FROM_VERTICAL, WALL_STRUCTURAL_SIGNIFICANT, WALL_TOP_OFFSET, WALL_USER_HEIGHT_PARAM,
        Z_JUSTIFICATION,
    }

    internal static class ParameterTable
    {
        private static readonly HashSet<BuiltInParameter> lengths = new HashSet<BuiltInParameter>
        {
            BuiltInParameter.CEILING_HEIGHTABOVELEVEL_PARAM, BuiltInParameter.CURVE_ELEM_LENGTH, BuiltInParameter.DOOR_WIDTH,
            BuiltInParameter.FAMILY_WIDTH_PARAM, BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, BuiltInParameter.GENERIC_WIDTH,
            BuiltInParameter.HOST_HEIGHT_PARAM, BuiltInParameter.INSTANCE_ELEVATION_PARAM, BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM,
            BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT, BuiltInParameter.ROOM_LEVEL_OFFSET_PARAM, BuiltInParameter.ROOM_UPPER_OFFSET,
            BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION, BuiltInParameter.WALL_ATTR_WIDTH_PARAM, BuiltInParameter.WALL_BASE_OFFSET,
            BuiltInParameter.WALL_TOP_OFFSET, BuiltInParameter.WALL_USER_HEIGHT_PARAM,
        };

        internal static ForgeTypeId DataType(BuiltInParameter id) => lengths.Contains(id) ? SpecTypeId.Length : new ForgeTypeId("");
    }

    public class Definition
    {
        private readonly ForgeTypeId dataType;
        internal Definition(string name, ForgeTypeId dataType) { Name = name; this.dataType = dataType; }
        public string Name { get; }
        public ForgeTypeId GetDataType() => dataType;
    }

    /// <summary>A value kept on its element (or read from and written to the element's state). Set gives false
    /// (and changes nothing) when the parameter is read-only or holds another storage type.</summary>
    public class Parameter
    {
        private readonly Element owner;
        private readonly Func<object> get;
        private readonly Action<object> set;
        private ElementId globalParameterId = ElementId.InvalidElementId;

        internal Parameter(Element owner, Definition definition, StorageType storageType, Func<object> get, Action<object> set)
        {
            this.owner = owner; Definition = definition; StorageType = storageType; this.get = get; this.set = set;
        }

        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly => set is null || globalParameterId != ElementId.InvalidElementId;

        /// <summary>The value now held; an associated parameter follows its global parameter.</summary>
        internal object Value
        {
            get
            {
                if (globalParameterId != ElementId.InvalidElementId && owner.Document.GetElement(globalParameterId) is GlobalParameter g)
                    return g.GetValue() switch { DoubleParameterValue d => d.Value, IntegerParameterValue i => i.Value, _ => get() };
                return get();
            }
        }

        private bool TrySet(StorageType expected, object newValue)
        {
            if (IsReadOnly || StorageType != expected) return false;
            set(newValue);
            return true;
        }

        public bool Set(double value) => TrySet(StorageType.Double, value);
        public bool Set(int value) => TrySet(StorageType.Integer, value);
        public bool Set(string value) => TrySet(StorageType.String, value);
        public bool Set(ElementId value) => TrySet(StorageType.ElementId, value);

        public double AsDouble() => Value switch { double d => d, int i => i, _ => 0 };
        public int AsInteger() => Value is int i ? i : 0;
        public string AsString() => StorageType == StorageType.String ? Value as string : null;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? Value as ElementId ?? ElementId.InvalidElementId : null;

        /// <summary>The value as shown to the user: lengths in the document's length unit, ids as the element's name.</summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    double d = AsDouble();
                    if (Definition.GetDataType() == SpecTypeId.Length)
                        d = UnitUtils.ConvertFromInternalUnits(d, owner.Document.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId());
                    // Unlike Revit, which formats by the document's format options (accuracy,
                    // rounding, unit symbol), this stub converts lengths to the display unit and
                    // then always rounds to two decimals with the invariant culture and no symbol.
                    return Math.Round(d, 2).ToString(CultureInfo.InvariantCulture);
                case StorageType.Integer:
                    return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.String:
                    return AsString();
                case StorageType.ElementId:
                    ElementId id = AsElementId();
                    Category category = owner.Document.Settings.Categories.Cast<Category>().FirstOrDefault(c => c.Id == id);
                    return category?.Name ?? owner.Document.GetElement(id)?.Name;
                default:
                    return null;
            }
        }

        internal void CopyValueFrom(Parameter other) => set(other.Value);

        // ---- global parameters ----

        public bool CanBeAssociatedWithGlobalParameters() => set is not null && StorageType is StorageType.Double or StorageType.Integer;
        public ElementId GetAssociatedGlobalParameter() => globalParameterId;

        public void AssociateWithGlobalParameter(ElementId gpId)
        {
            if (!CanBeAssociatedWithGlobalParameters() || owner.Document.GetElement(gpId) is not GlobalParameter)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter cannot take this global parameter.");
            owner.Track(globalParameterId, v => globalParameterId = v);
            globalParameterId = gpId;
        }

        /// <summary>The parameter keeps the value it had through the global parameter.</summary>
        public void DissociateFromGlobalParameter()
        {
            object current = Value;
            owner.Track(globalParameterId, v => globalParameterId = v);
            globalParameterId = ElementId.InvalidElementId;
            set(current);
        }
    }

    /// <summary>
    /// This stub only enumerates its items; Revit's ParameterSet also offers members such as Size
    /// and IsEmpty.
    /// </summary>
    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> items;
        internal ParameterSet(IEnumerable<Parameter> items) { this.items = items.ToList(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public abstract class ParameterValue { }

    public class DoubleParameterValue : ParameterValue
    {
        /// <summary>Host side: a global parameter's number.</summary>
        public DoubleParameterValue(double value) { Value = value; }
        public double Value { get; }
    }

    public class IntegerParameterValue : ParameterValue
    {
        /// <summary>Host side: a global parameter's whole number.</summary>
        public IntegerParameterValue(int value) { Value = value; }
        public int Value { get; }
    }

    public class GlobalParameter : Element
    {
        private readonly Definition definition;
        private ParameterValue value;

        /// <summary>Host side (examples and tests): a global parameter of the document.</summary>
        public GlobalParameter(Document document, string name, ForgeTypeId dataType, ParameterValue value) : base(document, BuiltInCategory.INVALID, name)
        {
            definition = new Definition(name, dataType);
            this.value = value;
        }

        public Definition GetDefinition() => definition;
        public ParameterValue GetValue() => value;
    }

    public static class GlobalParametersManager
    {
        public static bool AreGlobalParametersAllowed(Document document) => !document.IsFamilyDocument;
        public static ISet<ElementId> GetAllGlobalParameters(Document document) =>
            new HashSet<ElementId>(document.ElementsOf<GlobalParameter>().Select(g => g.Id));
    }
}
