/*
 * Declares the printing contract that sends reports straight to a named printer. Most methods take
 * a printer name and a copy count, and many take a hidePrintDialog flag that defaults to false.
 * Single-item methods have list counterparts, "Test" variants that also take a list of
 * ReportHeaderDTO, and "Collection" variants that take a separate count for each report type in
 * one call. MultiLot variants add a starting lot number, where the single versions take an
 * optional nullable lot.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DataServices
{
    /// <summary>
    /// Report types match the generators in ILocalReportDataService, though some print methods,
    /// such as PrintMediaFile, have no generator there.
    /// </summary>
    public interface IDirectPrintService
    {
        /// <summary>
        /// isGroupStock and isAdhocRequest default to false and mirror the flags of
        /// GenerateChecklist; the lot number and set-checking flags are not exposed here.
        /// </summary>
        void PrintChecklist(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false, bool isGroupStock = false, bool isAdhocRequest = false);
        void PrintSoftPackChecklist(SoftPackLabelDTO data, string printer, int copies, bool hidePrintDialog = false);
        void PrintChecklists(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, bool hidePrintDialog = false, bool isGroupStock = false, bool isAdhocRequest = false);
        /// <summary>
        /// Test methods take no hidePrintDialog flag; appendLabelName defaults to false and the
        /// ReportHeaderDTO list is required.
        /// </summary>
        void PrintChecklistsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> clList, bool appendLabelName = false);
        void PrintTrayFlyerSheet(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false);
        void PrintTrayFlyerSheets(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, bool hidePrintDialog = false);
        void PrintTrayFlyerSheetsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> tfsList, bool appendLabelName = false);
        /// <summary>
        /// This is the only single-label print method with an optional lot number; PrintMainLabels
        /// drops it.
        /// </summary>
        void PrintMainLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false, bool isSupplementary = false, int? lotNumber = null);
        void PrintMainLabels(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, bool hidePrintDialog = false, bool isSupplementary = false);
        void PrintMainLabelsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> mlList, bool appendLabelName = false);
        void PrintSecondaryLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false);
        void PrintSecondaryLabelsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> slList, bool appendLabelName = false);
        void PrintFreeFormatLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false);
        void PrintHeavyLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false);
        void PrintMissingItemLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false);
        void PrintPriorityLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false);
        /// <summary>
        /// Counts are given per report type rather than as a single copies value: noChecklist for
        /// checklists and noFlyerSheet for tray flyer sheets. duplexPrintMode defaults to false.
        /// </summary>
        void PrintChecklistCollection(MainLabelDataSourceDTO data, string printer, int noChecklist, int noFlyerSheet, bool isGroupStock, bool duplexPrintMode = false, int? lotNumber = null, bool checkForSetChecking = false);
        void PrintChecklistsCollection(IList<MainLabelDataSourceDTO> dataList, string printer, int noChecklist, int noFlyerSheet, bool isGroupStock, bool duplexPrintMode = false);
        /// <summary>
        /// Six separate counts select how many of each label kind to print. printItemActionLabels
        /// and isSupplementary have no defaults and must be passed on every call.
        /// </summary>
        void PrintLabelCollection(MainLabelDataSourceDTO data, string printer, int noMainLabel, int noSecondaryLabel, int noHeavy, int noPriority, int noFreeFormat, int noMissing, bool printItemActionLabels, bool isSupplementary, int? lotNumber = null);
        /// <summary>
        /// fromLotNumber is a required int, unlike the optional nullable lot of
        /// PrintChecklistCollection, and the set-checking flag is not exposed.
        /// </summary>
        void PrintChecklistCollectionMultiLot(MainLabelDataSourceDTO data, string printer, int fromLotNumber, int noChecklist, int noFlyerSheet, bool isGroupStock, bool duplexPrintMode = false);
        void PrintLabelCollectionMultiLot(MainLabelDataSourceDTO data, string printer, int fromLotNumber, int noMainLabel, int noSecondaryLabel, int noHeavy, int noPriority, int noFreeFormat, int noMissing, bool printItemActionLabels, bool isSupplementary);
        /// <summary>
        /// The list form takes the same counts as the single form but no lot number.
        /// </summary>
        void PrintLabelsCollection(IList<MainLabelDataSourceDTO> dataList, string printer, int noMainLabel, int noSecondaryLabel, int noHeavy, int noPriority, int noFreeFormat, int noMissing, bool printItemActionLabels, bool isSupplementary);
        /// <summary>
        /// Barcode and name tag printing take no copies argument, only the sequence, the printer
        /// and the dialog flag.
        /// </summary>
        void PrintBarcodeLabels(IEnumerable<PrintBarcodeDTO> dataList, string printer, bool hidePrintDialog = false);
        void PrintNameTagLabels(IEnumerable<Common.TransferObjects.Core.OperatorHeaderDTO> dataList, string printer, bool hidePrintDialog = false);
        /// <summary>
        /// Tray tags accept any IEnumerable here, but PrintTrayTagsTest needs an IList.
        /// </summary>
        void PrintTrayTagLabels(IEnumerable<PackTagLabelDTO> dataList, string printer, int copies, bool hidePrintDialog = false);
        void PrintTrayTagsTest(IList<PackTagLabelDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> tagList, bool appendLabelName = false);
        /// <summary>
        /// Takes a single copies value and one header list covering all label kinds, unlike the
        /// per-type counts of PrintLabelsCollection.
        /// </summary>
        void PrintLabelsTestCollection(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> labelList, bool appendLabelName = false);
        void PrintItemActionLabel(ItemActionLabelDTO data, string printer, int copies);
        void PrintDecontaminationCert(Common.TransferObjects.Inventory.PrintDecontaminationFullDTO data, string printer, int copies);
        void PrintNonConformanceCoverSheet(Common.TransferObjects.Inventory.NonConformancePrintDTO data, string printer, int copies);
        /// <summary>
        /// codeToPrint is passed through in the same position as in GenerateStockTagLabels, before
        /// the printer and copies arguments.
        /// </summary>
        void PrintStockTagLabels(IEnumerable<Common.TransferObjects.Stock.StockTagLabelPrintDTO> dataList, StockPrintCodeEnum codeToPrint, string printer, int copies, bool hidePrintDialog = false);
        /// <summary>
        /// The despatch print methods all share DespatchInvoiceFullDTO and take no dialog flag.
        /// </summary>
        void PrintDespatchInvoice(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data, string printer, int copies);
        void PrintDespatchDeliveryNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data, string printer, int copies);
        void PrintDespatchStatement(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data, string printer, int copies);
        void PrintDespatchTransDeliveryNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data, string printer, int copies);
        void PrintDespatchTransferNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data, string printer, int copies);
        void PrintDespatchTrolleyNote(Common.TransferObjects.Despatch.DespatchInvoiceFullDTO data, string printer, int copies);
        void PrintTransferNote(Common.TransferObjects.Transfer.TransferPrintDTO data, string printer, int copies);
        void PrintPackImage(PackImagePrintDTO data, string printer, int copies, bool hidePrintDialog = false);
        /// <summary>
        /// Media files use MediaFileDTO from the admin transfer objects, a type that no
        /// ILocalReportDataService member takes.
        /// </summary>
        void PrintMediaFile(Common.TransferObjects.Admin.MediaFileDTO data, string printer, int copies);
        /// <summary>
        /// isItemModule is required, as in GenerateLocationDocument.
        /// </summary>
        void PrintLocationDocument(Common.TransferObjects.Inventory.LocatePackResultDTO data, string printer, int copies, bool isItemModule);
        void PrintStockPickList(Common.TransferObjects.Stock.StockIssueFullDTO data, string printer, int copies);
        void PrintStockIssueNotes(IList<Common.TransferObjects.Stock.PrintIssuedStockNoteDTO> dataList, string printer, int copies);
        void PrintLoanKitPaperwork(LoanKitPaperworkDataSourceDTO data, string printer, int copies);
        /// <summary>
        /// Booking pick lists take a list of entries and print them with a single copies count.
        /// </summary>
        void PrintBookingPickList(IList<Common.TransferObjects.Bookings.BookingPickListDTO> dataList, string printer, int copies);
    }
}
