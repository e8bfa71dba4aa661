/*
 * Turns typed text into a nullable double by running it through NumbersConverter's formula parser
 * and keeping the result only when the fail flag stays false. Each As...NumericValue method then
 * checks one bound with a comparison helper and returns null when the check fails.
 * CheckRequirement reuses those same helpers, mapping each ValueRequirement case to one comparison
 * against 0 or 1. GetFormattedValue formats a double for display, capping its decimal places.
 */
using System;
using System.Globalization;
using System.Linq;
using MelriZa.Enums;
using MelriZa.Utils;

namespace MelriZa.Extensions
{
    /// <summary>
    /// Parses typed formulas and checks numbers against simple rules for user input.
    /// </summary>
    public static class NumbersExtensions
    {
        /// <summary>
        /// Only rounds when the invariant form has more than decimalPlaces digits after the point,
        /// e.g. 1.23456 with 4 gives "1.2346" while 1.5 stays "1.5"; output uses the current
        /// culture.
        /// </summary>
        public static string GetFormattedValue(this double value, int decimalPlaces = 4)
        {
            var valueString = value.ToString(CultureInfo.InvariantCulture);

            // Digits are counted on the invariant string, but the plain value.ToString() branch
            // uses the current culture, so a comma culture turns 1.5 into "1,5".
            valueString = valueString.Split('.').LastOrDefault()?.Length > decimalPlaces
                ? value.ToString("F" + decimalPlaces)
                : value.ToString();

            return valueString;
        }

        public static double? AsNumericValue(this string value, bool returnInteger = false)
        {
            var result = NumbersConverter.FormulaResultFromString(value, out var fail);

            // returnInteger truncates toward zero, e.g. 2.9 gives 2 and -2.9 gives -2; a failed
            // parse yields null rather than 0.
            return !fail ? returnInteger ? (int)result : result : null;
        }

        public static double? AsPositiveNumericValue(this string value, bool returnInteger = false)
        {
            // The bound is checked before truncation, so with returnInteger the string "0.5"
            // passes as positive and still returns 0.
            var result = NumbersConverter.FormulaResultFromString(value, out var fail);

            return !fail && result.IsPositiveNumericValue() ? returnInteger ? (int)result : result : null;
        }

        public static double? AsGreaterThanNumericValue(this string value, double referenceNumber,
            bool returnInteger = false)
        {
            // The comparison is strict: with referenceNumber 5, "5" gives null while "5.1" gives
            // 5.1, or 5 with returnInteger.
            var result = NumbersConverter.FormulaResultFromString(value, out var fail);

            return !fail && result.IsGreaterThan(referenceNumber) ? returnInteger ? (int)result : result : null;
        }

        public static double? AsEqualOrGreaterThanNumericValue(this string value, double referenceNumber,
            bool returnInteger = false)
        {
            // Inclusive counterpart of the method above, so with referenceNumber 5 the string "5"
            // is returned as 5.
            var result = NumbersConverter.FormulaResultFromString(value, out var fail);

            return !fail && result.IsEqualOrGreaterThan(referenceNumber) ? returnInteger ? (int)result : result : null;
        }

        public static double? AsLessThanNumericValue(this string value, double referenceNumber,
            bool returnInteger = false)
        {
            // Strict upper bound: with referenceNumber 10, "10" gives null and "9.99" gives 9.99.
            var result = NumbersConverter.FormulaResultFromString(value, out var fail);

            return !fail && result.IsLessThan(referenceNumber) ? returnInteger ? (int)result : result : null;
        }

        public static double? AsEqualOrLessThanNumericValue(this string value, double referenceNumber,
            bool returnInteger = false)
        {
            // With referenceNumber 10, "10" is returned because equality passes here.
            var result = NumbersConverter.FormulaResultFromString(value, out var fail);

            return !fail && result.IsEqualOrLessThan(referenceNumber) ? returnInteger ? (int)result : result : null;
        }

        /// <summary>
        /// Zero is not positive here, and NaN fails this and every other comparison below, so NaN
        /// never satisfies a bound.
        /// </summary>
        public static bool IsPositiveNumericValue(this double value) => value > 0;

        public static bool IsGreaterThan(this double value, double referenceValue) => value > referenceValue;

        public static bool IsEqualOrGreaterThan(this double value, double referenceValue) => value >= referenceValue;

        public static bool IsLessThan(this double value, double referenceValue) => value < referenceValue;

        public static bool IsEqualOrLessThan(this double value, double referenceValue) => value <= referenceValue;

        /// <summary>
        /// Requirements without a case here, such as Number, accept any value.
        /// </summary>
        public static bool CheckRequirement(this double value, ValueRequirement requirement)
        {
            // Both ZeroNegative and ZeroPositive accept 0, Negative and Positive reject it, and
            // GreaterThan1 rejects 1 itself but accepts 1.0001.
            switch (requirement)
            {
                case ValueRequirement.Negative:
                    return value.IsLessThan(0);
                case ValueRequirement.ZeroNegative:
                    return value.IsEqualOrLessThan(0);
                case ValueRequirement.ZeroPositive:
                    return value.IsEqualOrGreaterThan(0);
                case ValueRequirement.Positive:
                    return value.IsGreaterThan(0);
                case ValueRequirement.GreaterThan1:
                    return value.IsGreaterThan(1);
                default:
                    return true;
            }
        }
    }
}
