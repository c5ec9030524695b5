/*
 * Filter for washers by name, site, tunnel kind, out-of-service state and cycle-reset permission,
 * optionally including inactive ones.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;

    public sealed class WasherFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }
        public string Name { get; set; }
        public bool OutOfService { get; set; }
        public bool IsTunnel { get; set; }
        public Guid? SiteLocationId { get; set; }
        public bool AllowCycleReset { get; set; }
    }
}
