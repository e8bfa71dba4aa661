// Stand-in for the Revit API, written for this project: unit ids, the document's units and conversions.
// Internal lengths are in feet; the document shows lengths in millimetres.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class ForgeTypeId
    {
        internal ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; }

        public override bool Equals(object obj) => obj is ForgeTypeId other && other.TypeId == TypeId;
        public override int GetHashCode() => TypeId?.GetHashCode() ?? 0;
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Length => new ForgeTypeId("spec:length");

        public static class Int
        {
            public static ForgeTypeId Integer => new ForgeTypeId("spec:int:integer");
        }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Millimeters => new ForgeTypeId("unit:millimeters");
        /// <summary>Numbers with no unit.</summary>
        internal static ForgeTypeId General => new ForgeTypeId("unit:general");
    }

    public static class UnitUtils
    {
        /// <summary>Display units per internal unit.</summary>
        private static double Factor(ForgeTypeId unit)
        {
            // Only millimetres and unitless numbers have a factor in this stub, and any other unit
            // throws, whereas Revit converts every unit it defines.
            if (unit == UnitTypeId.Millimeters) return 304.8;
            if (unit == UnitTypeId.General) return 1;
            throw new ArgumentException($"Unknown unit {unit?.TypeId}.");
        }

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => value / Factor(unitTypeId);
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) => value * Factor(unitTypeId);
        public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId) =>
            value / Factor(currentUnitTypeId) * Factor(desiredUnitTypeId);
    }

    public class Units
    {
        internal Units() { }
        /// <summary>
        /// Here lengths always come back in millimetres and every other spec as a plain number,
        /// while Revit reads these options from the document's unit settings.
        /// </summary>
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) =>
            specTypeId == SpecTypeId.Length ? new FormatOptions(UnitTypeId.Millimeters, FormatOptions.MillimeterSymbol) : new FormatOptions(UnitTypeId.General, new ForgeTypeId(""));
    }

    public class FormatOptions
    {
        internal static readonly ForgeTypeId MillimeterSymbol = new ForgeTypeId("symbol:mm");
        private readonly ForgeTypeId unit, symbol;
        internal FormatOptions(ForgeTypeId unit, ForgeTypeId symbol) { this.unit = unit; this.symbol = symbol; }

        public ForgeTypeId GetUnitTypeId() => unit;
        public ForgeTypeId GetSymbolTypeId() => symbol;
        /// <summary>No symbol, then the unit's symbol.</summary>
        public IList<ForgeTypeId> GetValidSymbols() => unit == UnitTypeId.Millimeters ? new[] { new ForgeTypeId(""), MillimeterSymbol } : new[] { new ForgeTypeId("") };
    }

    public static class LabelUtils
    {
        /// <summary>
        /// Any symbol other than millimetres gives an empty label in this stub, unlike Revit, which
        /// has a label for each symbol.
        /// </summary>
        public static string GetLabelForSymbol(ForgeTypeId symbolTypeId) => symbolTypeId == FormatOptions.MillimeterSymbol ? "mm" : "";
    }

    public static class UnitFormatUtils
    {
        /// <summary>Reads a number or a formula ("= 100 + 2 * 50") in the document's unit for the spec, giving internal units.</summary>
        public static bool TryParse(Units units, ForgeTypeId specTypeId, string stringToParse, out double value)
        {
            value = 0;
            string text = (stringToParse ?? "").Trim();
            if (text.StartsWith("=")) text = text.Substring(1);
            ForgeTypeId unit = units.GetFormatOptions(specTypeId).GetUnitTypeId();
            // Only a trailing mm is read as a unit here, so text with any other unit symbol fails
            // to parse where Revit would convert it.
            if (unit == UnitTypeId.Millimeters && text.TrimEnd().EndsWith("mm")) text = text.TrimEnd()[..^2];
            var parser = new FormulaParser(text);
            if (!parser.TryRead(out double shown)) return false;
            value = UnitUtils.ConvertToInternalUnits(shown, unit);
            return true;
        }

        private class FormulaParser
        {
            private readonly string s;
            private int i;
            internal FormulaParser(string s) { this.s = s; }

            internal bool TryRead(out double result)
            {
                try { result = Sum(); Skip(); return i == s.Length && !double.IsNaN(result) && !double.IsInfinity(result); }
                catch (FormatException) { result = 0; return false; }
            }

            private void Skip() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            private bool Take(char c) { Skip(); if (i < s.Length && s[i] == c) { i++; return true; } return false; }

            private double Sum()
            {
                double v = Product();
                while (true) { if (Take('+')) v += Product(); else if (Take('-')) v -= Product(); else return v; }
            }

            private double Product()
            {
                double v = Unary();
                while (true) { if (Take('*')) v *= Unary(); else if (Take('/')) v /= Unary(); else return v; }
            }

            private double Unary()
            {
                if (Take('-')) return -Unary();
                if (Take('+')) return Unary();
                if (Take('(')) { double v = Sum(); if (!Take(')')) throw new FormatException(); return v; }
                Skip();
                int start = i;
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == ',')) i++;
                if (start == i) throw new FormatException();
                return double.Parse(s.Substring(start, i - start).Replace(',', '.'), CultureInfo.InvariantCulture);
            }
        }
    }
}
