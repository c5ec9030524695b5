/*
 * Sealed list request that adds one site location id.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStoreLocationsByStockSiteLocationRequest : GetEntityListRequest { 
        /// <summary>
        /// A non-nullable Guid; if unset it arrives as Guid.Empty.
        /// </summary>
        public Guid SiteLocationId { get; set; }
    }
}
