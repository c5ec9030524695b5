/*
 * List response typed to TrackingStatusAreaDTO, adding nothing beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TrackingStatusAreaListResponse : EntityListResponse<TrackingStatusAreaDTO>   
    {
    }
}
