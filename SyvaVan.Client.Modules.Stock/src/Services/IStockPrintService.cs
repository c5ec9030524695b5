/*
 * Declares the single call through which the stock module has tag labels described by a
 * StockPrintLabelDTO shown or printed.
 */
namespace SyvaVan.Client.Modules.Stock.Services
{
    #region Using Directives

    using SyvaVan.Client.Modules.CrossModule;
    using SyvaVan.Common.TransferObjects.Stock;
  
    #endregion

    public interface IStockPrintService
    {
        void DisplayTagLabels(StockPrintLabelDTO stockPrintLabelDTO);
    }
}
