using System;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    ///     <para>Retrieves a list of Stock images...
    ///     ...and contains only the values that are required for client side caching and performance</para>
    /// </summary>
    public sealed class GetStockImagesThumbnailRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// The stock id
        /// </summary>
        public Guid StockId { get; set; }

        #endregion
    }
}
