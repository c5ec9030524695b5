using System;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries triggered event details.
    /// This DTO encapsulates triggered event information.
    /// </summary>
    public abstract class TriggeredEventDTO : VersionedObject {
        /// <summary>
        /// Contact notified when the event fires.
        /// </summary>
        public Guid ContactId { get; set; }
    }
}
