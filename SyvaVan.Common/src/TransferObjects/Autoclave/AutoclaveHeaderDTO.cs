/*
 * Adds list and scan display data to the base autoclave: a status description, display order, the
 * last extra process, external cycle details and system, and whether it is loaded.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveHeaderDTO : AutoclaveDTO
    {
        public string StatusDescr { get; set; }

        /// <summary>
        /// Nullable, so an autoclave can have no set position in the display order.
        /// </summary>
        public int? DisplayOrder { get; set; }

        public Guid? LastExtraProcessId { get; set; }
        public string LastExtraProcessDescr { get; set; }
        public CycleExternalDetailDTO CycleExternalDetail { get; set; }
        public string ExternalMachineReference { get; set; }
        public LookupNameEnum? ExternalSystem { get; set; }
        public bool IsLoaded { get; set; }
    }
}
