using System;
using System.ComponentModel;

namespace MelriZa.Resources.Strings
{
    /// <summary>
    /// Description read from GeneralStrings by key, so an enum member's label follows the current
    /// culture.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class GeneralStringsDescriptionAttribute : DescriptionAttribute
    {
        private readonly string resourceKey;

        public GeneralStringsDescriptionAttribute(string resourceKey)
        {
            this.resourceKey = resourceKey;
        }

        public override string Description => GeneralStrings.ResourceManager.GetString(resourceKey, GeneralStrings.Culture);
    }
}
