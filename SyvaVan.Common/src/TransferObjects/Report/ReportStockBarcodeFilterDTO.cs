/*
 * Wraps a stock filter from the inventory transfer objects as the criteria for the stock barcodes
 * report, with no fields of its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportStockBarcodeFilterDTO
    //  Desc: 	Report filter criteria for the Stock barcodes report
    // ##############################################################
    public sealed class ReportStockBarcodeFilterDTO : ReportFilterTransferObject
    {
         // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public StockFilterDTO StockFilter
        {
            // Null until assigned, since the class has no constructor.
            get;
            set;
        }

        #endregion "Properties"
    }
}
