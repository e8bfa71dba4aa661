using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MelriZa.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Items that are not a T are dropped without error, and with excludeEmptyStrings only ""
        /// is skipped, while whitespace strings are still added.
        /// </summary>
        public static void AddValid<T>(this ICollection<T> destination, object item, bool excludeEmptyStrings = false) where T : class
        {
            if (item is T validItem)
            {
                if (excludeEmptyStrings)
                {
                    if (validItem is string str && str == string.Empty)
                        return;
                }

                destination.Add(validItem);
            }
        }

        /// <summary>
        /// Adds the elements of a source collection to a collection, when the source is not null.
        /// </summary>
        /// <typeparam name="T">Type of the elements in collection.</typeparam>
        /// <param name="destination">The Collection that will get the elements.</param>
        /// <param name="source">The Collection that contains the elements to be added.</param>
        public static void AddValidRange<T>(this ICollection<T> destination, IEnumerable<T> source) where T : class
        {
            if (source != null)
            {
                destination.AddRange(source);
            }
        }

        /// <summary>
        /// A null source adds nothing, but a null destination throws when the first item is added.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> destination, IEnumerable<T> source)
        {
            if (source is null)
            {
                return;
            }
            foreach (T item in source)
            {
                destination.Add(item);
            }
        }

        /// <summary>
        /// Removes only one match for each source item, so duplicates in destination stay unless
        /// source lists them as often.
        /// </summary>
        public static void RemoveRange<T>(this ICollection<T> destination, IEnumerable<T> source)
        {
            if (source is null)
            {
                return;
            }
            foreach (T item in source)
            {
                destination.Remove(item);
            }
        }

        /// <summary>
        /// Splits a collection into lists of the defined length.
        /// </summary>
        /// <typeparam name="T">Type of the source collection</typeparam>
        /// <param name="source">Source collection to be splitted</param>
        /// <param name="length">Length of each new created list</param>
        /// <returns>A list of lists maximum of the defined length.</returns>
        public static List<List<T>> Split<T>(this ICollection<T> source, int length)
        {
            // Rounds the count up so the last chunk holds the rest, so 10 items split by 3 give
            // chunks of 3, 3, 3 and 1. A length of zero divides by zero and a negative length
            // gives wrong counts.
            return Enumerable.Range(0, (source.Count + length - 1) / length)
                .Select(n => source.Skip(n * length).Take(length).ToList())
                .ToList();
        }

        public static Dictionary<T, T1> SortByValue<T, T1>(this Dictionary<T, T1> dictionary) where T1 : IComparable
        {
            var result = dictionary.ToList();
            // A null value throws when CompareTo is called on it, so values must not be null.
            result.Sort((pair1, pair2) => pair1.Value.CompareTo(pair2.Value));
            // The result keeps the sorted order only because a new Dictionary enumerates in
            // insertion order when nothing is removed, which the type does not guarantee.
            return result.ToDictionary(l => l.Key, l => l.Value);
        }
    }
}
