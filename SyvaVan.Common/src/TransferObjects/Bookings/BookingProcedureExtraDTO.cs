/*
 * Represents a procedure extra on a booking calendar item, nesting child extras of the same type
 * to form a tree.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class BookingProcedureExtraDTO : TransferObject
    {
        /// <summary>
        /// A public field, not a property, so any mapping that reads only properties will not see
        /// it.
        /// </summary>
        public Guid BookingCalendarItemId;

        public bool IsSelected { get; set; }

        public ProcedureExtraFullDTO ProcedureExtra { get; set; }

        public List<BookingProcedureExtraDTO> ChildrenProcedureExtras { get; set; }

        public Guid CorrelationId { get; set; }

        public Guid? OriginalId { get; set; }
    }
}
