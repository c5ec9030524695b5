namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockManufacturerFullDTO.
    /// </summary>
    public class StockManufacturerFullDTO : StockManufacturerDTO
    {
        #region Constructors



        #endregion
    }
}
