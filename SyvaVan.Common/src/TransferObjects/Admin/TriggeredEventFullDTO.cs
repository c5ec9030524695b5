using System;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries a triggered event details.
    /// This DTO encapsulates triggered event information.
    /// </summary>
    public class TriggeredEventFullDTO : TriggeredEventDTO {
        /// <summary>
        /// This is the triggered event type.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid EventTypeId { get; set; }
        /// <summary>
        /// This is the site location.
        /// </summary>
        /// <seealso cref="Guid?"/>
        public Guid? SiteLocationId { get; set; }
        /// <summary>
        /// This is the transfer point.
        /// </summary>
        /// <seealso cref="Guid?"/>
        public Guid? TransferPointId { get; set; }
    }
}
