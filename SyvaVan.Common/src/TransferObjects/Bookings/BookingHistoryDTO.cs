/*
 * Pairs a paged filter that picks one booking by id with the history row it returns: when, by
 * which operator, which event, and any extra text.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class BookingHistoryFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// History requests always report that paging is required.
        /// </summary>
        public override Boolean IsPagingRequired { get { return true; } }

        public Guid BookingId { get; set; }
    }

    public sealed class BookingHistoryDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }

        public String OperatorName { get; set; }

        public String EventName { get; set; }

        public String AdditionalInformation { get; set; }
    }
}
