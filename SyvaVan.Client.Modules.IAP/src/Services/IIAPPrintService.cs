/*
 * Contract for sending IAP print jobs; every method returns void, so callers get no printed result
 * back. Optional flags default to false and optional printers to null, so callers pass only what
 * differs from the plain print.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.IAP.Services
{
    /// <summary>
    /// Prints the IAP labels and checklists: packs, reprints, multiple labels, soft packs and
    /// processed supplementaries.
    /// </summary>
    public interface IIAPPrintService
    {
        /// <summary>
        /// The two dates are passed as given, alongside how many soft pack labels to print.
        /// </summary>
        void SoftPackPrintRequest(SoftPackLabelDTO data, int quantity, DateTime manufacturerDate, DateTime expiryDate);

        void IAPPrintRequest(MainLabelDataSourceDTO data, bool isReprint, bool groupStockItems, bool printAdditionalLabels = false,
            bool showPacker = false, bool checkForAlternativeChecklist = false, bool checkForAdditionalMedia = false, bool printItemActionLabels = false, bool checkForSetChecking = false);

        void IAPRePrintRequest(MainLabelDataSourceDTO data, bool groupStockItems, bool showPacker = false, bool checkForAlternativeChecklist = false, bool checkForAdditionalMedia = false);

        /// <summary>
        /// The quantity defaults to one label, counted from fromLotNumber.
        /// </summary>
        void IAPMultiLabelPrintRequest(MainLabelDataSourceDTO data, int fromLotNumber, int quantity = 1, bool isSupplementaryLabel = false, string selectedPrinter = null);

        /// <summary>
        /// Prints a whole list of processed supplementaries to the one selected printer.
        /// </summary>
        void IAPProcessSupplementariesRequest(IList<ProcessSupplementariesPrintDTO> printDTOs, string selectedPrinter);
    }
}
