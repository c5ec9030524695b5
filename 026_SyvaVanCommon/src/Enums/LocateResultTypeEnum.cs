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
        Item = 1
    }
}
