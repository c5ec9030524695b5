/*
 * Returns three separate ProductionSummaryDTO lists, for all counts, priority counts and
 * non-priority counts, each of which stays null until assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class ProductionSummaryResponse : CustomResponse
    {
        public IList<ProductionSummaryDTO> AllCounts { get; set; }

        public IList<ProductionSummaryDTO> PriorityCounts { get; set; }

        public IList<ProductionSummaryDTO> NonPriorityCounts { get; set; }
    }
}
