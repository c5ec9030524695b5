namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects;

    /// <summary>
    /// DataTransferObject for a stock item with its quantity.
    /// </summary>
    ///	<param name="Id">IN: Id.</param>
    ///	<param name="Quantity">IN: Quantity.</param>
    public sealed class StockWithQuantityDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Number of this stock item; the item itself is named by the Id inherited from
        /// TransferObject.
        /// </summary>
        public int Quantity { get; set; } 
        #endregion
    }
}
