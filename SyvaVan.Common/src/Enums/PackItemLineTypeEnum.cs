namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The kind of row on a pack item list. Only Item rows stand for instruments, while Header and
    /// Blank rows shape the layout.
    /// </summary>
    public enum PackItemLineTypeEnum
    {
        Header,
        Blank,
        Item,

        // Members the client's screens of other versions name.
        Detail,
        ECO,
        ExistingStockItem,
        GIAI,
        Heading,
        Instrument,
        NORMAL,
        Space,
        Stock,
        StockItem,
        TITLE,
        Value
    }
}
