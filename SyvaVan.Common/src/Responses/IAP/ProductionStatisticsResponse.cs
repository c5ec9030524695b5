/*
 * Adds one ProductionStatisticsDTO property to CustomResponse, null until assigned.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class ProductionStatisticsResponse : CustomResponse
    {
        public ProductionStatisticsDTO ProductionStatistics { get; set; }
    }
}
