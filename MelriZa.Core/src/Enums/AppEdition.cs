using MelriZa.Resources.Strings;

using System.ComponentModel;

namespace MelriZa.Enums
{
    /// <summary>
    /// Display text comes from the description attributes through the type converter. Members take
    /// values in declaration order from None = 0, so inserting or reordering members shifts the
    /// numbers of every member after it.
    /// </summary>
    [TypeConverter(typeof(Utils.EnumDescriptionTypeConverter))]
    public enum AppEdition
    {
        /// <summary>
        /// No license.
        /// </summary>
        [Description("--")]
        None,

        /// <summary>
        /// Annual or Monthly License.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Subscription")]
        Subscription,

        /// <summary>
        /// Time limited license.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Trial")]
        Trial,

        /// <summary>
        /// License with limitation.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Free")]
        Free,

        /// <summary>
        /// Main Library Plugin license.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Entitled")]
        Entitled,

        /// <summary>
        /// Hardware locked license.
        /// </summary>
        [GeneralStringsDescription("AppEdition_HardwareLocked")]
        HardwareLocked,

        /// <summary>
        /// Indication, Training or Internationalization Partnership license.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Partnership")]
        Partnership,

        /// <summary>
        /// Monthly License.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Enterprise")]
        Enterprise,

        /// <summary>
        /// Not yet released for public install.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Debug")]
        Debug,

        /// <summary>
        /// Working without a connection.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Offline")]
        Offline,

        /// <summary>
        /// Working with a connection.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Online")]
        Online,

        /// <summary>
        /// Build in development.
        /// </summary>
        [GeneralStringsDescription("AppEdition_Development")]
        Development
    }
}
