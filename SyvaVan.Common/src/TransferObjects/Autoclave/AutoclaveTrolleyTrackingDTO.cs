using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveTrolleyTrackingDTO : VersionedObject
    {
        public string Name { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        /// <summary>
        /// Null until the trolley is loaded.
        /// </summary>
        public DateTime? DateTimeLoaded { get; set; }
    }
}
