/*
 * Transfer object for editing several procedure extras at once: the ids to change, pack edits to
 * apply, and a booking supplier setting.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ProcedureExtraMultiEditDTO : TransferObject
    {
        public IList<Guid> ProcedureExtraIds { get; set; }
        public IList<ProcedureExtraPackEditDTO> Packs { get; set; }
        public Guid? BookingSupplierId { get; set; }
        public bool IsRemoveBookingSupplier { get; set; }
    }
}
