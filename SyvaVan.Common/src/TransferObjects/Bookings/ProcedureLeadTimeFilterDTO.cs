/*
 * Restricts a lead time search to one site location.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ProcedureLeadTimeFilterDTO : FilterTransferObject
    {
        public Guid SiteLocationId { get; set; }
    }
}
