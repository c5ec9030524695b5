/*
 * Carries print choices as a plain data object: a sequence of printer names, the selected name,
 * and one boolean flag per kind of output. All members are auto-properties with no logic, so
 * nothing here checks that SelectedPrinter is one of Printers or ties AllLabels to the individual
 * label flags.
 */
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.InventoryManagement.Interactivity
{
    public sealed class PrintSelectOptions
    {
        public IEnumerable<string> Printers { get; set; }
        public string SelectedPrinter { get; set; }
        public bool AppendLabelName { get; set; }
        public bool Checklist { get; set; }
        public bool TrayFlyer { get; set; }
        public bool MainLabel { get; set; }
        public bool SecondaryLabel { get; set; }
        public bool OtherLabel { get; set; }
        public bool TrayTag { get; set; }
        public bool Label378 { get; set; }
        public bool Label379 { get; set; }
        public bool Label085 { get; set; }
        public bool Label266 { get; set; }
        public bool Label268 { get; set; }
        public bool Label993 { get; set; }
        public bool AllLabels { get; set; }
        public bool HeavyLabel { get; set; }
        public bool PriorityLabel { get; set; }
        public bool FreeFormatLabel { get; set; }
        public bool MissingLabel { get; set; }
        public bool ItemActionLabels { get; set; }
    }
}
