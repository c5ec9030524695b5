namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// InstrumentType = 0 is what an unset import type holds.
    /// </summary>
    public enum ImportTypeEnum
    {
        InstrumentType = 0,
        Comment = 1,
        Item = 2,
        Header = 3,
        Blank = 4
    }
}
