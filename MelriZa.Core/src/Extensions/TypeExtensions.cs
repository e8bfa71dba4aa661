using System;

namespace MelriZa.Extensions
{
    /// <summary>
    /// Helpers that reflect over runtime types.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Determine if this type is the same or a subclass of the specified type.
        /// </summary>
        /// <param name="potentialSubclass">The potential sublcass.</param>
        /// <param name="potentialBaseClass">The potential base class.</param>
        /// <returns>If this type is the same or a subclass</returns>
        public static bool IsSameOrSubclass(this Type potentialSubclass, Type potentialBaseClass) =>
            potentialSubclass.IsSubclassOf(potentialBaseClass) || potentialSubclass == potentialBaseClass;
        
        /// <summary>
        /// A shallow copy made through the protected MemberwiseClone, so reference fields are
        /// shared with the original; a null obj throws.
        /// </summary>
        public static T GenericClone<T>(this T obj) =>
            (T) obj
                .GetType()?
                .GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance |      System.Reflection.BindingFlags.NonPublic)?
                .Invoke(obj, null);
    }
}
