/*
 * Reports production counts for a date range, with one ProductionStatisticsPackDTO per lookup
 * giving its type, optional name, pack type, description and processed count.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class ProductionStatisticsPackDTO : TransferObject
    {
        public LookupTypeEnum LookupType { get; set; }

        public LookupNameEnum? LookupName { get; set; }

        public String LookupPackType { get; set; }

        public String LookupDescription { get; set; }

        /// <summary>
        /// Stored as a Double, not an integer.
        /// </summary>
        public Double ProcessedCount { get; set; }
    }

    public sealed class ProductionStatisticsDTO : TransferObject
    {
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public IList<ProductionStatisticsPackDTO> PackStatistics { get; set; }
    }
}
