/*
 * Helpers for ParameterData that read the value in force according to the global flag, map
 * validation requirements to messages, build a lock-to-level copy and set the string value.
 */
using MelriZa.Model.Dtos.Storage;
using Res = MelriZa.Resources.Strings.MessageStrings;

namespace MelriZa.Extensions
{
    public static class ParameterDataExtensions
    {
        /// <summary>
        /// A null parameter gives 0; otherwise IsGlobal selects InternalGlobalValue over
        /// InternalValue, so doubles read the internal values while the int overload below reads
        /// Value and GlobalValue.
        /// </summary>
        public static double GetProperValue(this ParameterData<double> parameter) =>
            parameter != null ? !parameter.IsGlobal ? parameter.InternalValue : parameter.InternalGlobalValue : 0;

        public static int GetProperValue(this ParameterData<int> parameter) =>
            parameter != null ? !parameter.IsGlobal ? parameter.Value : parameter.GlobalValue : 0;

        public static string GetMessage(this Enums.ValueRequirement requirement)
        {
            switch (requirement)
            {
                case Enums.ValueRequirement.ZeroPositive:
                    return Res.ValidZeroOrPositiveNumericValue;
                case Enums.ValueRequirement.Positive:
                    return Res.ValidPositiveNumericValue;
                case Enums.ValueRequirement.GreaterThan1:
                    return Res.ValidGreaterThan1NumericValue;
                case Enums.ValueRequirement.Number:
                    return Res.ValidFormulaNumericValue;
                // Any other requirement yields null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The result always starts with IsLockedToLevel false, and every other listed property
        /// takes the source's value. A null parameter throws when its members are read.
        /// </summary>
        public static LockToLevelParameterData<T> GetLockToLevelVersion<T>(this ParameterData<T> parameter) =>
            new LockToLevelParameterData<T>
            {
                Requirement = parameter.Requirement,
                IsLockedToLevel = false,
                IsGlobal = parameter.IsGlobal,
                Name = parameter.Name,
                UIName = parameter.UIName,
                Value = parameter.Value,
                InternalValue = parameter.InternalValue,
                ValueAsString = parameter.ValueAsString,
                LastValueAsString = parameter.LastValueAsString,
                GlobalValue = parameter.GlobalValue,
                InternalGlobalValue = parameter.InternalGlobalValue,
                IdValue = parameter.IdValue
            };

        /// <summary>
        /// Setting both leaves LastValueAsString equal to the new text.
        /// </summary>
        public static void SetValueAsString<T>(this ParameterData<T> parameter, string value)
        {
            parameter.ValueAsString = value;
            parameter.LastValueAsString = value;
        }
    }
}
