/*
 * Washer load that failed, keeping the name, status and the packs that were in it.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;
    using TransferObjects.Inventory;

    public sealed class WasherFailedLoadDTO : VersionedObject
    {
        public string Name { get; set; }

        public TrackedEntityStatusEnum Status { get; set; }

        public List<PackTrackingWasherDTO> Packs { get; set; }
    }
}
