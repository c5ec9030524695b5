/*
 * Carries one despatch print's settings: printer choice, per-document copy counts, and reference
 * and page grouping flags, plus flags that feed DisplayPrintReferenceOptions.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.Despatch.Models
{
    public sealed class DespatchPrintOptionsData
    {
        public IEnumerable<string> Printers { get; set; }

        public string SelectedPrinter { get; set; }

        public bool OverrideDefaultCopies { get; set; }

        /// <summary>
        /// The copy counts are nullable, so an unset count stays null rather than becoming zero.
        /// </summary>
        public int? InvoiceQty { get; set; }

        public int? StatementQty { get; set; }

        public int? DeliveryNoteQty { get; set; }

        public int? TransferDeliveryNoteQty { get; set; }

        public int? TrolleyDeliveryNoteQty { get; set; }

        public bool ReferenceSplitByTrolley { get; set; }

        public bool ReferenceSplitByTP { get; set; }

        public bool ReferenceCombine { get; set; }

        public string ReferenceSplitOn { get; set; }

        public bool PrintingSplitByTP { get; set; }

        public bool PrintingCombine { get; set; }

        public bool MultipleTransferPoints { get; set; }

        public bool ShowTrolleyOption { get; set; }

        public bool ShowPrintPageGrouping { get; set; }

        /// <summary>
        /// True when either flag is set. Example: ShowTrolleyOption false and
        /// MultipleTransferPoints true gives true.
        /// </summary>
        public bool DisplayPrintReferenceOptions
        {
            get { return ShowTrolleyOption | MultipleTransferPoints; }
        }
    }
}
