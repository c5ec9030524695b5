/*
 * Print-option values: the printer names on offer, the selected printer, a nullable copy count,
 * and a flag that controls whether copies are displayed.
 */
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public class SelectPrintOptionParams
    {
        public IEnumerable<string> Printers { get; set; }

        public string SelectedPrinter { get; set; }

        public int? Copies { get; set; }

        public bool IsDisplayCopies { get; set; }
    }
}
