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
        Blank = 4,

        // Members the client's screens of other versions name.
        Consumable = 5,
        Gauze = 6,
        Information = 7,
        Instrument = 8
    }
}
