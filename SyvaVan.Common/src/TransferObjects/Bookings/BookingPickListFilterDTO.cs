/*
 * Holds pick-list search criteria: an appointment date range, hospital ids, booking and pack
 * availability statuses, and pack parent types to leave out.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class BookingPickListFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Both bounds are non-nullable, so every request carries a full range.
        /// </summary>
        public DateTimeOffset AppointmentDateFrom { get; set; }

        public DateTimeOffset AppointmentDateTo { get; set; }

        public List<Guid> HospitalIds { get; set; }

        public List<BookingStatusEnum> BookingStatus { get; set; }

        public List<PackAvailabilityStatusEnum> PackAvailabilityStatus { get; set; }

        public List<TrackedEntityTypeEnum> ExcludePackParentTypes { get; set; }
    }
}
