/*
 * Declares the contract for building local report data, pairing each printable document with a
 * name getter and a generator that turns a transfer object into a LocalReportDataViewModel. Label,
 * checklist and flyer generators share MainLabelDataSourceDTO, while stock, despatch, transfer,
 * booking and inventory documents each take their own transfer object. Generators that accept a
 * reportName default it to null, so a caller can pass only the data. Several generators also take
 * an optional lot number as a nullable int.
 */
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DataServices
{
    /// <summary>
    /// Name getters mostly take no arguments, so their results can depend only on the
    /// implementation's own state; the getters that take flags or a transfer object may return
    /// different names per call.
    /// </summary>
    public interface ILocalReportDataService
    {
        string GetChecklistName();
        /// <summary>
        /// Every parameter after data has a default (null or false), so GenerateChecklist(data) is
        /// a valid call; the four flags are independent booleans.
        /// </summary>
        LocalReportDataViewModel GenerateChecklist(MainLabelDataSourceDTO data, string reportName = null, bool isGroupStock = false, bool isAdhocRequest = false, int? lotNumber = null, bool checkForSetChecking = false);
        string GetSoftPackChecklistName();
        /// <summary>
        /// Soft pack checklists take SoftPackLabelDTO rather than MainLabelDataSourceDTO, so they
        /// cannot share data with the other checklist and label generators.
        /// </summary>
        LocalReportDataViewModel GenerateSoftPackChecklist(SoftPackLabelDTO data, string reportName = null, int? lotNumber = null);
        string GetTrayFlyerSheetName();
        LocalReportDataViewModel GenerateTrayFlyerSheet(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null);
        /// <summary>
        /// The name depends on the supplementary and loan pack flags and on an optional alternative
        /// label string, yet GenerateMainLabel takes isSupplementary but no loan pack flag or
        /// alternative name.
        /// </summary>
        string GetMainLabelName(bool isSupplementary = false, bool isLoanPack = false, string transferPointAlternativeMainLabel = null);
        LocalReportDataViewModel GenerateMainLabel(MainLabelDataSourceDTO data, bool isSupplementary = false, string reportName = null, int? lotNumber = null);
        /// <summary>
        /// The loan pack flag affects only the name; GenerateSecondaryLabel has no matching
        /// parameter.
        /// </summary>
        string GetSecondaryLabelName(bool isLoanPack = false);
        LocalReportDataViewModel GenerateSecondaryLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null);
        string GetFreeFormatLabelName();
        LocalReportDataViewModel GenerateFreeFormatLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null);
        string GetHeavyLabelName();
        LocalReportDataViewModel GenerateHeavyLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null);
        string GetMissingItemLabelName();
        LocalReportDataViewModel GenerateMissingItemLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null);
        string GetPriorityLabelName();
        LocalReportDataViewModel GeneratePriorityLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null);
        string GetItemActionLabelName();
        /// <summary>
        /// Item action labels take their own DTO and, unlike the main-label family, no lot number.
        /// </summary>
        LocalReportDataViewModel GenerateItemActionLabel(ItemActionLabelDTO data, string reportName = null);
        string GetBarcodeLabelName();
        /// <summary>
        /// A whole sequence of barcodes yields a single view model, so all barcodes end up in one
        /// report.
        /// </summary>
        LocalReportDataViewModel GenerateBarcodeLabels(IEnumerable<PrintBarcodeDTO> dataList, string reportName = null);
        string GetNameTagLabelName();
        LocalReportDataViewModel GenerateNameTagLabels(IEnumerable<Common.TransferObjects.Core.OperatorHeaderDTO> dataList, string reportName = null);
        /// <summary>
        /// The name getter takes one tag while the generator takes a sequence, so a caller choosing
        /// a name for a batch has to pick which item to ask about.
        /// </summary>
        string GetTrayTagLabelName(PackTagLabelDTO data);
        LocalReportDataViewModel GenerateTrayTagLabels(IEnumerable<PackTagLabelDTO> dataList, string reportName = null);
        string GetDecontaminationCertName();
        LocalReportDataViewModel GenerateDecontaminationCert(Common.TransferObjects.Inventory.PrintDecontaminationFullDTO data, string reportName = null);
        string GetNonConformanceCoverSheetName();
        LocalReportDataViewModel GenerateNonConformanceCoverSheet(Common.TransferObjects.Inventory.NonConformancePrintDTO data, string reportName = null);
        /// <summary>
        /// As with tray tags, the name is asked for per item; the generator also needs a
        /// StockPrintCodeEnum and has no reportName parameter.
        /// </summary>
        string GetStockTagLabelName(Common.TransferObjects.Stock.StockTagLabelPrintDTO data);
        LocalReportDataViewModel GenerateStockTagLabels(IEnumerable<Common.TransferObjects.Stock.StockTagLabelPrintDTO> dataList, StockPrintCodeEnum codeToPrint);
        /// <summary>
        /// The six despatch documents all take DespatchInvoiceFullDTO and accept no report name
        /// override.
        /// </summary>
        string GetDespatchInvoiceName();
        LocalReportDataViewModel GenerateDespatchInvoice(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data);
        string GetDespatchDeliveryNoteName();
        LocalReportDataViewModel GenerateDespatchDeliveryNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data);
        string GetDespatchStatementName();
        LocalReportDataViewModel GenerateDespatchStatement(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data);
        string GetDespatchTransDeliveryNoteName();
        LocalReportDataViewModel GenerateDespatchTransDeliveryNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data);
        string GetDespatchTransferNoteName();
        LocalReportDataViewModel GenerateDespatchTransferNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data);
        string GetDespatchTrolleyNoteName();
        LocalReportDataViewModel GenerateDespatchTrolleyNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data);
        string GetTransferNoteName();
        LocalReportDataViewModel GenerateTransferNote(Common.TransferObjects.Transfer.TransferPrintDTO data);
        string GetStockPickListName();
        LocalReportDataViewModel GenerateStockPickList(Common.TransferObjects.Stock.StockIssueFullDTO data);
        string GetStockIssueNoteName();
        /// <summary>
        /// Issue notes take an IList rather than an IEnumerable, unlike the other multi-item
        /// generators except the booking pick list.
        /// </summary>
        LocalReportDataViewModel GenerateStockIssueNotes(IList<Common.TransferObjects.Stock.PrintIssuedStockNoteDTO> dataList);
        string GetPackImagePrintName();
        LocalReportDataViewModel GeneratePackImage(PackImagePrintDTO data, string reportName = null);
        string GetLocationDocumentName();
        /// <summary>
        /// isItemModule has no default and must always be supplied.
        /// </summary>
        LocalReportDataViewModel GenerateLocationDocument(Common.TransferObjects.Inventory.LocatePackResultDTO data, bool isItemModule);
        string GetLoanKitPaperworkName();
        LocalReportDataViewModel GenerateLoanKitPaperwork(LoanKitPaperworkDataSourceDTO data);
        string GetBookingPickListName();
        LocalReportDataViewModel GenerateBookingPickList(IList<Common.TransferObjects.Bookings.BookingPickListDTO> dataList);
    }
}
