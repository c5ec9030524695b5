namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockManufacturerHeaderDTO.
    /// </summary>
    public sealed class StockManufacturerHeaderDTO : StockManufacturerDTO
    {
        #region Constructors



        #endregion
    }
}
