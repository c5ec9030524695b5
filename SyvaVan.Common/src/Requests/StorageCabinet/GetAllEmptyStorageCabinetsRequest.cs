namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Gets the empty storage cabinets; locked ones are included only when IncludeLocked is set.
    /// </summary>
    public sealed class GetAllEmptyStorageCabinetsRequest : CustomRequest
    {

        /// <summary>
        /// Is to to include locked storage cabinets
        /// </summary>
        public bool IncludeLocked { get; set; }

        /// <summary>
        /// Name of the process asking for the cabinets, sent as a plain string.
        /// </summary>
        public string RequestProcess { get; set; }
    }
}
