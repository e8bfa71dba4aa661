/*
 * Builds ParameterData and LockToLevelParameterData instances in a fresh, unnamed, non-global
 * state with IdValue -1 and LastValueAsString equal to ValueAsString. The string, int and double
 * builders set the fields directly. The millimeter builders first derive a project-unit value, a
 * host-unit value and its text, then delegate to the double builders. A null retriever switches
 * them to a fixed-divisor fallback.
 */
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Factory
{
    public static class ParamsFactory
    {
        /// <summary>
        /// The requirement is fixed to Any. Value, InternalValue and both text fields all take the
        /// same string, and the global values start empty.
        /// </summary>
        public static ParameterData<string> CreateStringParam(string value)
        {
            var param = new ParameterData<string>
            {
                Requirement = ValueRequirement.Any,
                IsGlobal = false,
                Name = null,
                UIName = null,
                Value = value,
                InternalValue = value,
                ValueAsString = value.ToString(),
                LastValueAsString = value.ToString(),
                GlobalValue = string.Empty,
                InternalGlobalValue = string.Empty,
                IdValue = -1
            };

            return param;
        }

        /// <summary>
        /// Value and InternalValue are the same number, and the global values start at 0.
        /// Requirement defaults to Number but can be overridden.
        /// </summary>
        public static ParameterData<int> CreateIntParam(int value, ValueRequirement requirement = ValueRequirement.Number)
        {
            var param = new ParameterData<int>
            {
                Requirement = requirement,
                IsGlobal = false,
                Name = null,
                UIName = null,
                Value = value,
                InternalValue = value,
                ValueAsString = value.ToString(),
                LastValueAsString = value.ToString(),
                GlobalValue = 0,
                InternalGlobalValue = 0,
                IdValue = -1
            };

            return param;
        }

        /// <summary>
        /// The caller supplies the display value, the host-unit value and the text separately.
        /// Nothing here checks that they agree.
        /// </summary>
        public static ParameterData<double> CreateDoubleParameter(double validValue, double internalValue, string valueAsString, 
            ValueRequirement requirement = ValueRequirement.Number)
        {
            var param = new ParameterData<double>
            {
                Requirement = requirement,
                IsGlobal = false,
                Name = null,
                UIName = null,
                Value = validValue,
                InternalValue = internalValue,
                ValueAsString = valueAsString,
                LastValueAsString = valueAsString,
                GlobalValue = 0.0,
                InternalGlobalValue = 0.0,
                IdValue = -1
            };

            return param;
        }

        /// <summary>
        /// Starts unlocked with no level name. LastUnlockedValue is seeded with the current value,
        /// and LastLockedValue starts at 0.0.
        /// </summary>
        public static LockToLevelParameterData<double> CreateDoubleLockToLevelParameter(double validValue, double internalValue, 
            string valueAsString, ValueRequirement requirement = ValueRequirement.Number)
        {
            var param = new LockToLevelParameterData<double>
            {
                Requirement = requirement,
                IsLockedToLevel = false,
                LevelName = null,
                IsGlobal = false,
                Name = null,
                UIName = null,
                Value = validValue,
                InternalValue = internalValue,
                ValueAsString = valueAsString,
                LastValueAsString = valueAsString,
                GlobalValue = 0.0,
                InternalGlobalValue = 0.0,
                IdValue = -1,
                LastUnlockedValue = validValue,
                LastLockedValue = 0.0
            };

            return param;
        }
        /// <summary>
        /// The text is formatted from validValue, so with a retriever it reflects project units,
        /// and without one it is the raw millimeter figure.
        /// </summary>
        public static ParameterData<double> CreateMillimeterParam(in IDataRetriever retriever, double valueInMillimeters, 
            ValueRequirement requirement = ValueRequirement.Number)
        {
            // The ?? applies only when retriever is null. In that case validValue stays in
            // millimeters.
            double validValue = retriever?.ConvertMillimeterToProjectUnits(valueInMillimeters) ?? valueInMillimeters;
            // With a retriever, the host value is converted from the project-unit value, not from
            // millimeters. Without one it is valueInMillimeters / 304.8; for example, 609.6 gives
            // 2.0.
            double internalValue = retriever?.ConvertLenghtToHostUnits(validValue) ?? valueInMillimeters / 304.8;
            string valueAsString = validValue.GetFormattedValue(4);
            return CreateDoubleParameter(validValue, internalValue, valueAsString, requirement);
        }

        /// <summary>
        /// Same derivation as CreateMillimeterParam, but the result goes to the lock-to-level
        /// builder, so LastUnlockedValue also equals the converted value.
        /// </summary>
        public static LockToLevelParameterData<double> CreateMillimeterLockToLevelParam(in IDataRetriever retriever, double valueInMillimeters,
            ValueRequirement requirement = ValueRequirement.Number)
        {
            double validValue = retriever?.ConvertMillimeterToProjectUnits(valueInMillimeters) ?? valueInMillimeters;
            double internalValue = retriever?.ConvertLenghtToHostUnits(validValue) ?? valueInMillimeters / 304.8;
            // The text is built from the converted value, so it matches Value rather than the
            // millimeter input.
            string valueAsString = validValue.GetFormattedValue(4);
            return CreateDoubleLockToLevelParameter(validValue, internalValue, valueAsString, requirement);
        }
    }
}
