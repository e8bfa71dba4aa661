using MelriZa.Resources.Strings;

namespace MelriZa.Enums
{
    /// <summary>
    /// Property of a list item that is shown in a column or copied.
    /// </summary>
    public enum ItemProperty
    {
        [GeneralStringsDescription("Property_Id")]
        Id,

        [GeneralStringsDescription("Property_Name")]
        Name,

        [GeneralStringsDescription("Property_FamilyName")]
        FamilyName,

        [GeneralStringsDescription("Property_ElementsCount")]
        ElementsCount,

        [GeneralStringsDescription("Property_RowContent")]
        RowContent,

        [GeneralStringsDescription("Property_RowContentCSV")]
        RowContentCSV
    }
}
