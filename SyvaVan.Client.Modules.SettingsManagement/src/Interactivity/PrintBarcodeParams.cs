/*
 * Holds the printer names offered for barcode printing and the one the user selects.
 */
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{
    public class PrintBarcodeParams
    {
        public IEnumerable<string> Printers { get; set; }
        public string SelectedPrinter { get; set; }
    }
}
