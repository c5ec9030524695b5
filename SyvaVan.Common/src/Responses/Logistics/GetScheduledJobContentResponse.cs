using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Unpaged list of the trolleys already on a scheduled route.
    /// </summary>
    public sealed class GetScheduledJobContentResponse : EntityListResponse<DespatchTransportTrolleyDTO>
    {
    }
}
