/*
 * Splits a "Family / Type" name at its first slash and drops the one character next to it. "Basic
 * Wall / Generic" gives "Basic Wall" and "Generic".
 */
using System.Linq;


namespace MelriZa.Extensions;

internal static class RevitObjectsNameExtensions
{
    internal static string GetFamilyNameMinusTypeName(this string familyAndTypeName)
    {
        var familyName = familyAndTypeName.Split(new[] { '/' }, 2).FirstOrDefault();
        return familyName?.Remove(familyName.Length - 1, 1);
    }

    internal static string GetTypeNameMinusFamilyName(this string familyAndTypeName)
    {
        return familyAndTypeName?.Split(new[] { '/' }, 2)?.LastOrDefault()?.Substring(1);
    }
}
