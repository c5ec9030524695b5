using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Checks the concession dates on packs; WorkerKey is optional.
    /// </summary>
    public sealed class CheckPackConcessionDatesRequest : CustomRequest
    {
        /// <summary>
        /// Key for the worker
        /// </summary>
        public Guid? WorkerKey { get; set; }
    }
}
