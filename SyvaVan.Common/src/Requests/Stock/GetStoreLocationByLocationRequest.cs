using System;

namespace SyvaVan.Common.Requests.Stock
{
    /// <summary>
    /// Finds the store location of a stock area that has the given three levels; used to keep
    /// locations unique.
    /// </summary>
    public sealed class GetStoreLocationByLocationRequest : CustomRequest
    {
        /// <summary>
        /// The stock area location the levels belong to.
        /// </summary>
        public Guid SiteLocationId { get; set; }

        public string level1 { get; set; }

        public string level2 { get; set; }

        public string level3 { get; set; }
    }
}
