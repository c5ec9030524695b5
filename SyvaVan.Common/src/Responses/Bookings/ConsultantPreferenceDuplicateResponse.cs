/*
 * EntityResponse over ConsultantPreferenceDuplicateDTO that also carries
 * NewConsultantPreferenceId, Guid.Empty until assigned.
 */
using System;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ConsultantPreferenceDuplicateResponse : EntityResponse<ConsultantPreferenceDuplicateDTO>
    {
        public Guid NewConsultantPreferenceId { get; set; }
    }
}
