/*
 * Holds search criteria for a paged list of pack bookings. It has the same fields as
 * BookingFilterDTO, without the two pack codes, procedure extra statuses and site location ids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class PackBookingFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Always reports that paging is required.
        /// </summary>
        public override Boolean IsPagingRequired { get { return true; } }

        public String QuickFind { get; set; }

        public String AppointmentRef { get; set; }

        public DateTime? CreatedDateFrom { get; set; }

        public DateTime? CreatedDateTo { get; set; }

        /// <summary>
        /// Start and end each have their own From and To bound, all nullable, so any subset can be
        /// set.
        /// </summary>
        public DateTimeOffset? AppointmentDateStartFrom { get; set; }

        public DateTimeOffset? AppointmentDateStartTo { get; set; }

        public DateTimeOffset? AppointmentDateEndFrom { get; set; }

        public DateTimeOffset? AppointmentDateEndTo { get; set; }

        /// <summary>
        /// The id and status lists are not initialised, so each is null unless assigned.
        /// </summary>
        public List<Guid> ProcedureIds { get; set; }

        public List<BookingAvailabilityStatusEnum> AvailabilityStatuses { get; set; }

        public List<BookingStatusEnum> BookingStatuses { get; set; }

        public List<Guid> ConsultantIds { get; set; }

        public List<Guid> HospitalIds { get; set; }

        public DisplayOrderEnum GridDisplaySortOrder { get; set; }
    }
}
