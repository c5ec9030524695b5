/*
 * Requests a stock addition to several packs at once. It holds the pack ids, a version change
 * record, and the stock items with their quantities.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects;

    /// <summary>
    /// DataTransferObject for StockQuickAdd.
    /// </summary>
    ///	<param name="PackIds">IN: PackIds.</param>
    ///	<param name="packVersionChange">IN: packVersionChange.</param>
    ///	<param name="StockList">IN: StockList.</param>
    public class StockQuickAddDTO: TransferObject
    {
        #region Properties
        /// <summary>
        /// A concrete List, while StockList below is an IList.
        /// </summary>
        public List<Guid> PackIds { get; set; }
        /// <summary>
        /// Named in lower camel case, unlike the other members, so callers must use this exact
        /// spelling.
        /// </summary>
        public PackVersionChangeDTO packVersionChange { get; set; }
        public IList<StockWithQuantityDTO> StockList { get; set; }
        #endregion
    }
}
