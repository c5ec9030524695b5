namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Text = 0, so an unset field type reads as Text.
    /// </summary>
    public enum InputFieldDataTypeEnum
    {
        Text = 0,
        Checkbox = 1,
        Date = 2,
        Number = 3,

        // Members the client's screens of other versions name.
        Check = 4,
        Int = 5
    }
}
