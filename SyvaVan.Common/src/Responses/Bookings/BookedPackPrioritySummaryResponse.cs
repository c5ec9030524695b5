/*
 * Adds one BookedPackPrioritySummaryDTO property to CustomResponse; it stays null until a caller
 * assigns it.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class BookedPackPrioritySummaryResponse : CustomResponse
    {
        public BookedPackPrioritySummaryDTO BookedPackPrioritySummary { get; set; }
    }
}
