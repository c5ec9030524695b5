/*
 * Custom request pairing a scanned code with an optional area id and a status list.
 */
using Agatha.Common;
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetScannedPickListRequest : CustomRequest
    {
        /// <summary>
        /// Scanned text, forwarded as given.
        /// </summary>
        public string UniqueCode { get; set; }
        /// <summary>
        /// Nullable, so a sender can leave the area unspecified, unlike the non-nullable id in
        /// SearchStockForIssueRequest.
        /// </summary>
        public Guid? AreaLocationId { get; set; }
        /// <summary>
        /// A list of StockIssueStatusEnum values; nothing here stops it from being null or empty.
        /// </summary>
        public List<StockIssueStatusEnum> StatusList { get; set; }
    }
}
