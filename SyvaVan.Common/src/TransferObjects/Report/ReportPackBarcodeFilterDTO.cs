/*
 * Wraps a pack filter from the inventory transfer objects as the criteria for the pack barcodes
 * report, adding no fields of its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportPackBarcodeFilterDTO
    //  Desc: 	Report filter criteria for the Pack barcodes report
    // ##############################################################
    public sealed class ReportPackBarcodeFilterDTO : ReportFilterTransferObject
    {
         // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public PackFilterDTO PackFilter
        {
            // Null until assigned, as the class has no constructor.
            get;
            set;
        }

        #endregion "Properties"
    }
}
