namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Used to identify different object types when Locating packs.
    /// </summary>
    public enum LocateResultTypeEnum
    {
        /// <summary>
        /// Packs.
        /// </summary>
        Pack = 0,

        /// <summary>
        /// Items.
        /// </summary>
        Item = 1,

        // Members the client's screens of other versions name.
        Content = 2,
        ItemResult = 3,
        PackRequisition = 4
    }
}
