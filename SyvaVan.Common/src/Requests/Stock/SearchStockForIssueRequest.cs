/*
 * Custom request pairing a scanned code with a required area location id.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchStockForIssueRequest : CustomRequest { 
        /// <summary>
        /// Raw scanned text, forwarded without validation.
        /// </summary>
        public string ScannedCode { get; set; }
        /// <summary>
        /// Non-nullable here, so an omitted area arrives as Guid.Empty.
        /// </summary>
        public Guid AreaLocationId { get; set; }
    }
}
