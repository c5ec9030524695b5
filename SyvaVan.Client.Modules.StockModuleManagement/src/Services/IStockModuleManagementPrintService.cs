/*
 * Contract for printing stock tag labels from a StockPrintLabelDTO.
 */
using System.ComponentModel.Composition;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.Services
{
    public interface IStockModuleManagementPrintService
    {
        void PrintTagLabels(StockPrintLabelDTO stockPrintLabelDTO);
    }

}
