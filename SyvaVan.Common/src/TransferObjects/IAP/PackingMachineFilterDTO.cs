/*
 * Sealed filter for packing machine queries, holding whether inactive rows are wanted, an optional
 * site location and a required machine type.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.IAP
{
    [Serializable]
    public sealed class PackingMachineFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }
        public Guid? SiteLocationId { get; set; }

        public PackingMachineTypeEnum PackingMachineType { get; set; }
    }
}
