namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The set of CSSD application modules.
    /// </summary>
    public enum ModuleEnum
    {
        /// <summary>
        /// Members have no explicit values, so each takes its position from zero. Adding or
        /// reordering members changes the numbers of all the later ones, so new modules belong at
        /// the end.
        /// </summary>
        Administration,
        WashRoom,
        StorageCabinet,
        Packroom,
        Autoclave,
        Despatch,
        Theatre,
        Reporting,
        IAP,
        Transfer,
        Compliance,
        Stock,
        Transport,
        Booking,
        LoanKit
    }
}
