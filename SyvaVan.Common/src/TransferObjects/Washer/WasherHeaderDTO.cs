/*
 * A washer summary on top of WasherDTO. It adds status text, an optional display order, and type
 * as text and enum. It also holds the last extra process by id and description, external cycle
 * details, machine reference and system, and a loaded flag.
 */
using System;
using Newtonsoft.Json;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class WasherHeaderDTO : WasherDTO
    {
        public string StatusDescr { get; set; }
        public int? DisplayOrder { get; set; }
        public string Type { get; set; }
        public LookupNameEnum TypeEnum { get; set; }
        public Guid? LastExtraProcessId { get; set; }
        public string LastExtraProcessDescr { get; set; }

        // Used for Hygiena / SSD integration
        public CycleExternalDetailDTO CycleExternalDetail { get; set; }
        public string ExternalMachineReference { get; set; }
        public LookupNameEnum? ExternalSystem { get; set; }
        public bool IsLoaded { get; set; }
    }
}
