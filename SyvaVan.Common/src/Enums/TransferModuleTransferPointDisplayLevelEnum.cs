namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Explicit values; keep them stable because stored or transmitted codes use the integer.
    /// </summary>
    public enum TransferModuleTransferPointDisplayLevelEnum
    {
        SSDSite = 0,
        WorkstationDisplayLevel = 1,
        Hospital = 2,

        // Members the client's screens of other versions name.
        SsdDisplayLevelDefault = 3
    }
}
