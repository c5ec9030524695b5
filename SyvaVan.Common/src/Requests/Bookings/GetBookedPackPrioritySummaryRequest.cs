/*
 * Request message that carries one booked pack priority filter for a summary.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class GetBookedPackPrioritySummaryRequest : CustomRequest
    {
        public BookedPackPriorityFilterDTO Filter { get; set; }
    }
}
