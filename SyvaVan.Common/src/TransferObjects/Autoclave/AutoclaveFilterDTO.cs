/*
 * Query criteria for autoclave lists: site, name, whether inactive ones are included, and the
 * out-of-service and cycle-reset flags.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }
        public Guid? SiteLocationId { get; set; }
        public string Name { get; set; }
        public bool OutOfService { get; set; }
        public bool AllowCycleReset { get; set; }
    }
}
