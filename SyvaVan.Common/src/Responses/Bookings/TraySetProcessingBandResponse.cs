/*
 * Single-entity response typed to TraySetProcessingBandFullDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class TraySetProcessingBandResponse : EntityResponse<TraySetProcessingBandFullDTO>
    {
    }
}
