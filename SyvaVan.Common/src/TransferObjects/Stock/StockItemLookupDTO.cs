namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockItemLookupDTO.
    /// Includes only the stock item and identifier. It CANNOT be used for updates inside of the application
    /// </summary>
    public class StockItemLookupDTO
    {

           

        /// <summary>unique code</summary>
        public string UniqueCode { get; set; }


    }
}
