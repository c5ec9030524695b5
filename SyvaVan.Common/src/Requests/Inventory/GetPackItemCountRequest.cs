using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get the number of packs that hold this stockId
    /// </summary>
    public sealed class GetPackItemCountRequest : CustomRequest
    {
        /// <summary>
        /// Stock item whose packs are counted.
        /// </summary>
        public Guid StockId{ get; set;}
    }
}
