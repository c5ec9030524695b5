/*
 * Pairs pack ids with a version change and a list of stock items with their quantities.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockQuickRemoveDTO : TransferObject
    {
        public List<Guid> PackIds { get; set; }

        public PackVersionChangeDTO packVersionChange { get; set; }

        public IList<StockWithQuantityDTO> StockList { get; set; }
    }
}
