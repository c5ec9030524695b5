/*
 * Search response that returns TraySetProcessingBandHeaderDTO rows, adding nothing beyond the
 * base.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class TraySetProcessingBandSearchResponse : SearchEntityResponse<TraySetProcessingBandHeaderDTO>
    {
    }
}
