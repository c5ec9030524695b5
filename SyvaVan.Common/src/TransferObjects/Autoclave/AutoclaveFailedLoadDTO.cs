/*
 * Groups an autoclave's name and status with the packs of one load, each pack in its autoclave
 * tracking form.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveFailedLoadDTO : VersionedObject
    {
        public string Name { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public List<PackTrackingAutoclaveDTO> Packs { get; set; }
    }
}
