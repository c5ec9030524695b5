/*
 * Custom request naming one trolley and one pack, plus a loading-state flag.
 */
using System;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class RemoveTrolleyPackRequest: CustomRequest
    {
        public bool IsTrolleyBeingLoaded { get; set; }

        public Guid TrolleyId { get; set; }
        public Guid PackId { get; set; }
    }
}
