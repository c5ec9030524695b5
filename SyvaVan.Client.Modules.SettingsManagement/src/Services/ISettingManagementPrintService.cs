using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.SettingsManagement.Services
{
    /// <summary>
    /// Barcode printing for settings screens. One call prints every item in the sequence given.
    /// </summary>
    public interface ISettingManagementPrintService
    {
        /// <summary>
        /// Prints barcode
        /// </summary>
        /// <param name="barcodeList">The barcode to print.</param>
        void PrintBarcode(IEnumerable<PrintBarcodeDTO> barcodeList);
    }
}
