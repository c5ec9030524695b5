namespace SyvaVan.Common.Responses.Inventory
{
    using System;
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// Reply listing the active non-conformance statuses.
    /// </summary>
    public sealed class ActiveNonConformanceResponse : CustomResponse
    {
        /// <summary>
        /// Null when never set. An empty list means no statuses apply.
        /// </summary>
        public IList<NonConformanceStatusDTO> NonConformanceStatuses { get; set; }

        // Members the archive path of the inventory screen reads.

        /// <summary>
        /// A summary of the active non-conformances, shown to the user before archiving.
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// True when the items may go on to the inspection route rather than being rejected.
        /// </summary>
        public bool? InspectionRouteAllowed { get; set; }

        /// <summary>
        /// The active non-conformance to open.
        /// </summary>
        public Guid NonConformanceId { get; set; }
    }
}
