using System;

namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Request failed load for the last remaining Washer chamber
    /// Currently used for WasherCart chamber load i.e. for the last unloaded chamber
    /// </summary>
    public sealed class GetWasherFailedLoadRequest : GetEntityRequest
    {
        /// <summary>
        /// Defaults to Guid.Empty if the client does not set it.
        /// </summary>
        public Guid WasherId { get; set; }
    }
}
