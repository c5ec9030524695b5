using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Printing.DataServices
{
    /// <summary>
    /// Implements the Local Report Data Service.
    /// </summary>
    [Export(typeof(ILocalReportDataService))]
    public class LocalReportDataService : ILocalReportDataService
    {
        /// <summary>
        /// Holds the view model of the report being built by the most recent Generate call. Every
        /// generator replaces it before binding data and returns it at the end. SetParameter
        /// records parameters on whatever this field holds at that moment, so it always has to
        /// point at the report currently being filled.
        /// </summary>
        private LocalReportDataViewModel _localReportData;

        #region Import Services
        //-----------------------------------------------

        [Import]
        public IEmbeddedPrintDisplayService PrintDisplayService { get; set; }

        /// <summary>
        /// Source of template names, visibility switches, label texts, cost centre level and
        /// barcode style. Most generators read it several times per call, so the output reflects
        /// the settings at the moment of printing rather than any cached copy held here.
        /// </summary>
        [Import]
        public ISettingsService SettingService { get; set; }

        /// <summary>
        /// Produces System.Drawing images for linear codes (MakeBarcodeImage) and 2D codes
        /// (Make2DBarcodeImage). Every image made in this class is saved as PNG bytes onto a DTO
        /// field that the template reads.
        /// </summary>
        [Import]
        public IBarcodeService BarcodeService { get; set; }

        /// <summary>
        /// Supplies operator and workstation context. Workstation label names override configured
        /// ones, OperatorId gates checklist ticks, OperatorFullName fills some tray tags, and
        /// ActiveModule decides whether shelf locations print on location documents.
        /// </summary>
        [Import]
        public IAuthorizationService AuthorizationService { get; set; }

        /// <summary>
        /// Dispatches request/response calls to the server: report lookups that give a template's
        /// barcode style, and logo fetches for checklists and decontamination certificates.
        /// </summary>
        [Import]
        public IDispatcherService DataService { get; set; }
        //-----------------------------------------------
        #endregion

        #region Constructors
        //-----------------------------------------------
        [ImportingConstructor]
        public LocalReportDataService()
        {
            // Default constructor is used by MEF. Entity Event Data services are injected into the property fields.
        }
        //-----------------------------------------------
        #endregion

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Checklist
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns></returns>
        public string GetChecklistName()
        {
            // Returns the configured checklist template name as stored, with no fallback applied
            // here. GenerateChecklist only calls it when no name was passed in.
            return SettingService.GetStringSetting(SettingEnum.ReportNameForChecklist);
        }

        /// <summary>
        /// Generate the Checklist report with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName">The report name. If not supplied pulled from the config</param>
        /// <param name="isGroupStock">True if Grouping stock for checklist</param>
        /// <param name="isAdhocRequest">True if creating a new checklist from basket for an assembled set</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <param name="checkForSetChecking">True to check set checking status</param>
        /// <returns>The new Checklist Report</returns>
        public LocalReportDataViewModel GenerateChecklist(MainLabelDataSourceDTO data, string reportName = null, bool isGroupStock = false, bool isAdhocRequest = false, int? lotNumber = null, bool checkForSetChecking = false)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetChecklistName();
            }

            // The report is created first because the view model and every later BindDataSource
            // and SetParameter call need it.
            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            // Must be assigned before any SetParameter call, because SetParameter adds each
            // parameter to this view model as well as to the report.
            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);


            // All later edits go to the object Clone returns rather than to data. The 'as' cast
            // yields null if Clone returns another type, and the first property access below would
            // then throw.
            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            // check for override lot number
            if (lotNumber != null)
            {
                // The override replaces the lot on the copy only. Every lot-suffixed code built
                // below uses it, for example lot 42 printed as 00042.
                dataClone.Lot = lotNumber.Value;
            }

            // Visibility is worked out with isChecklist true, which also fills the column labels
            // and the stock-code heading. The same object is bound later as the Displays data set,
            // and its HideLabelFooter decides the footer texts just below.
            PrintingVisibilityDTO printingVisibilityDTO = GetPrintingVisibility(dataClone, true);

            // CENumber is only filled when the pack asks for the CE mark. Otherwise it keeps
            // whatever value the copy came with.
            if (dataClone.ShowCEMark)
            {
                // check if the CE number has value by getting CENumber from setting
                dataClone.CENumber = SettingService.GetStringSetting(SettingEnum.CESecondLine);
            }

            // Footer texts are copied from settings only when the footer is visible, so a hidden
            // footer leaves LabelText1 and LabelText2 as cloned.
            if (!printingVisibilityDTO.HideLabelFooter)
            {
                dataClone.LabelText1 = SettingService.GetStringSetting(SettingEnum.LabelText1);
                dataClone.LabelText2 = SettingService.GetStringSetting(SettingEnum.LabelText2);
            }

            // Sort out the Signatures
            PrintingChecklistSignatureDTO signaturesDTO = GetChecklistSignatures(dataClone.ShowAssembledBy);

            // check whether to replace the operator name with the name/ref from the checklist
            if (SettingService.GetBooleanSetting(SettingEnum.UsePackerIdOnReports) && !string.IsNullOrWhiteSpace(dataClone.PackedByID))
            {
                // With UsePackerIdOnReports on and a non-blank PackedByID, the printed operator
                // becomes that ID. A blank ID keeps the original PackedBy name.
                dataClone.PackedBy = dataClone.PackedByID;
            }

            // Set LastScanned Datetime for printed barcodes...
            dataClone.LastScanned = DateTime.Now;
            // These flags default to a plain checklist. The switch below turns on the features
            // each layout has fields for, and names not listed keep every default.
            bool isMDLbarcodeFormat = false;
            bool isGS1format = false;
            bool isGIAILogo = false;
            int GS1BreakCount = 0;
            bool isTOMSBarcodeFormat = false;
            bool isIntermediateFont = false;
            bool isNoBarcode = false;
            // Number of trailing DisplayCode characters printed as DisplayMiddle in the non-GS1
            // path. The no-barcode templates widen it to 8.
            int LotOffSet = 7;
            bool isShowOperatorName = false;

            // Matching is exact and case-sensitive on the resolved name. A configured name with
            // different casing or spacing falls through with every flag false and LotOffSet 7.
            switch (reportName)
            {
                // The standard GS1 checklist gets the site width parameter and the pending-action
                // grid. It gets no stacked GS1 text, because isGIAILogo stays false.
                case "SSD_CL_DM_GS1":
                    isGS1format = true;
                    isIntermediateFont = true;
                    isShowOperatorName = true;
                    break;
                // The large GS1 layout stacks the formatted GS1 text two elements per line and has
                // no pending-action grid.
                case "SSD_CL_DM_GS1_Lge":
                    isGS1format = true;
                    isGIAILogo = true;
                    GS1BreakCount = 2;
                    break;
                // The TOMS checklist builds its image from the identification code, but only when
                // one exists. Otherwise it follows the normal unique-code path.
                case "SSD_CL_DM_TOMS_Lge":
                    isTOMSBarcodeFormat = true;
                    break;
                // The logo GS1 layout binds the site logo and stacks one GS1 element per line.
                case "SSD_CL_DM_Logo_GS1":
                    isMDLbarcodeFormat = true;
                    isGS1format = true;
                    isGIAILogo = true;
                    GS1BreakCount = 1;
                    break;
                // LongStd gets the site width parameter and the pending-action grid, with the
                // plain start/middle/end code split.
                case "SSD_CL_DM_LongStd":
                    isIntermediateFont = true;
                    isShowOperatorName = true;
                    break;
                // The standard layouts only add the pending-action grid. Barcode and code split
                // follow the defaults.
                case "SSD_CL_Std":
                case "SSD_CL_Std_Lge":
                case "SSD_CL_Std_Lge_G":
                case "SSD_CL_DM_Std":
                    isShowOperatorName = true;
                    break;
                // The logo layout binds the Logo data set but keeps the plain code split instead
                // of the GS1 path.
                case "SSD_CL_Logo":
                    isMDLbarcodeFormat = true;
                    break;
                // The no-barcode layouts skip image creation but still fill the display strings.
                // The wider LotOffSet moves one more character into DisplayMiddle.
                case "SSD_CL_Std_NoBarcode":
                case "SSD_CL_NoBarcode_Spec":
                    isNoBarcode = true;
                    LotOffSet = 8;
                    break;
                // The large no-barcode layout keeps LotOffSet at 7.
                case "SSD_CL_Std_NoBarcode_Lge_G":
                    isNoBarcode = true;
                    break;
            }

            // GS1 templates build text and image from GS1PrintCode when present, or else from the
            // GIAI or unique code plus a five-digit lot. All other templates take the else branch,
            // which splits the display code into start, middle and end.
            if (isGS1format)
            {
                bool makeImagestack = false;

                // Example: UniqueCode T100 with Lot 7 gives BarcodeValue T10000007, DisplayStart
                // T100 and Barcode3Value T100. A non-empty GIAI takes the unique code's place in
                // all three.
                if (string.IsNullOrEmpty(dataClone.GIAI))
                {
                    // DM and MDL barcode..
                    dataClone.DisplayStart = dataClone.UniqueCode;
                    dataClone.BarcodeValue = dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                    dataClone.Barcode3Value = dataClone.UniqueCode;
                }
                else
                {
                    // Not GS1 barcode
                    dataClone.DisplayStart = dataClone.GIAI;
                    dataClone.BarcodeValue = dataClone.GIAI + dataClone.Lot.ToString("00000");
                    dataClone.Barcode3Value = dataClone.GIAI;
                }
                // DisplayCode starts as the lot-suffixed value. It is replaced below only when a
                // GS1 print code exists.
                dataClone.DisplayCode = dataClone.BarcodeValue;

                // A GS1 print code overrides all three values. The image encodes GS1PrintCode,
                // while the readable text uses GS1CodeFormatted.
                if (!string.IsNullOrEmpty(dataClone.GS1PrintCode))
                {
                    // It is a GS1 barcode
                    makeImagestack = true;
                    dataClone.BarcodeValue = dataClone.GS1PrintCode;
                    dataClone.DisplayCode = dataClone.GS1CodeFormatted;
                    dataClone.Barcode3Value = dataClone.GS1PrintCode;
                    //
                    // populate code string
                    if (isGIAILogo)
                    {
                        // Insert new lines every x elements...
                        string[] splitCode = dataClone.GS1CodeFormatted.Split("(".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        int localIndex = 0;

                        StringBuilder formattedSB = new StringBuilder(64);

                        // Splitting on '(' drops the brackets, so each element gets '(' added
                        // back, and localIndex counts the elements on the current line. Example
                        // with break count 2 and formatted text (11)AA(22)BB(33)CC: the elements
                        // 11)AA, 22)BB and 33)CC give (11)AA(22)BB, then a line break, then
                        // (33)CC.
                        for (int indexer = 0; indexer < splitCode.Length; indexer++)
                        {
                            if (localIndex == GS1BreakCount)
                            {
                                // add a linebreak...
                                formattedSB.AppendLine();
                                localIndex = 0;
                            }
                            formattedSB.Append("(" + splitCode[indexer]);
                            localIndex++;
                        }
                        // The stacked text replaces DisplayStart, while DisplayCode keeps the
                        // unbroken formatted text.
                        dataClone.DisplayStart = formattedSB.ToString();
                    }
                }
                else if (isGIAILogo)
                {
                    // populate with alias...
                    if (!string.IsNullOrEmpty(dataClone.GIAI))
                    {
                        // Without a GS1 code, the logo layouts show the alias and the lot on two
                        // lines, for example G55 above 00007.
                        dataClone.DisplayStart = dataClone.GIAI + Environment.NewLine + dataClone.Lot.ToString("00000");
                    }
                    else
                    {
                        dataClone.DisplayStart = dataClone.UniqueCode + Environment.NewLine + dataClone.Lot.ToString("00000");
                    }
                }

                // Images are made only for templates with a barcode. No-barcode templates leave
                // Barcode and Barcode3 as cloned.
                if (!isNoBarcode)
                {
                    // The GS1 flag is passed for both boolean arguments, so GS1 codes and plain
                    // codes are drawn with different Make2DBarcodeImage options.
                    Image barcodeImage = BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, makeImagestack, makeImagestack);
                    MemoryStream barcodeImageStream = new MemoryStream();
                    // Saving to a MemoryStream and taking ToArray turns the image into the PNG
                    // byte array the DTO field carries.
                    barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                    dataClone.Barcode = barcodeImageStream.ToArray();

                    // With PrintDMBarcodeWithoutMVol on, a second image encodes Barcode3Value.
                    // That value lacks the lot suffix unless a GS1 code replaced it. With the
                    // setting off, the third barcode repeats the main value and image.
                    if (SettingService.GetBooleanSetting(SettingEnum.PrintDMBarcodeWithoutMVol))
                    {
                        Image barcodeImage3 = BarcodeService.Make2DBarcodeImage(dataClone.Barcode3Value, makeImagestack, makeImagestack);
                        MemoryStream barcodeImage3Stream = new MemoryStream();
                        barcodeImage3.Save(barcodeImage3Stream, ImageFormat.Png);
                        dataClone.Barcode3 = barcodeImage3Stream.ToArray();
                    }
                    else
                    {
                        dataClone.Barcode3Value = dataClone.BarcodeValue;
                        dataClone.Barcode3 = dataClone.Barcode;
                    }
                }
            }
            else
            {
                // Non-GS1 templates encode the unique code plus lot by default, and keep a
                // lot-free value for the optional third barcode, for example T10000007 and T100.
                string BarcodeValue = dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                string BarcodeValue3 = dataClone.UniqueCode;

                // DisplayCode shows the GIAI whenever one exists. The encoded value switches to
                // the GIAI only for loan packs or when LoanPackSiteStockIdForBarcode is on; in
                // other cases the label shows the GIAI while the barcode still holds the unique
                // code.
                if (string.IsNullOrEmpty(dataClone.GIAI))
                {
                    dataClone.DisplayCode = dataClone.UniqueCode;
                }
                else
                {
                    dataClone.DisplayCode = dataClone.GIAI;
                    if (dataClone.IsLoanPack || SettingService.GetBooleanSetting(SettingEnum.LoanPackSiteStockIdForBarcode))
                    {
                        // Swap the barcode value and 3 value for any loan kits
                        BarcodeValue = dataClone.GIAI + dataClone.Lot.ToString("00000");
                        BarcodeValue3 = dataClone.GIAI;
                    }
                }

                // Note: BarcodeValue used for TOMS is overwritten...
                dataClone.BarcodeValue = BarcodeValue;

                // The display code is split so its last LotOffSet characters print separately.
                // With LotOffSet 7, ABC1234567 gives DisplayStart ABC and DisplayMiddle 1234567. A
                // code of 7 characters or fewer goes wholly into DisplayMiddle, and DisplayStart
                // keeps its cloned value.
                if (dataClone.DisplayCode.Length > LotOffSet)
                {
                    dataClone.DisplayMiddle = dataClone.DisplayCode.Substring(dataClone.DisplayCode.Length - LotOffSet);
                    dataClone.DisplayStart = dataClone.DisplayCode.Substring(0, dataClone.DisplayCode.Length - LotOffSet);
                }
                else
                {
                    dataClone.DisplayMiddle = dataClone.DisplayCode;
                }

                // The lot prints on its own as five digits, so 7 becomes 00007. Lots above 99999
                // print all their digits.
                dataClone.DisplayEnd = dataClone.Lot.ToString("00000");

                // TOMS layouts with an IdentificationCode encode that code in the image, while the
                // text fields get the bracket-prefixed pieces. The stored BarcodeValue becomes the
                // site and expiry text, not what the image encodes. A missing expiry date prints
                // as six zeros.
                if (isTOMSBarcodeFormat && !string.IsNullOrEmpty(dataClone.IdentificationCode))
                {
                    BarcodeValue = dataClone.IdentificationCode;
                    dataClone.TOMSSiteCode = "(01)" + dataClone.SiteGIAICode;
                    dataClone.TOMSExpiryDate = "(17)" + (dataClone.ExpiresDate.HasValue ? dataClone.ExpiresDate.Value.ToString("yyMMdd") : "000000");
                    dataClone.TOMSUniqueCode = "(10)" + dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                    dataClone.TOMSGIAICode = "(240)" + dataClone.GIAI;
                    dataClone.BarcodeValue = dataClone.TOMSSiteCode + dataClone.TOMSExpiryDate;
                    dataClone.Barcode2Value = dataClone.TOMSUniqueCode + dataClone.TOMSGIAICode;
                }

                if (!isNoBarcode)
                {
                    // The style comes from the server's record for this template and falls back to
                    // the BarcodeStyle setting, so one request is made per call.
                    BarcodeTypeEnum barcodeStyle = GetBarcodeStyle(reportName);
                    Image barcodeImage = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(BarcodeValue, false, false)
                        : BarcodeService.MakeBarcodeImage(BarcodeValue, 1, 50, false);

                    MemoryStream barcodeImageStream = new MemoryStream();
                    barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                    dataClone.Barcode = barcodeImageStream.ToArray();

                    // Same choice as in the GS1 path, but here the second image uses the same
                    // linear or 2D style. Barcode3Value is set to the lot-free value only when
                    // that image is printed.
                    if (SettingService.GetBooleanSetting(SettingEnum.PrintDMBarcodeWithoutMVol))
                    {
                        Image barcodeImage3 = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(BarcodeValue3, false, false)
                            : BarcodeService.MakeBarcodeImage(BarcodeValue3, 1, 50, false);

                        MemoryStream barcodeImage3Stream = new MemoryStream();
                        barcodeImage3.Save(barcodeImage3Stream, ImageFormat.Png);
                        dataClone.Barcode3 = barcodeImage3Stream.ToArray();
                        dataClone.Barcode3Value = BarcodeValue3;
                    }
                    else
                    {
                        // Without the setting, Barcode3Value copies dataClone.BarcodeValue. For
                        // TOMS layouts that is the site and expiry text rather than the encoded
                        // identification code.
                        dataClone.Barcode3Value = dataClone.BarcodeValue;
                        dataClone.Barcode3 = dataClone.Barcode;
                    }
                }

            }

            // Icon and label images are read from embedded resources. Methods that map to no image
            // leave both fields null.
            dataClone.SterileIcon = GetSterileIcon(dataClone.PackSterileMethod, true);
            dataClone.SterileLabel = GetSterileIcon(dataClone.PackSterileMethod, false);

            controlledReport.EnableExternalImages = true;

            // Obsolete wins over Reference: an obsolete version printed as an ad-hoc request still
            // shows Obsolete. When neither applies, the parameter is None.
            string watermark = "None";
            if (dataClone.IsObsoleteVersion)
            {
                watermark = "Obsolete";
            }
            else if (isAdhocRequest)
            {
                watermark = "Reference";
            }

            SetParameter(controlledReport, "Watermark", watermark);


            // Items are copied into a new list sorted by SortOrder. The list is new, but it holds
            // the same item objects as the clone, so the edits below change the clone's items.
            List<MainLabelPackItemDTO> packItems = new List<MainLabelPackItemDTO>(dataClone.Items).OrderBy(pi => pi.SortOrder).ToList();

            long instrumentCount = 0;
            long componentCount = 0;
            List<LabelMissingItemModel> missingTrayItems = new List<LabelMissingItemModel>();
            List<LabelMissingItemModel> pendingItemActionItems = new List<LabelMissingItemModel>();
            // Ticks print only when the last in-process step and its operator are recorded and
            // that operator is the one signed in. Any missing value turns ticking off for the
            // whole checklist.
            if (checkForSetChecking)
            {
                // check that the Pack/Tray was checked by the current operator, otherwise don't...
                if (dataClone.LastIAPProcess == null || dataClone.LastIAPProcessOperatorId == null || dataClone.LastIAPProcessOperatorId != AuthorizationService.OperatorId)
                    checkForSetChecking = false;
            }

            // Read once before the loop. It only matters for unit set checking; assembly ticks
            // ignore it.
            bool showSetChecklist = SettingService.GetBooleanSetting(SettingEnum.ShowSetChecklist);

            foreach (MainLabelPackItemDTO itemDTO in packItems)
            {
                // Each item's SortOrder is multiplied by 100 so that later rows can slot in after
                // it. An item at 3 moves to 300; a same-code row with a different tick sits at 330
                // when grouping; sub-component rows take 301, 302 and so on.
                itemDTO.Id = Guid.Empty;
                // Adjust sort for unit sets, to allow subcomponents to sit beneath.
                itemDTO.SortOrder *= 100;

                // Only items flagged PrintChecked get a tick. The tick text then also stops
                // grouping from merging ticked and unticked rows of the same stock.
                if (checkForSetChecking)
                {
                    if (dataClone.LastIAPProcess == IAPProcessEnum.UnitSetChecking)
                    {
                        if (showSetChecklist && itemDTO.PrintChecked)
                        {
                            itemDTO.CheckingStatus = "✔";
                        }
                    }
                    else if (dataClone.LastIAPProcess == IAPProcessEnum.Assembly && itemDTO.PrintChecked)
                    {
                        itemDTO.CheckingStatus = "✔";
                    }
                }

                // missing items: grouped by count of reason
                // pending Item actions: force it to individual row...
                if (itemDTO.MissingReasons.Any())
                {
                    // Pending reasons always become separate pending-action rows, even when
                    // nothing is missing. Other reasons are listed only while the item's
                    // MissingQuantity is above zero, and an item with several reasons adds one row
                    // per reason.
                    foreach (MainLabelMissingReasonDTO missingReasonDTO in itemDTO.MissingReasons)
                    {
                        if (missingReasonDTO.IsPendingReason)
                        {
                            pendingItemActionItems.Add(new LabelMissingItemModel(itemDTO.StockDescription, itemDTO.StockDisplayCode, missingReasonDTO));
                        }
                        else if (itemDTO.MissingQuantity > 0)
                        {
                            // skip any missing items if quantity is 0
                            missingTrayItems.Add(new LabelMissingItemModel(itemDTO.StockDescription, itemDTO.StockDisplayCode, missingReasonDTO));
                        }
                    }
                }

                // count unit sets as instruments and everything else as components
                if (itemDTO.LineType == PackItemLineTypeEnum.StockItem)
                {
                    // Only stock item lines are counted, summing ActualQuantity. A line whose type
                    // name is UnitSet adds to instruments; any other line, including one with no
                    // type name, counts as components.
                    if (itemDTO.StockItemTypeName != null && itemDTO.StockItemTypeName.Value == LookupNameEnum.UnitSet)
                        instrumentCount = instrumentCount + itemDTO.ActualQuantity;
                    else
                        componentCount = componentCount + itemDTO.ActualQuantity;
                }
            }

            // Example: 1 unit set and 3 other items give '1 Instrument in this Set', a blank line,
            // then '3  Components in this Set'. Any count other than 1 takes a plural s, so 0
            // prints as '0 Instruments'.
            if (SettingService.GetBooleanSetting(SettingEnum.ShowITSquareStockCountOnReport))
            {
                StringBuilder stockCountSB = new StringBuilder();
                stockCountSB.AppendFormat("{0} Instrument", instrumentCount.ToString());
                if (instrumentCount != 1)
                    stockCountSB.Append("s");
                stockCountSB.Append(" in this Set");
                stockCountSB.Append(Environment.NewLine + Environment.NewLine);
                stockCountSB.AppendFormat("{0}  Component", componentCount.ToString());
                if (componentCount != 1)
                    stockCountSB.Append("s");
                stockCountSB.Append(" in this Set");

                // The summary replaces any ItemComment the copy carried.
                dataClone.ItemComment = stockCountSB.ToString();
            }

            // Process our list for any group stock..
            List<MainLabelPackItemDTO> ooItemsList = new List<MainLabelPackItemDTO>();
            // Grouping merges stock lines that share StockUniqueCode and CheckingStatus into the
            // first such row kept. Non-stock lines are kept as they are, in sort order.
            if (isGroupStock)
            {
                for (int indexer = 0; indexer < packItems.Count; indexer++)
                {
                    MainLabelPackItemDTO currentItemDTO = packItems[indexer];

                    if (currentItemDTO.LineType != PackItemLineTypeEnum.StockItem)
                    {
                        // Just add this in for every other LineType
                        ooItemsList.Add(currentItemDTO);
                    }
                    else
                    {
                        // At index 0 there is nothing to merge with yet. Later stock lines search
                        // the rows kept so far, in SortOrder.
                        if (indexer == 0)
                        {
                            // Just add the first StockItemLineType in for the Group:
                            ooItemsList.Add(currentItemDTO);
                        }
                        else
                        {
                            bool mergedStockItem = false;
                            bool matchViaCode = false;
                            int sortOrderTension = 0;
                            foreach (MainLabelPackItemDTO ooGroupedItem in ooItemsList.OrderBy(x => x.SortOrder))
                            {
                                // Loop through every possible StockID within the group...
                                if (currentItemDTO.StockUniqueCode == ooGroupedItem.StockUniqueCode)
                                {
                                    // We have a match for gid/uniqueCode
                                    // Now check the checking status so we don't merge together wrongly!
                                    if (currentItemDTO.CheckingStatus == ooGroupedItem.CheckingStatus)
                                    {
                                        // Quantities are added into the kept row, and
                                        // MissingQuantity grows by the current line's shortfall. A
                                        // kept row of 2 required and 2 present, plus a line of 3
                                        // required and 1 present, becomes 5 required, 3 present
                                        // and 2 more missing. The merged line itself is not added.
                                        ooGroupedItem.Quantity += currentItemDTO.Quantity;
                                        ooGroupedItem.ActualQuantity += currentItemDTO.ActualQuantity;
                                        ooGroupedItem.MissingQuantity += currentItemDTO.Quantity - currentItemDTO.ActualQuantity;
                                        mergedStockItem = true;
                                        matchViaCode = false;
                                        break;
                                    }
                                    // A same-code row with a different tick cannot merge. The loop
                                    // keeps going and remembers the SortOrder of the last such row
                                    // seen.
                                    matchViaCode = true;
                                    sortOrderTension = ooGroupedItem.SortOrder;
                                }
                            }

                            // An unmerged line that matched only by code is placed 30 after that
                            // row, so it prints next to it. A line with a new code keeps its own
                            // SortOrder.
                            if (!mergedStockItem)
                            {
                                // nothing merged, to check for a leftover conflict match
                                if (matchViaCode)
                                {
                                    // move Sort Order within the Grouped StockID
                                    currentItemDTO.SortOrder = sortOrderTension + 30;
                                    ooItemsList.Add(currentItemDTO);
                                }
                                else
                                {
                                    ooItemsList.Add(currentItemDTO);
                                }
                            }
                        }
                    }
                }

                // Sub-component rows are inserted after grouping, so they attach to the merged
                // rows and use the same 100-step spacing.
                ooItemsList = CheckForSubComponents(ooItemsList, reportName);
            }
            else
            {
                // Without grouping, the sorted list goes straight in. CheckForSubComponents may
                // add rows to this list before returning a re-sorted copy.
                ooItemsList = CheckForSubComponents(packItems, reportName);
            }

            // Bind the item data source to our report
            BindDataSource(controlledReport, "packItem", ooItemsList);

            // Only the logo layouts get a Logo data set. It always holds one row, which is an
            // empty LogoDTO when the lookup fails.
            if (isMDLbarcodeFormat)
            {
                Common.TransferObjects.Admin.LogoDTO logoDTO = GetChecklistLogo(reportName, dataClone.CurrentProviderId);
                List<Common.TransferObjects.Admin.LogoDTO> logoList = new List<Common.TransferObjects.Admin.LogoDTO>();
                logoList.Add(logoDTO);
                BindDataSource(controlledReport, "Logo", logoList);
            }

            // Single-row data sets carry the header data. The pack fields the template shows come
            // from this Packs row, which is why every field above is set before binding.
            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            // Add our generated missing items
            BindDataSource(controlledReport, "MissingReason", missingTrayItems);

            List<PrintingVisibilityDTO> printingVisiblityDTO = new List<PrintingVisibilityDTO>();
            printingVisiblityDTO.Add(printingVisibilityDTO);
            BindDataSource(controlledReport, "Displays", printingVisiblityDTO);

            List<PrintingChecklistSignatureDTO> printingSignaturesDTO = new List<PrintingChecklistSignatureDTO>();
            printingSignaturesDTO.Add(signaturesDTO);
            BindDataSource(controlledReport, "Signatures", printingSignaturesDTO);

            // Only add in the Pending Item Actions grid for certain templates...
            if (isShowOperatorName)
            {
                // Templates that show the operator name also carry the pending-action grid. From
                // here on the flag variable is reused to hold whether that grid shows.
                BindDataSource(controlledReport, "PendingItemAction", pendingItemActionItems);

                // Resulting ShowPendingItemGrid: False when ShowTrayPendingActions is off. True
                // when it is on and pending rows exist. When it is on and there are no rows, True
                // unless HideNoneTrayPendingActions is on.
                isShowOperatorName = SettingService.GetBooleanSetting(SettingEnum.ShowTrayPendingActions);
                if (isShowOperatorName && pendingItemActionItems.Count == 0)
                {
                    isShowOperatorName = !SettingService.GetBooleanSetting(SettingEnum.HideNoneTrayPendingActions);
                }

                SetParameter(controlledReport, "ShowPendingItemGrid", isShowOperatorName.ToString());
            }

            if (isIntermediateFont)
            {
                // The measured width of the provider line as printed (name, colon, address) goes
                // out as SiteLength, so the template can size that text.
                int fontOffset = CalculateStringLength(dataClone.CurrentProvider + ": " + dataClone.CurrentProviderAddress);
                SetParameter(controlledReport, "SiteLength", fontOffset.ToString());
            }

            // Returns the view model wrapping the report; the report itself carries the bound data
            // sets and parameters.
            return _localReportData;
        }

        /// <summary>
        /// Process the Template and if Sub-components exist, add in, matching sorting order 
        /// </summary>
        /// <param name="itemList">Pack Item List</param>
        /// <param name="reportName"></param>
        /// <returns></returns>
        private List<MainLabelPackItemDTO> CheckForSubComponents(List<MainLabelPackItemDTO> itemList, string reportName)
        {
            // Only the three sub-component layouts change the list. For any other template the
            // same list instance comes back untouched.
            if (reportName == "SSD_CL_Std_Sub_Components" || reportName == "SSD_CL_Std_Sub_Components_Lge" || reportName == "SSD_CL_Type")
            {
                List<MainLabelPackItemDTO> componentList = new List<MainLabelPackItemDTO>();

                foreach (MainLabelPackItemDTO item in itemList.OrderBy(x => x.SortOrder))
                {
                    if (item.StockHasSubComponents)
                    {
                        // The first description goes on the stock row itself.
                        // StockSubComponentDescriptions must therefore hold at least one entry
                        // when StockHasSubComponents is set, because First throws on an empty
                        // list.
                        item.StockSubComponentDescription = item.StockSubComponentDescriptions.First();

                        // Each further description becomes a cloned indent row with quantities
                        // zeroed, so it adds nothing to totals. It is placed at the parent's
                        // SortOrder plus its index: a parent at 300 with three descriptions yields
                        // extra rows at 301 and 302.
                        for (int index = 0; index < item.StockSubComponentDescriptions.Count; index++)
                        {
                            if (index != 0) // skip the 1st entry as we don't want to add this item
                            {
                                // Clone the existing pack stock item for all other subcomponents:
                                MainLabelPackItemDTO subComponentDTO = (MainLabelPackItemDTO)item.Clone();

                                // Set the specific sub-component description.
                                subComponentDTO.StockSubComponentDescription = item.StockSubComponentDescriptions[index];

                                // Tell the Report to activate a template switch for the IndentRow
                                subComponentDTO.StockIsSubComponentRow = true;

                                // Overwrite and zero out values
                                subComponentDTO.Quantity = 0;
                                subComponentDTO.MissingQuantity = 0;
                                subComponentDTO.ActualQuantity = 0;

                                // Adjust Sort Order slightly
                                subComponentDTO.SortOrder = subComponentDTO.SortOrder + index;
                                componentList.Add(subComponentDTO);
                            }
                        }
                    }
                }
                // New rows are added to the passed list itself, and then a sorted copy is
                // returned. Rows sit between the parent and the next item only while the index
                // stays below the 100-step gap.
                itemList.AddRange(componentList);
                itemList = itemList.OrderBy(x => x.SortOrder).ToList();
            }
            return itemList;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Soft Pack
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetSoftPackChecklistName()
        {
            // Returns a fixed template name; no setting is read.
            return "SSD_CL_SoftPack";
        }

        /// <summary>
        /// Generate the SoftPack Checklist report with the Main Data Source
        /// </summary>
        /// <param name="data">SoftPackLabelDTO containing all pack information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns>The new SoftPack Checklist Report</returns>
        public LocalReportDataViewModel GenerateSoftPackChecklist(SoftPackLabelDTO data, string reportName = null, int? lotNumber = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetSoftPackChecklistName();
            }

            // Unlike the other generators, this method writes the lot, operator name and barcode
            // straight onto the passed data object instead of a clone, so the caller sees those
            // changes afterwards.
            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // check for override lot number
            if (lotNumber != null)
            {
                // The override lot goes straight onto data, so it stays set after this call.
                data.LotNumber = lotNumber.Value;
            }

            // Sort out the Signatures
            PrintingChecklistSignatureDTO signaturesDTO = GetChecklistSignatures(true);

            // check whether to replace the operator name with the name/ref from the checklist
            if (SettingService.GetBooleanSetting(SettingEnum.UsePackerIdOnReports) && !string.IsNullOrWhiteSpace(data.OperatorPackerRef))
            {
                // Same packer-ID swap as the main checklist, here using OperatorPackerRef in place
                // of OperatorName.
                data.OperatorName = data.OperatorPackerRef;
            }
            
            // The encoded value is the unique code plus a five-digit lot, so S200 with lot 12
            // gives S20000012. Soft packs always get a linear image, whatever the barcode style
            // setting says.
            string barcodeValue = data.UniqueCode + data.LotNumber.ToString("00000");
            data.BarcodeValue = barcodeValue;
            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 50, false);
            MemoryStream barcodeImageStream = new MemoryStream();
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            data.Barcode = barcodeImageStream.ToArray();

            List<SoftPackLabelDTO> printingList = new List<SoftPackLabelDTO>();
            printingList.Add(data);
            BindDataSource(controlledReport, "Pack", printingList);

            // Items print ordered by UniqueCode rather than by a sort order. The list is new but
            // holds the same item objects.
            List<SoftPackItemLabelDTO> orderedList = new List<SoftPackItemLabelDTO>(data.Items).OrderBy(pi => pi.UniqueCode).ToList();

            BindDataSource(controlledReport, "PackItems", orderedList);

            List<PrintingChecklistSignatureDTO> printingSignaturesDTO = new List<PrintingChecklistSignatureDTO>();
            printingSignaturesDTO.Add(signaturesDTO);
            BindDataSource(controlledReport, "Signatures", printingSignaturesDTO);

            return _localReportData;
        }

        /// <summary>
        /// Get the Tray Flyer Sheet... either determined via config, or passed in
        /// </summary>
        /// <returns></returns>
        public string GetTrayFlyerSheetName()
        {
            // Returns the configured flyer sheet name as stored. GenerateTrayFlyerSheet only calls
            // it when no name was passed in.
            return SettingService.GetStringSetting(SettingEnum.ReportNameForTrayFlyerSheet);
        }

        /// <summary>
        /// Generate Tray Flyer Sheet with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName"></param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns></returns>
        public LocalReportDataViewModel GenerateTrayFlyerSheet(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetTrayFlyerSheetName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Edits below go to the clone and leave data as passed, apart from anything the clone
            // shares with it.
            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            // check whether to replace the operator name with the name/ref from the checklist
            if (SettingService.GetBooleanSetting(SettingEnum.UsePackerIdOnReports) && !string.IsNullOrWhiteSpace(dataClone.PackedByID))
            {
                dataClone.PackedBy = dataClone.PackedByID;
            }

            // The switch decides which measurements and parameters this template receives.
            // Templates not listed get only the barcode and the Packs data set.
            bool isTOMSBarcodeFormat = false;
            bool isComment = false;
            bool isAdditionalLabelingA = false;
            bool isComment2 = false;
            bool isSterile = false;
            bool isSterileAndScale = false;
            bool isGIAIorTID = false;
            bool setHideExpiryDate = false;
            bool isLocationLimit = false;
            bool isLocationLimit2 = false;
            bool showPacker = false;
            bool hideBarcode = false;
            int LotOffSet = 7;

            switch (reportName)
            {
                // Standard flyer layouts measure description and location, and get the
                // HideExpiryDate switch.
                case "SSD_TFS_Std":
                case "SSD_TFS_DM_Std":
                    isGIAIorTID = true;
                    setHideExpiryDate = true;
                    isLocationLimit = true;
                    break;
                // Same as the standard layouts, but with no barcode image.
                case "SSD_TFS_NoBarcode_Std":
                    isGIAIorTID = true;
                    setHideExpiryDate = true;
                    isLocationLimit = true;
                    hideBarcode = true;
                    break;
                case "SSD_TFS_DM_GIAI":
                    isGIAIorTID = true;
                    setHideExpiryDate = true;
                    isLocationLimit = true;
                    // The GIAI layout keeps eight trailing characters in DisplayMiddle instead of
                    // seven.
                    LotOffSet = 8;
                    break;
                // Long-gap also passes the packer name's width.
                case "SSD_TFS_Long_Gap":
                    isGIAIorTID = true;
                    setHideExpiryDate = true;
                    isLocationLimit = true;
                    showPacker = true;
                    break;
                // The TOMS flyer has no location width and uses the identification code when
                // present.
                case "SSD_TFS_DM_TOMS":
                    isTOMSBarcodeFormat = true;
                    isGIAIorTID = true;
                    setHideExpiryDate = true;
                    break;
                // DM_Long measures the level 1 transfer point instead of the default location.
                case "SSD_TFS_DM_Long":
                    isLocationLimit2 = true;
                    isGIAIorTID = true;
                    setHideExpiryDate = true;
                    break;
                // DM_L_C gets merged comments, a missing-items list, the sterile label, a
                // calculated description font and the location width, but no description width.
                case "SSD_TFS_DM_L_C":
                    isComment = true;
                    isComment2 = true;
                    isAdditionalLabelingA = true;
                    isSterile = true;
                    isSterileAndScale = true;
                    isLocationLimit = true;
                    break;
            }

            // check for override lot number
            if (lotNumber != null)
            {
                // The lot override is applied after the switch but before any code string is
                // built, so every derived value uses it.
                dataClone.Lot = lotNumber.Value;
            }

            // Default encoding is the unique code plus five-digit lot, with DisplayCode and
            // DisplayMiddle both holding the bare unique code.
            dataClone.DisplayCode = dataClone.DisplayMiddle = dataClone.UniqueCode;
            dataClone.DisplayEnd = dataClone.Lot.ToString("00000");
            string barcodeValue = dataClone.DisplayMiddle + dataClone.DisplayEnd;

            // TOMS layouts with an identification code encode it and fill the prefixed text
            // fields. Without one, they fall through to the default path like the other templates.
            if (isTOMSBarcodeFormat && !string.IsNullOrEmpty(dataClone.IdentificationCode))
            {
                barcodeValue = dataClone.IdentificationCode;
                dataClone.TOMSSiteCode = "(01)" + dataClone.SiteGIAICode;
                dataClone.TOMSExpiryDate = "(17)" + (dataClone.ExpiresDate.HasValue ? dataClone.ExpiresDate.Value.ToString("yyMMdd") : "000000");
                dataClone.TOMSUniqueCode = "(10)" + dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                dataClone.TOMSGIAICode = "(240)" + dataClone.GIAI;
                dataClone.BarcodeValue = dataClone.TOMSSiteCode + dataClone.TOMSExpiryDate;
                dataClone.Barcode2Value = dataClone.TOMSUniqueCode + dataClone.TOMSGIAICode;
            }
            else
            {
                // A GIAI replaces the unique code only for loan packs or when
                // LoanPackSiteStockIdForBarcode is on. A GIAI longer than LotOffSet is then split:
                // with 7, G123456789 gives DisplayStart G12 and DisplayMiddle 3456789.
                if (!string.IsNullOrEmpty(dataClone.GIAI))
                {
                    if (dataClone.IsLoanPack || SettingService.GetBooleanSetting(SettingEnum.LoanPackSiteStockIdForBarcode))
                    {
                        if (dataClone.GIAI.Length > LotOffSet)
                        {
                            dataClone.DisplayMiddle = dataClone.GIAI.Substring(dataClone.GIAI.Length - LotOffSet);
                            dataClone.DisplayStart = dataClone.GIAI.Substring(0, dataClone.GIAI.Length - LotOffSet);
                        }

                        barcodeValue = dataClone.GIAI + dataClone.DisplayEnd;
                        dataClone.DisplayCode = dataClone.GIAI;
                    }
                }

                // In this path the stored BarcodeValue equals what the image encodes.
                dataClone.BarcodeValue = barcodeValue;
            }

            // Layouts limited by location measure the default transfer point; the DM_Long layout
            // measures the level 1 name instead. Both feed the same LocationLength parameter.
            if (isLocationLimit)
            {
                int locationDescriptionLengthValue = CalculateStringLength(dataClone.DefaultTransferPoint);
                SetParameter(controlledReport, "LocationLength", locationDescriptionLengthValue.ToString());
            }
            else
            {
                if (isLocationLimit2)
                {
                    int locationDescriptionLengthValue = CalculateStringLength(dataClone.DefaultTransferPointLevel1);
                    SetParameter(controlledReport, "LocationLength", locationDescriptionLengthValue.ToString());
                }
            }

            // Only the no-barcode layout skips the image; Barcode then keeps its cloned value.
            if (!hideBarcode)
            {
                // Set the new barcode
                Image barcodeImage;
                BarcodeTypeEnum barcodeStyle = GetBarcodeStyle(reportName);
                barcodeImage = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(barcodeValue, false, false)
                    : BarcodeService.MakeBarcodeImage(barcodeValue, 1, 50, false);

                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dataClone.Barcode = barcodeImageStream.ToArray();
            }

            // Load in the pack display data
            if (isComment)
            {
                // Only the DM_L_C layout binds a Displays data set, with the checklist visibility
                // fields filled.
                PrintingVisibilityDTO printingVisibilityDTO = GetPrintingVisibility(dataClone, true);
                List<PrintingVisibilityDTO> printingVisiblityDTO = new List<PrintingVisibilityDTO>();
                printingVisiblityDTO.Add(printingVisibilityDTO);
                BindDataSource(controlledReport, "Displays", printingVisiblityDTO);

            }
            // Comment1 becomes the comments flagged for labels, joined by a line break when both
            // are shown. With neither shown, it becomes an empty string.
            if (isComment2)
            {
                string supplementaryText = string.Empty;
                if (dataClone.ShowOnLabelComment1)
                {
                    supplementaryText = dataClone.Comment1;
                }
                if (dataClone.ShowOnLabelComment2)
                {
                    if (string.IsNullOrEmpty(supplementaryText))
                        supplementaryText = dataClone.Comment2;
                    else
                        supplementaryText = supplementaryText + Environment.NewLine + dataClone.Comment2;
                }
                dataClone.Comment1 = supplementaryText;
            }

            // The missing-item rows cap starts at 8. Each reason whose short description measures
            // at least 15000 lowers the cap by its width divided by 15000, so a width of 31000
            // lowers it by 2 to 6. Pending reasons are included here as well.
            if (isAdditionalLabelingA)
            {
                List<LabelMissingItemModel> missingItemModels = new List<LabelMissingItemModel>();

                // 300 PositionHeight == 500 data model value (6 printed items. 
                // So take a decent set size of 15000 off this * 8 original printed number
                int additionalTextCharacters = 15000;

                // have a ballpark figure ready for number of printed items...
                int totalMissingCount = 0;
                int stockLineCount = 8;

                // Both loops stop once the row count reaches the current cap, so later items are
                // dropped rather than printed.
                foreach (MainLabelPackItemDTO packItem in dataClone.Items)
                {
                    // for each Missing Item that exists on the pack
                    foreach (MainLabelMissingReasonDTO missingReasonDTO in packItem.MissingReasons)
                    {
                        LabelMissingItemModel labelMissingItem = new LabelMissingItemModel(packItem.StockDescription, packItem.StockUniqueCode, missingReasonDTO);
                        missingItemModels.Add(labelMissingItem);

                        // Dynamic Scaling for disparity in text output
                        int descriptionCount = CalculateStringLength(labelMissingItem.DescriptionWithShortReason);

                        if (descriptionCount >= additionalTextCharacters)
                        {
                            // round our description count down, to be our break point. IE: 21500 == 1...
                            int descriptionCountAdjustment = descriptionCount / additionalTextCharacters;
                            stockLineCount -= descriptionCountAdjustment;
                        }

                        totalMissingCount++;
                        if (totalMissingCount >= stockLineCount)
                            break;
                    }

                    // outer break for
                    if (totalMissingCount >= stockLineCount)
                        break;
                }

                BindDataSource(controlledReport, "MissingItems", missingItemModels);
            }

            // The sterile label image is only loaded here for the DM_L_C layout.
            if (isSterile)
            {
                dataClone.SterileLabel = GetSterileIcon(dataClone.PackSterileMethod, false);
                controlledReport.EnableExternalImages = true;
            }

            if (isSterileAndScale)
            {
                // The description font for DM_L_C comes from the flyer calculator. The parameter
                // name is the enum member name, DescriptionFont.
                string valueToUse = CalculateTrayFlyerSheetDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont, dataClone.Description);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont.ToString(), valueToUse);
            }

            // DescriptionLength carries the measured width of the description so the template can
            // fit it.
            if (isGIAIorTID)
            {
                int descriptionLengthValue = CalculateStringLength(dataClone.Description);
                SetParameter(controlledReport, "DescriptionLength", descriptionLengthValue.ToString());
            }

            // HideExpiryDate is the inverse of ShowSterilisedExpiry, passed as the string True or
            // False.
            if (setHideExpiryDate)
            {
                // Set whether we can show Sterilised/ Cert Expiry details
                bool hideExpiryDate = !SettingService.GetBooleanSetting(SettingEnum.ShowSterilisedExpiry);
                SetParameter(controlledReport, "HideExpiryDate", hideExpiryDate.ToString());
            }

            // Only the long-gap layout passes the packer name's width.
            if (showPacker)
            {
                int packerDescriptionLengthValue = CalculateStringLength(dataClone.PackedBy);
                SetParameter(controlledReport, "PackerLength", packerDescriptionLengthValue.ToString());
            }

            // The clone is bound last, after every display field and image has been set on it.
            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            return _localReportData;
        }


        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Main Label
        /// Otherwise use the deafult.
        /// </summary>
        /// <param name="isSupplementary">Main label or Supplementary label</param>
        /// <param name="isLoanPack">Pack is Loan Pack</param>
        /// <param name="transferPointAlternativeMainLabel"></param>
        /// <returns>The Name</returns>
        public string GetMainLabelName(bool isSupplementary = false, bool isLoanPack = false, string transferPointAlternativeMainLabel = null)
        {
            // Example: a non-loan main label with no workstation label and a transfer point
            // alternative of X resolves to X. With no alternative, it falls to the
            // ReportNameForMainLabel setting.
            string name = null;

            // A loan pack uses the loan setting when it is non-empty. An empty loan setting falls
            // through to the normal chain below.
            if (isLoanPack)
            {
                name = SettingService.GetStringSetting(SettingEnum.ReportNameForLoanMainLabel);
            }

            if (string.IsNullOrEmpty(name))
            {
                // Prev List:
                // 1. Workstation Main Label
                // 2. Supplementrary Lable Xref
                // 3. Transfer Point
                // 4. Config
                if (!string.IsNullOrWhiteSpace(AuthorizationService.WorkstationMainLabel))
                {
                    // 1st precedence
                    name = AuthorizationService.WorkstationMainLabel;
                }
                else if (isSupplementary)
                {
                    // 2nd precedence
                    name = SettingService.GetStringSetting(SettingEnum.ReportNameForSupplementaryLabel);
                }
                else
                {
                    // 3rd precedence
                    name = transferPointAlternativeMainLabel;
                }

                // A supplementary label with no supplementary setting falls straight to the main
                // label setting, not to the transfer point alternative.
                if (string.IsNullOrEmpty(name))
                {
                    // Default, if no xref or workstation settings
                    name = SettingService.GetStringSetting(SettingEnum.ReportNameForMainLabel);
                }
            }
            return name;
        }

        /// <summary>
        /// Generate the Main Label report with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="isSupplementary">Generate supplementary label or main label</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns>The new Main Label Report</returns>
        public LocalReportDataViewModel GenerateMainLabel(MainLabelDataSourceDTO data, bool isSupplementary = false, string reportName = null, int? lotNumber = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetMainLabelName(isSupplementary, data.IsLoanPack, data.PrintOption.TransferPointAlternativeMainLabel);
            }

            // Name resolution above reads data.PrintOption, so it must be non-null whenever no
            // report name is passed in.
            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }

            // These flags select per-template behaviour. Most steps after the barcode stage run
            // only when a flag is set, so a template missing from the switch gets just the default
            // barcode, the sterile images and the two data sets.
            bool isGIAIorTID = false;
            int LotOffSet = 7;
            bool isGS1Print = false;
            bool isTOMSBarcodeFormat = false;
            bool isSterile = false;
            bool isComment2 = false;
            bool isSterileIcon = false;
            bool isShortGIAI = false;
            bool isOperator = false;
            bool showCounters = false;
            bool isDescriptionLimit = false;
            bool isPackLotLimit = false;
            bool isPackSiteLimit = false;
            bool isPackSiteContact = false;
            bool isComment = false;
            bool isDescriptionShifted = false;
            bool isPackSiteShifted = false;
            bool isDescriptionNotShifted = false;
            bool isCostCentreLimit = false;
            bool isLocationShifted = false;
            bool isCodeLimit = false;
            bool isPackOperatorLimit = false;
            bool isDontPrintGenericSterileLabel = false;
            bool isAdditionalLabelingA = false;
            bool isSterileAdjustment2 = false;

            // Names must match exactly. For example, SSD_ML_379B_DM_LDLIS shares the LDLI flags
            // but keeps eight trailing GIAI characters, and SSD_ML_379_LDHB_EPIC changes its flags
            // inside the shared case.
            switch (reportName)
            {
                // LD gets comment merging with a calculated comment font, shifted site text,
                // location and cost centre fonts, and GIAI encoding. Its description font is
                // calculated because isDescriptionLimit stays false.
                case "SSD_ML_379B_DM_LD":
                    isComment = true;
                    isPackSiteShifted = true;
                    isDescriptionNotShifted = true;
                    isCostCentreLimit = true;
                    isLocationShifted = true;
                    isGIAIorTID = true;
                    break;
                // GIAI_LDFA is like LD but without cost centre sizing or comment merging. Its
                // additional labelling affects the sterile icon.
                case "SSD_ML_379B_DM_GIAI_LDFA":
                    isComment = true;
                    isPackSiteShifted = true;
                    isLocationShifted = true;
                    isGIAIorTID = true;
                    isAdditionalLabelingA = true;
                    break;
                case "SSD_ML_379B_DM_LDLI":
                case "SSD_ML_379B_DM_LDLIS":
                    isComment = true;
                    isPackSiteShifted = true;
                    isDescriptionNotShifted = true;
                    isCostCentreLimit = true;
                    isLocationShifted = true;
                    isGIAIorTID = true;
                    isAdditionalLabelingA = true;
                    if (reportName == "SSD_ML_379B_DM_LDLIS")
                    {
                        LotOffSet = 8;
                    }
                    break;
                // The LB266 layouts size the description, the text below it, the site and the
                // location. They use the default barcode path because no GIAI flag is set.
                case "SSD_ML_LB266_DM_Hosp":
                case "SSD_ML_LB266_DM_Hub":
                    isComment = true;
                    isPackSiteShifted = true;
                    isLocationShifted = true;
                    isDescriptionShifted = true;
                    break;
                // LB268 also sizes the code text under the barcode from BarcodeValue.
                case "SSD_ML_LB268_DM_1":
                    isComment = true;
                    isPackSiteShifted = true;
                    isCodeLimit = true;
                    isDescriptionShifted = true;
                    isLocationShifted = true;
                    break;
                // The 379 GIAI layouts pass widths for the description, the encoded value and the
                // site address.
                case "SSD_ML_379_GIAI":
                case "SSD_ML_379_GIAI_SWP":
                case "ALT_SSD_ML_379_GIAI":
                    isGIAIorTID = true;
                    isDescriptionLimit = true;
                    isPackLotLimit = true;
                    isPackSiteLimit = true;
                    break;
                // The WC variant also merges comments and passes CommentLength.
                case "SSD_ML_379_GIAI_WC":
                    isGIAIorTID = true;
                    isDescriptionLimit = true;
                    isPackLotLimit = true;
                    isPackSiteLimit = true;
                    showCounters = true;
                    break;
                // The LB085 layouts add the site contact line to CurrentProvider. Variant _3 also
                // passes HideSteamMessage, and _2 has no additional labelling.
                case "SSD_ML_LB085_DM":
                    isDescriptionLimit = true;
                    isPackSiteLimit = true;
                    isGIAIorTID = true;
                    isPackSiteContact = true;
                    isAdditionalLabelingA = true;
                    break;
                case "SSD_ML_LB085_DM_3":
                    isDescriptionLimit = true;
                    isPackSiteLimit = true;
                    isGIAIorTID = true;
                    isPackSiteContact = true;
                    isAdditionalLabelingA = true;
                    isSterileAdjustment2 = true;
                    break;
                case "SSD_ML_LB085_DM_2":
                    isDescriptionLimit = true;
                    isPackSiteLimit = true;
                    isGIAIorTID = true;
                    isPackSiteContact = true;
                    break;
                // Counter layouts get the description width, merged comments with CommentLength,
                // and the site address width. They use the default barcode path, which is rotated
                // for linear styles.
                case "SSD_ML_379_WS":
                case "SSD_ML_379_SIWC":
                case "SSD_ML_379_SIWC_WF":
                case "SSD_ML_379_WSSP":
                case "ALT_SSD_ML_379_WS":
                case "ALT_SSD_ML_379_SIWC":
                case "SSD_ML_379_DM_WS":
                case "SSD_ML_379_DM_WS_2":
                case "SSD_ML_379_DM_WS_4":
                    isDescriptionLimit = true;
                    showCounters = true;
                    isPackSiteLimit = true;
                    break;
                // WS_GIAI prints the GIAI trimmed to its last seven characters.
                case "SSD_ML_379_WS_GIAI":
                    isDescriptionLimit = true;
                    showCounters = true;
                    isPackSiteLimit = true;
                    isShortGIAI = true;
                    break;
                // The NS layouts suppress the generic sterile label and, through additional
                // labelling, the method icon as well.
                case "SSD_ML_379_NS":
                case "ALT_SSD_ML_379_NS":
                    isDescriptionLimit = true;
                    showCounters = true;
                    isPackSiteLimit = true;
                    isAdditionalLabelingA = true;
                    isDontPrintGenericSterileLabel = true;
                    break;
                // The plain SI and LD layouts pass only the description and site address widths.
                case "SSD_ML_379_SI":
                case "SSD_ML_379_LD":
                case "ALT_SSD_ML_379_LD":
                case "ALT_SSD_ML_379_SI":
                    isDescriptionLimit = true;
                    isPackSiteLimit = true;
                    break;
                // 993_LD merges comments but sets no comment size parameter.
                case "SSD_ML_993_LD":
                    isDescriptionLimit = true;
                    isPackSiteLimit = true;
                    isOperator = true;
                    break;
                // The LDHB layouts add a second unrotated image. EPIC also adds a third barcode
                // from the unique code and drops the counters, so its comments are not merged.
                case "SSD_ML_379_LDHB":
                case "SSD_ML_379_LDHBWC":
                case "SSD_ML_379_LDHBQC":
                case "SSD_ML_379_LDVBD":
                case "SSD_ML_379_LDHB_EPIC":
                case "ALT_SSD_ML_379_LDHB":
                case "ALT_SSD_ML_379_LDHBWC":
                    isDescriptionLimit = true;
                    showCounters = true;
                    isSterile = true;
                    isPackSiteLimit = true;
                    isAdditionalLabelingA = true;
                    if (reportName == "SSD_ML_379_LDHB_EPIC")
                    {
                        isSterileIcon = true;
                        showCounters = false;
                    }
                    break;
                // The 378 WFA layouts get the second sterile image and the site width, but no
                // description width.
                case "SSD_ML_378_WFA":
                case "ALT_SSD_ML_378_WFA":
                    isSterile = true;
                    isPackSiteLimit = true;
                    isAdditionalLabelingA = true;
                    break;
                case "SSD_ML_378_LDWFA":
                case "SSD_ML_378_LDWFAT":
                    isSterile = true;
                    isPackSiteLimit = true;
                    isComment = true;
                    isAdditionalLabelingA = true;
                    break;
                // The LDWFAG variants encode the GIAI and get a calculated description font.
                case "SSD_ML_378_LDWFAG":
                case "SSD_ML_378_DM_LDWFAG":
                    isSterile = true;
                    isGIAIorTID = true;
                    isPackSiteLimit = true;
                    isComment = true;
                    isAdditionalLabelingA = true;
                    break;
                case "SSD_ML_378_WA":
                case "ALT_SSD_ML_378_WA":
                    isPackSiteLimit = true;
                    isAdditionalLabelingA = true;
                    break;
                // The TOMS main label uses the identification code image, the description and site
                // widths, and additional labelling, with the generic sterile label suppressed.
                case "SSD_ML_379_DM_TOMS":
                    isTOMSBarcodeFormat = true;
                    isDescriptionLimit = true;
                    isPackSiteLimit = true;
                    isAdditionalLabelingA = true;
                    isDontPrintGenericSterileLabel = true;
                    break;
                // The GS1 layouts draw a 2D code with one GS1 element per line.
                case "SSD_ML_379_DM_WSGS1":
                case "SSD_ML_379_DM_GS1":
                case "SSD_ML_379_DM_GS1_WS_1":
                    isDescriptionLimit = true;
                    showCounters = true;
                    isPackSiteLimit = true;
                    isGS1Print = true;
                    break;
                // C_GIAI_LD uses GIAI encoding, passes the encoded value's width, and gets a 2D
                // Barcode2 of the final value.
                case "SSD_ML_379_C_GIAI_LD":
                    isDescriptionLimit = true;
                    showCounters = true;
                    isPackSiteLimit = true;
                    isPackLotLimit = true;
                    isGIAIorTID = true;
                    isSterile = true;
                    isComment2 = true;
                    break;
                // These names set no flags, so they behave like unlisted names.
                case "SSD_ML_378_TP":
                case "SSD_ML_378_WS":
                case "ALT_SSD_ML_378_TP":
                case "ALT_SSD_ML_378_WS":
                    break;
            }

            // For main labels, the user texts, footer texts and CE number are always copied from
            // settings, whatever the visibility flags say.
            dataClone.UserDefinedText1 = SettingService.GetStringSetting(SettingEnum.UserDefinedText1);
            dataClone.UserDefinedText2 = SettingService.GetStringSetting(SettingEnum.UserDefinedText2);
            dataClone.LabelText1 = SettingService.GetStringSetting(SettingEnum.LabelText1);
            dataClone.LabelText2 = SettingService.GetStringSetting(SettingEnum.LabelText2);
            dataClone.CENumber = SettingService.GetStringSetting(SettingEnum.CESecondLine);

            // Visibility is worked out without the checklist fields. Its HideSterileLabel and
            // HideSterilisationMethod decide the sterile images further down, and the whole object
            // is bound as Displays.
            PrintingVisibilityDTO printingVisibilityDTO = GetPrintingVisibility(dataClone, false);

            if (dataClone.ShowCEMark)
            {
                // check if the CE number has value by getting CENumber from setting
                dataClone.CENumber = SettingService.GetStringSetting(SettingEnum.CESecondLine);
            }

            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }

            // Default code values: T100 with lot 7 gives BarcodeValue T10000007, with DisplayCode
            // and DisplayMiddle holding T100 and DisplayEnd 00007.
            dataClone.DisplayCode = dataClone.DisplayMiddle = dataClone.UniqueCode;
            dataClone.DisplayEnd = dataClone.Lot.ToString("00000");
            dataClone.BarcodeValue = dataClone.UniqueCode + dataClone.DisplayEnd;

            // Looked up once here and reused by every image branch below that checks the style.
            BarcodeTypeEnum barcodeStyle = GetBarcodeStyle(reportName);

            // TOMS always fills the prefixed text fields, but makes an image only when
            // IdentificationCode is set. Otherwise Barcode keeps its cloned value and BarcodeValue
            // stays the default code.
            if (isTOMSBarcodeFormat)
            {
                // populate fields for GS1 barcode
                if (!string.IsNullOrEmpty(dataClone.IdentificationCode))
                {
                    dataClone.BarcodeValue = dataClone.IdentificationCode;

                    Image barcodeImage = BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, false, false);

                    MemoryStream barcodeImageStream = new MemoryStream();
                    barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                    dataClone.Barcode = barcodeImageStream.ToArray();
                }

                dataClone.TOMSSiteCode = "(01)" + dataClone.SiteGIAICode;
                dataClone.TOMSExpiryDate = "(17)" + (dataClone.ExpiresDate.HasValue ? dataClone.ExpiresDate.Value.ToString("yyMMdd") : "000000");
                dataClone.TOMSUniqueCode = "(10)" + dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                dataClone.TOMSGIAICode = "(240)" + dataClone.GIAI;

                // IdentificationCodeLength is the code's measured width, or 0 when it is empty.
                int identificationCodeLengthValue = CalculateStringLength(dataClone.IdentificationCode);
                SetParameter(controlledReport, "IdentificationCodeLength", identificationCodeLengthValue.ToString());
            }
            else if (isGS1Print)
            {
                // The GS1 path always draws a 2D code. hasGS1 is passed for both boolean
                // arguments, so the GS1 print code and the fallback codes are drawn with different
                // options.
                bool hasGS1 = false;

                if (!string.IsNullOrEmpty(dataClone.GS1PrintCode))
                {
                    // It is a GS1 barcode
                    hasGS1 = true;
                    dataClone.BarcodeValue = dataClone.GS1PrintCode;
                    dataClone.DisplayCode = dataClone.GS1CodeFormatted;

                    // Each bracketed element goes on its own line: (11)AA(22)BB gives (11)AA, a
                    // line break, then (22)BB.
                    string[] splitCode = dataClone.GS1CodeFormatted.Split("(".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    StringBuilder formattedSB = new StringBuilder(64);

                    for (int indexer = 0; indexer < splitCode.Length; indexer++)
                    {
                        if (indexer == 0)
                        {
                            formattedSB.Append("(" + splitCode[indexer]);
                        }
                        else
                        {
                            formattedSB.Append(Environment.NewLine + "(" + splitCode[indexer]);
                        }
                    }
                    dataClone.DisplayStart = formattedSB.ToString();
                }
                else if (string.IsNullOrEmpty(dataClone.GIAI))
                {
                    // Without a GS1 code or GIAI, the barcode, display code and display start all
                    // hold the unique code plus lot.
                    dataClone.BarcodeValue = dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                    dataClone.DisplayCode = dataClone.BarcodeValue;
                    dataClone.DisplayStart = dataClone.BarcodeValue;
                }
                else
                {
                    // With a GIAI, the display start puts the lot on a second line, while the
                    // encoded value runs the two together.
                    dataClone.BarcodeValue = dataClone.GIAI + dataClone.Lot.ToString("00000");
                    dataClone.DisplayCode = dataClone.BarcodeValue;
                    dataClone.DisplayStart = dataClone.GIAI + Environment.NewLine + dataClone.Lot.ToString("00000");
                }

                Image barcodeImage = BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, hasGS1, hasGS1);
                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dataClone.Barcode = barcodeImageStream.ToArray();
            }
            else if (isGIAIorTID)
            {
                // GIAI layouts encode the GIAI plus lot whenever a GIAI exists; the flyer sheet
                // also requires a loan pack or the setting. The split uses LotOffSet as in the
                // flyer sheet.
                if (!string.IsNullOrEmpty(dataClone.GIAI))
                {
                    if (dataClone.GIAI.Length > LotOffSet)
                    {
                        dataClone.DisplayMiddle = dataClone.GIAI.Substring(dataClone.GIAI.Length - LotOffSet);
                        dataClone.DisplayStart = dataClone.GIAI.Substring(0, dataClone.GIAI.Length - LotOffSet);
                    }

                    dataClone.BarcodeValue = dataClone.GIAI + dataClone.DisplayEnd;
                    dataClone.DisplayCode = dataClone.GIAI;
                }

                // The style chooses between 2D and linear images. Unlike the default path, the
                // linear image here is not rotated.
                Image barcodeImage = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, false, false)
                    : BarcodeService.MakeBarcodeImage(dataClone.BarcodeValue, 1, 25, false);

                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dataClone.Barcode = barcodeImageStream.ToArray();
            }
            else
            {
                Image barcodeImage;
                // For linear styles, the default path turns the image with Rotate90FlipX (a
                // quarter turn clockwise, then a horizontal flip) before saving. 2D images are
                // saved as drawn.
                if (barcodeStyle == BarcodeTypeEnum.DataMatrix)
                {
                    barcodeImage = BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, false, false);
                }
                else
                {
                    barcodeImage = BarcodeService.MakeBarcodeImage(dataClone.BarcodeValue, 1, 40, false);
                    barcodeImage.RotateFlip(RotateFlipType.Rotate90FlipX);
                }

                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dataClone.Barcode = barcodeImageStream.ToArray();

                // Sterile layouts on this path get a second, unrotated image of the same value in
                // Barcode2.
                if (isSterile)
                {
                    Image barcodeImage2 = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, false, false)
                        : BarcodeService.MakeBarcodeImage(dataClone.BarcodeValue, 1, 40, false);

                    MemoryStream barcodeImage2Stream = new MemoryStream();
                    barcodeImage2.Save(barcodeImage2Stream, ImageFormat.Png);
                    dataClone.Barcode2 = barcodeImage2Stream.ToArray();
                }
            }

            // C_GIAI_LD sets Barcode2 to a 2D image of the final BarcodeValue, so it includes the
            // GIAI when one was applied. The EPIC layout instead gets Barcode3 from the unique
            // code without a lot.
            if (isComment2)
            {
                dataClone.Barcode2Value = dataClone.BarcodeValue;
                Image barcodeImage2 = BarcodeService.Make2DBarcodeImage(dataClone.Barcode2Value, false, false);
                MemoryStream barcodeImage2Stream = new MemoryStream();
                barcodeImage2.Save(barcodeImage2Stream, ImageFormat.Png);
                dataClone.Barcode2 = barcodeImage2Stream.ToArray();
            }
            else if (isSterileIcon)
            {
                dataClone.Barcode3Value = dataClone.UniqueCode;
                Image barcodeImage3 = BarcodeService.Make2DBarcodeImage(dataClone.Barcode3Value, false, false);
                MemoryStream barcodeImage3Stream = new MemoryStream();
                barcodeImage3.Save(barcodeImage3Stream, ImageFormat.Png);
                dataClone.Barcode3 = barcodeImage3Stream.ToArray();
            }

            // Shorten the GIAI to the last characters
            if (isShortGIAI && !string.IsNullOrWhiteSpace(dataClone.GIAI))
            {
                // Trimming happens after every image is made, so only the printed GIAI text is
                // shortened: with LotOffSet 7, ABCDEFGHIJ becomes DEFGHIJ.
                if (dataClone.GIAI.Length > LotOffSet)
                {
                    dataClone.GIAI = dataClone.GIAI.Substring(dataClone.GIAI.Length - LotOffSet);
                }
            }


            // The generic sterile label prints unless the template suppresses it or the visibility
            // settings hide it. GetSterileIcon gives null for methods with no image.
            if (!isDontPrintGenericSterileLabel && !printingVisibilityDTO.HideSterileLabel)
            {
                // Only add in if not forced or setting is specified to not hide the Generic Sterile Label
                dataClone.SterileLabel = GetSterileIcon(dataClone.PackSterileMethod, false);
            }

            // The method icon is added for templates without the additional labelling block. On
            // templates that do have it, the icon is added only when the sterile label is hidden
            // but not forcibly suppressed, so the icon stands in for the label. In both cases
            // HideSterilisationMethod can still suppress it.
            if (!isAdditionalLabelingA || (!isDontPrintGenericSterileLabel && printingVisibilityDTO.HideSterileLabel))
            {
                // Only add in if not forced or setting is specified to not hide the Sterilisation method
                if (!printingVisibilityDTO.HideSterilisationMethod)
                    dataClone.SterileIcon = GetSterileIcon(dataClone.PackSterileMethod, true);
            }
            controlledReport.EnableExternalImages = true;

            // When non-empty, the cost centre level setting must name a TransferPointLevelEnum
            // member, or Enum.Parse throws. Level1 and Level2 copy the matching level name; any
            // other member leaves DefaultTransferPointCostCentre as cloned.
            string transferPointLevel = SettingService.GetStringSetting(SettingEnum.CostCentreLevel);

            if (!string.IsNullOrEmpty(transferPointLevel))
            {
                TransferPointLevelEnum transferPointLevelEnum = (TransferPointLevelEnum)Enum.Parse(typeof(TransferPointLevelEnum), transferPointLevel);

                switch (transferPointLevelEnum)
                {
                    case TransferPointLevelEnum.Level1:
                        dataClone.DefaultTransferPointCostCentre = dataClone.DefaultTransferPointLevel1;
                        break;
                    case TransferPointLevelEnum.Level2:
                        dataClone.DefaultTransferPointCostCentre = dataClone.DefaultTransferPointLevel2;
                        break;
                }
            }

            // Process the comment...
            if (showCounters | isDescriptionNotShifted | isOperator)
            {
                // Counter, not-shifted and operator layouts merge the label-flagged comments into
                // Comment1, as the flyer sheet does. Operator layouts stop there, counter layouts
                // pass the comment width, and the rest get a calculated comment font.
                string supplementaryText = string.Empty;
                if (dataClone.ShowOnLabelComment1)
                {
                    supplementaryText = dataClone.Comment1;
                }
                if (dataClone.ShowOnLabelComment2)
                {
                    if (string.IsNullOrEmpty(supplementaryText))
                        supplementaryText = dataClone.Comment2;
                    else
                        supplementaryText = supplementaryText + Environment.NewLine + dataClone.Comment2;
                }
                dataClone.Comment1 = supplementaryText;

                if (!isOperator)
                {
                    // set our visibility on height for the additional Comment size.
                    // Adjust the comments

                    // Note: Long comments (for the tray list) currently is 100% win32 length output
                    if (showCounters)
                    {
                        int commentLengthValue = CalculateStringLength(dataClone.Comment1);
                        SetParameter(controlledReport, "CommentLength", commentLengthValue.ToString());
                    }
                    else
                    {
                        string valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CommentFont, dataClone.Comment1);
                        SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CommentFont.ToString(), valueToUse);
                    }
                }
            }

            // The description width takes precedence over the calculated font, so a template with
            // both flags gets only the width.
            if (isDescriptionLimit)
            {
                int descriptionLengthValue = CalculateStringLength(dataClone.Description);
                SetParameter(controlledReport, "DescriptionLength", descriptionLengthValue.ToString());
            }
            else if (isComment)
            {
                // Adjust the description
                string valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont, dataClone.Description);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont.ToString(), valueToUse);

                // Shifted layouts also size the text under the description from the description's
                // own width.
                if (isDescriptionShifted)
                {
                    // Adjust the below Pack site location and Code...
                    valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionLowerFont, dataClone.Description);
                    SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.DescriptionLowerFont.ToString(), valueToUse);
                }
            }

            // Measures the final encoded value, so a GIAI-based code is measured with its lot
            // suffix.
            if (isPackLotLimit)
            {
                int packLotLengthValue = CalculateStringLength(dataClone.BarcodeValue);
                SetParameter(controlledReport, "BarcodeLength", packLotLengthValue.ToString());
            }

            if (isCodeLimit)
            {
                // Adjust the mode Bottom Code
                string valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CodeFont, dataClone.BarcodeValue);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CodeFont.ToString(), valueToUse);
            }

            if (isLocationShifted)
            {
                // Adjust the location
                string valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.TransferPointFont, dataClone.DefaultTransferPoint);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.TransferPointFont.ToString(), valueToUse);
            }

            if (isCostCentreLimit)
            {
                // Adjust the Cost Centre
                string valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CostCentreFont, dataClone.DefaultTransferPointCostCentre);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CostCentreFont.ToString(), valueToUse);
            }

            // Site layouts fold the contact line (where flagged) and the address into
            // CurrentProvider on separate lines. The limit path measures the address alone, while
            // the shifted path sizes its font from the whole combined text.
            if (isPackSiteLimit)
            {
                if (isPackSiteContact)
                {
                    dataClone.CurrentProvider = dataClone.CurrentProvider + Environment.NewLine + dataClone.CurrentProviderContact + Environment.NewLine + dataClone.CurrentProviderAddress;
                }
                else
                {
                    dataClone.CurrentProvider = dataClone.CurrentProvider + Environment.NewLine + dataClone.CurrentProviderAddress;
                }

                int locationDescriptionLengthValue = CalculateStringLength(dataClone.CurrentProviderAddress);
                SetParameter(controlledReport, "SiteAddressLength", locationDescriptionLengthValue.ToString());
            }
            else if (isPackSiteShifted)
            {
                if (isPackSiteContact)
                {
                    dataClone.CurrentProvider = dataClone.CurrentProvider + Environment.NewLine + dataClone.CurrentProviderContact + Environment.NewLine + dataClone.CurrentProviderAddress;
                }
                else
                {
                    dataClone.CurrentProvider = dataClone.CurrentProvider + Environment.NewLine + dataClone.CurrentProviderAddress;
                }

                string valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.SiteAddressFont, dataClone.CurrentProvider);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.SiteAddressFont.ToString(), valueToUse);
            }

            if (isPackOperatorLimit)
            {
                string valueToUse = CalculateMainLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.OperatorFont, dataClone.PackedBy);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.OperatorFont.ToString(), valueToUse);
            }

            // Set the Sterilisation Shows the Steam message
            if (isSterileAdjustment2)
            {
                // Should only show exist for steam process types.
                bool hideSteamMessage = (dataClone.PackSterileMethod != LookupNameEnum.LTS_SteamAutoclave_WithoutAdditive);
                // HideSteamMessage is True for every method except
                // LTS_SteamAutoclave_WithoutAdditive.
                SetParameter(controlledReport, "HideSteamMessage", hideSteamMessage.ToString());
            }

            // Both data sets are bound after every field is final, and each holds a single row.
            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            List<PrintingVisibilityDTO> printingVisiblityDTO = new List<PrintingVisibilityDTO>();
            printingVisiblityDTO.Add(printingVisibilityDTO);
            BindDataSource(controlledReport, "Displays", printingVisiblityDTO);

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Secondary Label
        /// Otherwise use the deafult.
        /// </summary>
        /// <param name="isLoanPack">Pack is Loan Pack</param>
        /// <returns>The Name</returns>
        public string GetSecondaryLabelName(bool isLoanPack = false)
        {
            // A loan pack uses the loan secondary setting when it is non-empty. Otherwise the
            // workstation's secondary label wins, and then the secondary label setting.
            string name = null;

            if (isLoanPack)
            {
                name = SettingService.GetStringSetting(SettingEnum.ReportNameForLoanSecondaryLabel);
            }

            if (string.IsNullOrEmpty(name))
            {
                // 1. Workstation
                // 2. Config Setting
                if (!string.IsNullOrWhiteSpace(AuthorizationService.WorkstationSecondaryLabel))
                {
                    name = AuthorizationService.WorkstationSecondaryLabel;
                }
                else
                {
                    name = SettingService.GetStringSetting(SettingEnum.ReportNameForSecondaryLabel);
                }
            }
            return name;
        }

        /// <summary>
        /// Generate the Secondary Label Report  with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns>The new Secondary Label Report</returns>
        public LocalReportDataViewModel GenerateSecondaryLabel(
            MainLabelDataSourceDTO data,
            string reportName = null,
            int? lotNumber = null)
        {
            // Maximum stock rows per template: 9 by default, 8 for SSD_SL_379_GIAI and 6 for
            // SSD_SL_LB085.
            int maxItemsMainLabel = 9;
            int maxItemsGIAI = 8;
            int maxItemsLB085 = 6;
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetSecondaryLabelName(data.IsLoanPack);
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }

            bool isItemsThresholdFont = false;
            int maxItems = maxItemsMainLabel;

            switch (reportName)
            {
                case "SSD_SL_379_GIAI":
                    isItemsThresholdFont = true;
                    maxItems = maxItemsGIAI;
                    break;
                case "SSD_SL_LB085":
                    isItemsThresholdFont = true;
                    maxItems = maxItemsLB085;
                    break;
            }

            // Calculate how many pack items can be displayed before creating sub set
            int packItemCount = dataClone.Items.FindAll(pi => pi.LineType == PackItemLineTypeEnum.StockItem).Count;
            // Items are cut to stock lines only, keeping the first maxItems in their existing
            // order, so 12 stock lines on the LB085 layout leave 6. Non-stock lines are dropped in
            // either case.
            if (packItemCount > maxItems)
            {
                dataClone.Items = dataClone.Items.FindAll(pi => pi.LineType == PackItemLineTypeEnum.StockItem).GetRange(0, maxItems);
            }
            else
            {
                dataClone.Items = dataClone.Items.FindAll(pi => pi.LineType == PackItemLineTypeEnum.StockItem).GetRange(0, packItemCount);
            }

            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }
            // Code values are rebuilt after the lot override. Only the two threshold layouts
            // switch to the GIAI when one is present.
            dataClone.BarcodeValue = dataClone.UniqueCode + dataClone.Lot.ToString("00000");
            dataClone.DisplayCode = dataClone.UniqueCode;

            // Threshold layouts save the image upright. Other layouts rotate it with Rotate90FlipX
            // before saving, whichever style was drawn.
            if (isItemsThresholdFont)
            {
                if (!string.IsNullOrEmpty(dataClone.GIAI))
                {
                    // Not GS1 barcode
                    dataClone.BarcodeValue = dataClone.GIAI + dataClone.Lot.ToString("00000");
                    dataClone.DisplayCode = dataClone.GIAI;
                }

                BarcodeTypeEnum barcodeStyle = GetBarcodeStyle(reportName);
                Image barcodeImage = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, false, false)
                    : BarcodeService.MakeBarcodeImage(dataClone.BarcodeValue, 1, 25, false);

                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dataClone.Barcode = barcodeImageStream.ToArray();
            }
            else
            {
                // Set the new barcode
                BarcodeTypeEnum barcodeStyle = GetBarcodeStyle(reportName);
                Image barcodeImage = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(dataClone.BarcodeValue, false, false)
                    : BarcodeService.MakeBarcodeImage(dataClone.BarcodeValue, 1, 25, false);

                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.RotateFlip(RotateFlipType.Rotate90FlipX);
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dataClone.Barcode = barcodeImageStream.ToArray();
            }

            // Process the comment...
            string supplementaryText = string.Empty;
            // Comments are merged as elsewhere, and the merged text's width is always passed as
            // CommentLength, even when it is empty.
            if (dataClone.ShowOnLabelComment1)
            {
                supplementaryText = dataClone.Comment1;
            }
            if (dataClone.ShowOnLabelComment2)
            {
                if (string.IsNullOrEmpty(supplementaryText))
                    supplementaryText = dataClone.Comment2;
                else
                    supplementaryText = supplementaryText + Environment.NewLine + dataClone.Comment2;
            }
            dataClone.Comment1 = supplementaryText;

            // set our visibility on height for the additional Comment size.
            // Adjust the comments
            // Note: Long comments (for the tray list) currently is 100% win32 length output
            int commentLengthValue = CalculateStringLength(dataClone.Comment1);
            SetParameter(controlledReport, "CommentLength", commentLengthValue.ToString());

            int descriptionLengthValue = CalculateStringLength(dataClone.Description);
            SetParameter(controlledReport, "DescriptionLength", descriptionLengthValue.ToString());

            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            // PackItem binds the truncated list, so the label never lists more than maxItems rows.
            BindDataSource(controlledReport, "PackItem", dataClone.Items);

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Free Format Label 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetFreeFormatLabelName()
        {
            return SettingService.GetStringSetting(SettingEnum.ReportNameForFreeFormatLabel);
        }

        /// <summary>
        /// Generate the Free Format Label report with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns>The new Free Format Label Report</returns>
        public LocalReportDataViewModel GenerateFreeFormatLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetFreeFormatLabelName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            bool isLoadEnvelopeLarge = false;
            bool isDisplayBarcode = false;
            bool isDisplayCodeCalculation = false;
            // Only SSD_FFL_LB266 gets the lot-suffixed display code and the calculated fonts.
            // Every other template shows the plain GIAI or unique code and gets width parameters
            // instead.
            if (reportName == "SSD_FFL_LB266")
            {
                isLoadEnvelopeLarge = true;
                isDisplayBarcode = true;
                isDisplayCodeCalculation = true;
            }


            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }

            if (isDisplayBarcode)
            {
                // Not GS1 barcode
                if (!string.IsNullOrEmpty(dataClone.GIAI))
                {
                    // Example: GIAI G1 with lot 3 gives G100003.
                    dataClone.DisplayCode = dataClone.GIAI + dataClone.Lot.ToString("00000");
                }
                else
                {
                    dataClone.DisplayCode = dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                }
            }
            else
            {
                // Inventory Print
                // This is the GIAI if the user has typed it in.
                dataClone.DisplayCode = dataClone.UniqueCode;

                if (!string.IsNullOrEmpty(dataClone.GIAI))
                {
                    dataClone.DisplayCode = dataClone.GIAI;
                }
            }

            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            if (isDisplayCodeCalculation)
            {
                // Adjust the Font For the Barcode....
                string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CodeFont, dataClone.DisplayCode);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CodeFont.ToString(), valueToUse);
            }

            if (isLoadEnvelopeLarge)
            {
                // Load Envelope template Description...
                string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont, dataClone.Description);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont.ToString(), valueToUse);
            }
            else
            {
                // Set visibility & description limitation
                int commentLengthValue = CalculateStringLength(dataClone.FreeFormatLabel);
                // CommentLength measures the free-format label text rather than the pack comments.
                SetParameter(controlledReport, "CommentLength", commentLengthValue.ToString());

                int descriptionLengthValue = CalculateStringLength(dataClone.Description);
                SetParameter(controlledReport, "DescriptionLength", descriptionLengthValue.ToString());
            }

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Heavy Label 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetHeavyLabelName()
        {
            return SettingService.GetStringSetting(SettingEnum.ReportNameForHeavyLabel);
        }

        /// <summary>
        /// Generate the Heavy Label report with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns>The new Heavy Label Report</returns>
        public LocalReportDataViewModel GenerateHeavyLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetHeavyLabelName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            bool isLoadEnvelopeLarge = false;
            bool isDisplayBarcode = false;
            bool isDisplayCodeCalculation = false;
            // Only SSD_HL_LB266 changes DisplayCode. Other heavy label templates print DisplayCode
            // as it came in the clone and get no parameters.
            if (reportName == "SSD_HL_LB266")
            {
                isLoadEnvelopeLarge = true;
                isDisplayBarcode = true;
                isDisplayCodeCalculation = true;
            }

            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }

            if (isDisplayBarcode)
            {
                // Not GS1 barcode
                if (!string.IsNullOrEmpty(dataClone.GIAI))
                {
                    dataClone.DisplayCode = dataClone.GIAI + dataClone.Lot.ToString("00000");
                }
                else
                {
                    dataClone.DisplayCode = dataClone.UniqueCode + dataClone.Lot.ToString("00000");
                }
            }

            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            if (isLoadEnvelopeLarge)
            {
                string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont, dataClone.Description);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont.ToString(), valueToUse);
            }

            if (isDisplayCodeCalculation)
            {
                // Adjust the Font For the Barcode....
                string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CodeFont, dataClone.DisplayCode);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CodeFont.ToString(), valueToUse);
            }

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Priority Label 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetPriorityLabelName()
        {
            return SettingService.GetStringSetting(SettingEnum.ReportNameForPriorityLabel);
        }

        /// <summary>
        /// Generate the Priority Label report with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns>The new Priority Label Report</returns>
        public LocalReportDataViewModel GeneratePriorityLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetPriorityLabelName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            bool isFormat3Height = false;
            bool isFormat3Height2 = false;
            // Starts true and no case sets it false, so every priority template appends the lot,
            // and G1 with lot 3 prints G100003.
            bool isDisplayCodeCalculation = true;
            bool isLoadEnvelopeLarge = false;

            switch (reportName)
            {
                case "SSD_PL_378":
                    isFormat3Height = true;
                    isFormat3Height2 = true;
                    break;
                case "SSD_PL_LB266":
                    isFormat3Height = true;
                    isDisplayCodeCalculation = true;
                    isLoadEnvelopeLarge = true;
                    break;
            }

            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }

            // We start with the GIAI
            if (!string.IsNullOrEmpty(dataClone.GIAI))
            {
                // Not GS1 barcode
                dataClone.DisplayCode = dataClone.GIAI;
            }
            else
            {
                // Inventory Print
                // This is the GIAI if the user has typed it in.
                dataClone.DisplayCode = dataClone.UniqueCode;
            }

            if (isDisplayCodeCalculation)
            {
                dataClone.DisplayCode = dataClone.DisplayCode + dataClone.Lot.ToString("00000");
            }

            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            // SSD_PL_378 and SSD_PL_LB266 get a calculated description font. All other templates
            // get CommentLength from PriorityComment and DescriptionLength from the description.
            if (isFormat3Height)
            {
                string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont, dataClone.Description);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont.ToString(), valueToUse);
            }
            else
            {
                // Set visibility & description limitation
                // Force in the comment length
                int commentLengthValue = CalculateStringLength(dataClone.PriorityComment);
                SetParameter(controlledReport, "CommentLength", commentLengthValue.ToString());

                int descriptionLengthValue = CalculateStringLength(dataClone.Description);
                SetParameter(controlledReport, "DescriptionLength", descriptionLengthValue.ToString());
            }

            // Only SSD_PL_378 sizes the priority comment font: above a width of 10000 it drops
            // from 12pt to 10pt.
            if (isFormat3Height2)
            {
                string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CommentFont, dataClone.PriorityComment);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CommentFont.ToString(), valueToUse);
            }

            if (isLoadEnvelopeLarge)
            {
                string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CodeFont, dataClone.DisplayCode);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CodeFont.ToString(), valueToUse);
            }

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Missing Item Label 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetMissingItemLabelName()
        {
            return SettingService.GetStringSetting(SettingEnum.ReportNameForMissingItemLabel);
        }

        /// <summary>
        /// Generate the Missing Item Label report with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <param name="lotNumber">an override lot number</param>
        /// <returns>The new Missing Item Label Report</returns>
        public LocalReportDataViewModel GenerateMissingItemLabel(MainLabelDataSourceDTO data, string reportName = null, int? lotNumber = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetMissingItemLabelName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            MainLabelDataSourceDTO dataClone = data.Clone() as MainLabelDataSourceDTO;

            // The defaults allow 15 rows and a 15000 width step. Templates override the row cap or
            // the step, or pick the column list layout.
            int maxMissingItem = 15;
            bool isDisplayCode = false;
            int missingTextCharacters = 15000;
            bool isLoadEnvelopeLarge = false;

            switch (reportName)
            {
                // 378 gets six rows and the column list of pack items.
                case "SSD_MIL_378":
                    maxMissingItem = 6;
                    isDisplayCode = true;
                    break;
                case "SSD_MIL_LB085":
                    maxMissingItem = 10;
                    break;
                // B_L gets twelve rows and a 6000 width step, measured against the short reason
                // text.
                case "SSD_MIL_379_B_L":
                    maxMissingItem = 12;
                    missingTextCharacters = 6000;
                    break;
                case "SSD_MIL_379":
                    isDisplayCode = true;
                    break;
                // LB266 gets the reason list plus a calculated code font.
                case "SSD_MIL_LB266":
                    isLoadEnvelopeLarge = true;
                    break;
            }

            // check for override lot number
            if (lotNumber != null)
            {
                dataClone.Lot = lotNumber.Value;
            }

            // Setup our basic item
            if (!string.IsNullOrEmpty(dataClone.GIAI))
            {
                dataClone.DisplayCode = dataClone.GIAI + dataClone.Lot.ToString("00000");
            }
            else
            {
                dataClone.DisplayCode = dataClone.UniqueCode + dataClone.Lot.ToString("00000");
            }

            // This settings affects the missing item calcation...
            bool missingItemShiftedSlightly = SettingService.GetBooleanSetting(SettingEnum.ShowMissingItemsExtraSpace);
            // Counts stock lines with something missing, whatever their reasons are.
            int consolidateMissingItemCount = dataClone.Items.FindAll(pi => pi.LineType == PackItemLineTypeEnum.StockItem && pi.MissingQuantity > 0).Count;

            // vsFlipCount stays effectively unlimited unless ShowMissingItemsExtraSpace is off and
            // more lines are missing than the cap. In that case both the line count and the flip
            // count are cut to the cap.
            int vsFlipCount = int.MaxValue;
            if (!missingItemShiftedSlightly && consolidateMissingItemCount > maxMissingItem)
            {
                // Reset the max count to maxMissingItem
                consolidateMissingItemCount = maxMissingItem;
                vsFlipCount = maxMissingItem;
            }

            // The 378 and 379 layouts list the pack items themselves, prefixing reason letters and
            // storing a column number in Quantity. The other layouts list one
            // LabelMissingItemModel per non-pending reason.
            if (isDisplayCode)
            {
                List<MainLabelPackItemDTO> missingItemList = new List<MainLabelPackItemDTO>();

                int currentCount = 0;
                int missingRow = 1;
                int rowCount = 0;

                foreach (MainLabelPackItemDTO packItem in dataClone.Items.Where(pi => pi.LineType == PackItemLineTypeEnum.StockItem && pi.MissingQuantity > 0))
                {
                    // skip anyway SKU not returned
                    // this singular check means for missing stock you can have multiple reasons e.g. 2 damageds
                    if (packItem.MissingReasons != null
                        && packItem.MissingReasons.Count > 0
                        && !packItem.MissingReasons.Any(x => !x.IsPendingReason))
                    {
                        // Items whose reasons are all pending are skipped. An item with an empty
                        // reason list is kept and printed without a prefix.
                        continue;
                    }

                    // artificially break up the tray list into three columns
                    rowCount++;
                    // Rows are counted into columns: once rowCount passes maxMissingItem, the
                    // column number goes up and the count restarts from zero.
                    if (rowCount > maxMissingItem)
                    {
                        rowCount = 0;
                        missingRow++;
                    }

                    // item is NOT returned, has been missing, needs a reason code...
                    if (packItem.MissingReasons.Any(x => !x.IsPendingReason))
                    {
                        // Prefix letters follow the non-pending reasons in order: R, S or M. C is
                        // added when any reason, pending or not, has a concession. A repair and a
                        // missing reason with a concession give (RMC) before the description.
                        // Other reason types add no letter.
                        StringBuilder descriptionSB = new StringBuilder("(");
                        foreach (MainLabelMissingReasonDTO missingReasonDTO in packItem.MissingReasons.Where(x => !x.IsPendingReason))
                        {
                            switch (missingReasonDTO.ReasonType)
                            {
                                case RepairServiceTypeEnum.Repair:
                                    descriptionSB.Append("R");
                                    break;
                                case RepairServiceTypeEnum.Service:
                                    descriptionSB.Append("S");
                                    break;
                                case RepairServiceTypeEnum.Missing:
                                    descriptionSB.Append("M");
                                    break;
                                default:
                                    break;
                            }
                        }

                        // If a concession, which isn't none, add an additional suffix
                        if (packItem.MissingReasons.Any(mr => mr.ConcessionStatus != ConcessionStatusEnum.None))
                        {
                            descriptionSB.Append("C");
                        }

                        descriptionSB.AppendFormat(") {0}", packItem.StockDescription);
                        packItem.StockDescription = descriptionSB.ToString();
                    }

                    // Quantity is reused to carry the column number for the template, overwriting
                    // the item's quantity.
                    packItem.Quantity = missingRow;
                    missingItemList.Add(packItem);
                    currentCount++;
                    // Stops once the capped count is reached. Skipped items do not count towards
                    // it.
                    if (currentCount >= consolidateMissingItemCount)
                        break;
                }

                BindDataSource(controlledReport, "PackItem", missingItemList);
            }
            else
            {
                List<LabelMissingItemModel> missingTrayItems = new List<LabelMissingItemModel>();

                int totalMissingCount = 0;
                foreach (MainLabelPackItemDTO packItem in dataClone.Items.Where(pi => pi.LineType == PackItemLineTypeEnum.StockItem && pi.MissingQuantity > 0 && pi.MissingReasons.Any(x => !x.IsPendingReason)))
                {
                    // for each Missing Item that exists on the pack
                    foreach (MainLabelMissingReasonDTO missingReasonDTO in packItem.MissingReasons.Where(x => !x.IsPendingReason))
                    {
                        LabelMissingItemModel labelMissingItem = new LabelMissingItemModel(packItem.StockDescription, packItem.StockUniqueCode, missingReasonDTO);
                        missingTrayItems.Add(labelMissingItem);

                        // Width scaling applies only when extra space is off. The B_L layout
                        // measures the short reason text against its 6000 step; the others measure
                        // the full reason text against 15000. For example, a width of 13000 on B_L
                        // subtracts 2 from the flip count.
                        if (!missingItemShiftedSlightly)
                        {
                            // Dynamic Scaling for disparity in text output
                            if (reportName == "SSD_MIL_379_B_L")
                            {
                                int descriptionCount = CalculateStringLength(labelMissingItem.DescriptionWithShortReason);

                                if (descriptionCount >= missingTextCharacters)
                                {
                                    // round our description count down, to be our break point.
                                    int descriptionCountAdjustment = descriptionCount / missingTextCharacters;
                                    vsFlipCount -= descriptionCountAdjustment;
                                }
                            }
                            else
                            {
                                int descriptionCount = CalculateStringLength(labelMissingItem.DescriptionWithReason);

                                if (descriptionCount >= missingTextCharacters)
                                {
                                    // round our description count down, to be our break point. IS: 21500 == 1...
                                    int descriptionCountAdjustment = descriptionCount / missingTextCharacters;
                                    vsFlipCount -= descriptionCountAdjustment;
                                }
                            }
                        }

                        totalMissingCount++;
                        // The flip count can shrink during the loop, so rows stop as soon as the
                        // running total reaches it.
                        if (totalMissingCount >= vsFlipCount)
                            break;
                    }

                    // outer break for
                    if (totalMissingCount >= vsFlipCount)
                        break;
                }

                BindDataSource(controlledReport, "MissingItems", missingTrayItems);
            }

            // Adjust the description
            string valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont, dataClone.Description);
            SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont.ToString(), valueToUse);

            if (isLoadEnvelopeLarge)
            {
                // Adjust the Bottom Code
                valueToUse = CalculateAdditionalLabelDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.CodeFont, dataClone.DisplayCode);
                SetParameter(controlledReport, LocalReportDataService.DynamicFontTypeEnum.CodeFont.ToString(), valueToUse);
            }

            List<MainLabelDataSourceDTO> printingList = new List<MainLabelDataSourceDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "Packs", printingList);

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Item Action Label 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetItemActionLabelName()
        {
            return SettingService.GetStringSetting(SettingEnum.ReportNameForItemActionLabel);
        }

        /// <summary>
        /// Generate the Item Action Label report with the Main Data Source
        /// </summary>
        /// <param name="data">Pack Main Label Dto containing all pack/tray information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <returns>The new Item Action Label Report</returns>
        public LocalReportDataViewModel GenerateItemActionLabel(ItemActionLabelDTO data, string reportName = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetItemActionLabelName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            ItemActionLabelDTO dataClone = data.Clone() as ItemActionLabelDTO;

            bool moveGIAI = false;
            bool isLocationNameVisible = false;

            // Four layouts put the GIAI above each description and the location above the reason,
            // each on its own line, when those values are present.
            if (reportName == "SSD_ITAL_378" || reportName == "SSD_ITAL_LB266" || reportName == "SSD_ITAL_379" || reportName == "SSD_ITAL_LB085")
            {
                moveGIAI = true;
                isLocationNameVisible = true;
            }

            if (moveGIAI)
            {
                if (!string.IsNullOrEmpty(dataClone.PackGIAI))
                {
                    dataClone.PackDescription = dataClone.PackGIAI + Environment.NewLine + dataClone.PackDescription;
                }

                if (!string.IsNullOrEmpty(dataClone.StockGIAI))
                {
                    dataClone.StockDescription = dataClone.StockGIAI + Environment.NewLine + dataClone.StockDescription;
                }
            }

            // LocationName is part of reason field
            if (isLocationNameVisible && !string.IsNullOrEmpty(dataClone.LocationName))
            {
                dataClone.Reason = dataClone.LocationName + Environment.NewLine + dataClone.Reason;
            }

            List<ItemActionLabelDTO> printingList = new List<ItemActionLabelDTO>();
            printingList.Add(dataClone);
            BindDataSource(controlledReport, "ItemAction", printingList);

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Barcode Labels 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetBarcodeLabelName()
        {
            // The workstation layout takes precedence over the barcode style. Otherwise the
            // configured style alone chooses the DataMatrix layout, and the BarcodeStyle setting
            // must parse as a BarcodeTypeEnum.
            if (SettingService.GetBooleanSetting(SettingEnum.ShowWorkstationAtBarcodeLabel))
            {
                return "SSD_Barcode_W";
            }
            else if (GetBarcodeStyle() == BarcodeTypeEnum.DataMatrix)
            {
                return "SSD_Barcode_DM";
            }

            return "SSD_Barcodes";
        }

        /// <summary>
        /// Generate the Barcode Labels Report with the Main Data Source
        /// </summary>
        /// <param name="dataList">Print Barcode DTO containing codes to print</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <returns>The new Barcode Labels Report</returns>
        public LocalReportDataViewModel GenerateBarcodeLabels(IEnumerable<PrintBarcodeDTO> dataList, string reportName = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetBarcodeLabelName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Images are written onto the passed DTOs themselves. dataList is enumerated again
            // when the report reads it, so it needs to yield the same objects both times.
            foreach (PrintBarcodeDTO printBarcodeDTO in dataList)
            {
                // Set the new barcode
                Image barcodeImage;
                // The 2D image is chosen by the exact name SSD_Barcode_DM, not by the barcode
                // style lookup used elsewhere. Every other name gets a linear image of the unique
                // code.
                if (reportName == "SSD_Barcode_DM")
                {
                    barcodeImage = BarcodeService.Make2DBarcodeImage(printBarcodeDTO.UniqueCode, false, false);
                }
                else
                {
                    barcodeImage = BarcodeService.MakeBarcodeImage(printBarcodeDTO.UniqueCode, 1, 30, false);
                }
                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                printBarcodeDTO.Barcode = barcodeImageStream.ToArray();
            }

            BindDataSource(controlledReport, "Barcodes", dataList);

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Name Tag Label 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetNameTagLabelName()
        {
            if (GetBarcodeStyle() == BarcodeTypeEnum.DataMatrix)
            {
                return "SSD_DM_NameBadge";
            }

            return "SSD_NameBadge";
        }

        /// <summary>
        /// Row type for the Operators data set: the operator's full name, plus the PNG bytes of a
        /// barcode encoding their username.
        /// </summary>
        public sealed class PrintNameTagModel
        {
            public byte[] OperatorBarcode { get; set; }
            public string FullName { get; set; }
        }

        /// <summary>
        /// Generate the Name Tag report with the Main Data Source
        /// </summary>
        /// <param name="dataList">Operator Header DTO containing details to print</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <returns>The new Name Tag Report</returns>
        public LocalReportDataViewModel GenerateNameTagLabels(IEnumerable<OperatorHeaderDTO> dataList, string reportName = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetNameTagLabelName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            List<PrintNameTagModel> printNameTagModels = new List<PrintNameTagModel>();
            foreach (OperatorHeaderDTO operatorHeaderDTO in dataList)
            {
                // One model per operator, carrying only the full name and the image. The style is
                // looked up per operator, so one server request is made for each.
                PrintNameTagModel printNameTagModel = new PrintNameTagModel { FullName = operatorHeaderDTO.FullName };

                // Set the new barcode
                BarcodeTypeEnum barcodeStyle = GetBarcodeStyle(reportName);
                // The barcode encodes Username, not the displayed full name.
                Image barcodeImage = barcodeStyle == BarcodeTypeEnum.DataMatrix ? BarcodeService.Make2DBarcodeImage(operatorHeaderDTO.Username, false, false)
                    : BarcodeService.MakeBarcodeImage(operatorHeaderDTO.Username, 2, 50, false);

                MemoryStream barcodeImageStream = new MemoryStream();
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                printNameTagModel.OperatorBarcode = barcodeImageStream.ToArray();

                printNameTagModels.Add(printNameTagModel);
            }

            BindDataSource(controlledReport, "Operators", printNameTagModels);

            return _localReportData;
        }

        /// <summary>
        /// Check the Config Settings for the Name of the Report template for the Tray Tag Label 
        /// Otherwise use the deafult.
        /// </summary>
        /// <returns>The Name</returns>
        public string GetTrayTagLabelName(PackTagLabelDTO data)
        {
            string name = null;

            // Null data or a non-loan pack skip the loan setting. An empty loan setting also falls
            // back to the tray tag setting.
            if (data != null && data.IsLoanPack)
            {
                name = SettingService.GetStringSetting(SettingEnum.ReportNameForLoanTrayTagLabel);
            }

            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }

            return SettingService.GetStringSetting(SettingEnum.ReportNameForTrayTagLabel);
        }

        /// <summary>
        /// Generate the Print Tray Tag Label report with the Main Data Source
        /// </summary>
        /// <param name="dataList">Tray Tag DTO containing tray information</param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <returns>The new Tray Tag Report</returns>
        public LocalReportDataViewModel GenerateTrayTagLabels(IEnumerable<PackTagLabelDTO> dataList, string reportName = null)
        {
            //Check for null/empty name!
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetTrayTagLabelName(dataList.FirstOrDefault());
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Each DTO is cloned, so the per-tag edits below go to the copies bound to the report
            // rather than to the caller's objects.
            List<PackTagLabelDTO> printingList = new List<PackTagLabelDTO>();
            foreach (var data in dataList)
            {
                printingList.Add(data.Clone() as PackTagLabelDTO);
            }

            // Per-template flags. LotOffSet here defaults to 8 and counts the trailing characters
            // shown as DisplayEnd.
            bool isGIAI = false;
            bool isSitenameVisible = false;
            string createdDescription = null;
            bool isSiteAddressVisible = false;
            bool setDescriptionLimit = false;
            bool setCostCentreLimit = false;
            bool setHideCode = false;
            int LotOffSet = 8;
            int barcodesSize = 1;

            switch (reportName)
            {
                // GIAI layouts encode the GIAI when one is present and print it as UniqueCode.
                case "SSD_TT_7":
                case "SSD_TT_DM_1":
                case "SSD_TT_DM_2":
                case "SSD_TTW_DM_1":
                case "SSD_TT_DM_3":
                case "SSD_TT_DM_4":
                    isGIAI = true;
                    break;
                // Site name layouts also fall back to UserCode when there is no GIAI.
                case "SSD_TT_12":
                case "SSD_TT_DM_12":
                    isSitenameVisible = true;
                    break;
                case "SSD_TT_10":
                case "SSD_TT_11":
                    // SSD_TT_10 and SSD_TT_11 print the signed-in operator as creator on every
                    // tag.
                    createdDescription = AuthorizationService.OperatorFullName;
                    break;
                // TTW_1 appends the site address to the site name and sizes the description and
                // transfer point per tag.
                case "SSD_TTW_1":
                    isSiteAddressVisible = true;
                    setDescriptionLimit = true;
                    setCostCentreLimit = true;
                    break;
                // TTW_2 uses a hide-code split of seven characters and linear barcode size 2.
                case "SSD_TTW_2":
                    setDescriptionLimit = true;
                    setCostCentreLimit = true;
                    isGIAI = true;
                    setHideCode = true;
                    LotOffSet = 7;
                    barcodesSize = 2;
                    break;
                case "SSD_TTW_DM_2":
                    setDescriptionLimit = true;
                    setCostCentreLimit = true;
                    isGIAI = true;
                    setHideCode = true;
                    LotOffSet = 7;
                    break;
                case "SSD_TT_DM_5":
                    isGIAI = true;
                    setHideCode = true;
                    setCostCentreLimit = true;
                    break;
                case "SSD_TT_DM_6":
                    isGIAI = true;
                    setHideCode = true;
                    LotOffSet = 7;
                    setCostCentreLimit = true;
                    break;
            }

            // Update the Print information!
            foreach (PackTagLabelDTO dto in printingList)
            {
                // The encoded value starts as the unique code. GIAI layouts and site name layouts
                // switch to the GIAI, and site name layouts fall back to UserCode when no GIAI
                // exists.
                string barcodeValue = dto.UniqueCode;
                bool isGS1 = false;

                // A blank quality control value prints as the placeholder text.
                if (string.IsNullOrWhiteSpace(dto.QualityControl))
                {
                    dto.QualityControl = "<?????>";
                }

                if (isGIAI || isSitenameVisible)
                {
                    if (!string.IsNullOrEmpty(dto.GIAI))
                    {
                        barcodeValue = dto.GIAI;
                        // A GIAI starting with 8004 and longer than four characters is treated as
                        // GS1. It is bracketed in the printed text but encoded raw.
                        if (barcodeValue.StartsWith("8004") && barcodeValue.Length > 4)
                        {
                            isGS1 = true;
                        }
                    }
                    else if (isSitenameVisible && !string.IsNullOrEmpty(dto.UserCode))
                    {
                        barcodeValue = dto.UserCode;
                    }
                }

                if (setHideCode)
                {
                    // Hide-code layouts split the value. With LotOffSet 7, 8004ABCDEFGHIJKL gives
                    // DisplayEnd FGHIJKL and DisplayStart 8004ABCDE, shown as (8004)ABCDE for GS1
                    // values. Values no longer than LotOffSet go wholly into DisplayEnd.
                    if (barcodeValue.Length > LotOffSet)
                    {
                        dto.DisplayEnd = barcodeValue.Substring(barcodeValue.Length - LotOffSet);
                        dto.DisplayStart = barcodeValue.Substring(0, barcodeValue.Length - LotOffSet);
                        if (isGS1 && dto.DisplayStart.Length >= 4)
                        {
                            dto.DisplayStart = "(8004)" + dto.DisplayStart.Substring(4);
                        }
                    }
                    else
                    {
                        dto.DisplayEnd = barcodeValue;
                    }
                }
                else
                {
                    // Other layouts overwrite UniqueCode with the printed form of the value.
                    if (isGS1)
                    {
                        dto.UniqueCode = "(8004)" + barcodeValue.Substring(4);
                    }
                    else
                    {
                        dto.UniqueCode = barcodeValue;
                    }
                }

                if (isSiteAddressVisible)
                {
                    dto.SiteName = dto.SiteName + " - " + dto.SiteAddress;
                }

                // Font sizes go onto each DTO rather than into report parameters, because each tag
                // can measure differently.
                if (setDescriptionLimit)
                {
                    dto.DescriptionFont = CalculateTrayTagDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.DescriptionFont, dto.Description);
                }

                if (setCostCentreLimit)
                {
                    dto.TransferPointFont = CalculateTrayTagDynamicFieldFontSize(reportName, LocalReportDataService.DynamicFontTypeEnum.TransferPointFont, dto.TransferPoint);
                }

                // Keeps the tag's own CreatedBy unless the template set a creator.
                dto.CreatedBy = createdDescription ?? dto.CreatedBy;

                MemoryStream barcodeImageStream = new MemoryStream();
                Image barcodeImage;
                BarcodeTypeEnum barcodeStyle = GetBarcodeStyle(reportName);

                // 2D GS1 tags pass true as the second boolean argument when the MTLTGS1 setting is
                // on. Linear tags use barcodesSize, which is 2 only for SSD_TTW_2.
                barcodeImage = barcodeStyle == BarcodeTypeEnum.DataMatrix
                            ? isGS1 && SettingService.GetBooleanSetting(SettingEnum.MTLTGS1)
                                ? BarcodeService.Make2DBarcodeImage(barcodeValue, false, true)
                                : BarcodeService.Make2DBarcodeImage(barcodeValue, false, false)
                            : BarcodeService.MakeBarcodeImage(barcodeValue, barcodesSize, 30, false);

                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dto.BarcodeImage = barcodeImageStream.ToArray();
            }

            BindDataSource(controlledReport, "General", printingList);

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Decontamination Cert Report
        /// </summary>
        /// <returns></returns>
        public string GetDecontaminationCertName()
        {
            return "SSD_DC_Pack_6";
        }

        /// <summary>
        /// Populate the Decontamination Cert Report with data.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <returns></returns>
        public LocalReportDataViewModel GenerateDecontaminationCert(
            PrintDecontaminationFullDTO data,
            string reportName = null)
        {
            // A blank name takes the certificate's own version name, and then the fixed default.
            // The version name is also parsed below.
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                if (!string.IsNullOrWhiteSpace(data.CertificateVersion))
                {
                    reportName = data.CertificateVersion;
                }
                else
                {
                    reportName = GetDecontaminationCertName();
                }
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Grab the logo
            GetDecontaminationLogoRequest request = new GetDecontaminationLogoRequest
            {
                SiteLocationId = data.SiteLocationId
            };

            // The logo is fetched by site, and the response entity is bound as it comes.
            GetLogoResponse response = DataService.DispatchRequest<GetDecontaminationLogoRequest, GetLogoResponse>(request);

            // Sort out Logo...
            List<LogoDTO> logoList = new List<LogoDTO>();
            logoList.Add(response.Entity);
            BindDataSource(controlledReport, "Logo", logoList);

            // Each tri-state becomes three tick fields with exactly one ticked: null ticks the
            // not-known field, true ticks the positive field and false ticks the negative field.
            if (data.IsContaminated == null)
            {
                // Not known...
                data.IsContaminateNotKnowSymbol = "✔";
                data.IsContaminatedSymbol = string.Empty;
                data.IsNotContaminatedSymbol = string.Empty;
            }
            else if (data.IsContaminated.Value == true)
            {
                //  Contaminated
                data.IsContaminatedSymbol = "✔";
                data.IsContaminateNotKnowSymbol = string.Empty;
                data.IsNotContaminatedSymbol = string.Empty;
            }
            else
            {
                // NOT contaminated
                data.IsNotContaminatedSymbol = "✔";
                data.IsContaminatedSymbol = string.Empty;
                data.IsContaminateNotKnowSymbol = string.Empty;
            }

            if (data.IsDecontaminated == null)
            {
                // Not known...
                data.IsDecontaminateNotKnowSymbol = "✔";
                data.IsDecontaminatedSymbol = string.Empty;
                data.IsNotDecontaminatedSymbol = string.Empty;
            }
            else if (data.IsDecontaminated.Value == true)
            {
                //  Decontaminated
                data.IsDecontaminatedSymbol = "✔";
                data.IsDecontaminateNotKnowSymbol = string.Empty;
                data.IsNotDecontaminatedSymbol = string.Empty;
            }
            else
            {
                // NOT decontaminated
                data.IsNotDecontaminatedSymbol = "✔";
                data.IsDecontaminatedSymbol = string.Empty;
                data.IsDecontaminateNotKnowSymbol = string.Empty;
            }

            // The reason section is enabled only for a non-blank reason.
            if (string.IsNullOrWhiteSpace(data.ContaminationReason))
            {
                // reflect it!
                data.IsContaminatedReasonEnabled = false;
            }
            else
            {
                data.IsContaminatedReasonEnabled = true;
            }

            // special version bumps
            bool isFormat2 = false;
            bool isFormat6 = false;
            if (!string.IsNullOrEmpty(data.CertificateVersion))
            {
                // The version number is the last character of CertificateVersion, parsed as an
                // int. A name ending in 6 enables both the format 2 and format 6 parameters, and
                // one ending in 1 enables neither. A non-digit last character makes int.Parse
                // throw. With no CertificateVersion, no format is set even though the default
                // template is used.
                char lastItem = data.CertificateVersion.Last();
                data.VersionNumber = lastItem.ToString();

                int versionNumber = int.Parse(data.VersionNumber);
                if (versionNumber >= 2)
                {
                    isFormat2 = true;
                    if (versionNumber >= 6)
                    {
                        isFormat6 = true;
                    }
                }
            }

            // The revision is appended directly after the form name with no separator. A null form
            // name leaves just 'rev: ' plus the revision.
            if (!string.IsNullOrEmpty(data.DeconRevision))
            {
                data.DeconFormName = data.DeconFormName + "rev: " + data.DeconRevision;
            }

            // Without a form name, the text falls back to Version plus the version number, which
            // is only set here when CertificateVersion exists.
            if (string.IsNullOrEmpty(data.DeconFormName))
            {
                data.DeconFormName = "Version " + data.VersionNumber;
            }

            List<PrintDecontaminationFullDTO> printingList = new List<PrintDecontaminationFullDTO>();
            printingList.Add(data);
            BindDataSource(controlledReport, "decontamination", printingList);

            if (isFormat2)
            {
                // ContaminationLength is the measured width of the contamination type text.
                int commentLengthValue = CalculateStringLength(data.ContaminationTypeDesc);
                SetParameter(controlledReport, "ContaminationLength", commentLengthValue.ToString());
            }
            if (isFormat6)
            {
                // ShowOperatorDetail is the inverse of HideSterilizingTechnician.
                bool showOperatorDetail = !SettingService.GetBooleanSetting(SettingEnum.HideSterilizingTechnician);

                SetParameter(controlledReport, "ShowOperatorDetail", showOperatorDetail.ToString());
            }
            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the NonConformance Cover Sheet Report
        /// </summary>
        /// <returns></returns>
        public string GetNonConformanceCoverSheetName()
        {
            return "SSD_NCR_1";
        }

        /// <summary>
        /// Populate the NonConformance Report with data.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <returns></returns>
        public LocalReportDataViewModel GenerateNonConformanceCoverSheet(
            NonConformancePrintDTO data,
            string reportName = null)
        {
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetNonConformanceCoverSheetName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            List<NonConformancePrintDTO> printingList = new List<NonConformancePrintDTO>();
            printingList.Add(data);
            BindDataSource(controlledReport, "nonConformance", printingList);

            // The items data set is bound even when there are no items, with an empty list
            // standing in for null.
            if (data.NonConformancePackItems != null)
            {
                BindDataSource(controlledReport, "items", data.NonConformancePackItems);
            }
            else
            {
                BindDataSource(controlledReport, "items", new List<NonConformancePackItemDTO>());
            }

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Pack Image Report
        /// </summary>
        /// <returns></returns>
        public string GetPackImagePrintName()
        {
            return "SSD_Image";
        }

        /// <summary>
        /// Populate the Pack Image Report with data.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="reportName">The report name (if different from the default)</param>
        /// <returns></returns>
        public LocalReportDataViewModel GeneratePackImage(
            PackImagePrintDTO data,
            string reportName = null)
        {
            if (string.IsNullOrWhiteSpace(reportName))
            {
                // use default
                reportName = GetPackImagePrintName();
            }

            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            List<PackImagePrintDTO> packImagePrintDTOs = new List<PackImagePrintDTO>() { data };
            BindDataSource(controlledReport, "ImageDataSet", packImagePrintDTOs);

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Report template for the Stock Tag Label 
        /// </summary>
        /// <returns>The Name</returns>
        public string GetStockTagLabelName(StockTagLabelPrintDTO data)
        {
            // Returns the fixed name; the data argument does not affect it.
            return "SSD_Stock_TagLabel";
        }

        /// <summary>
        /// Generate the Tag Label for Stock (used in Kit Builder)
        /// </summary>
        /// <param name="dataList">Stock Tray Tag DTO containing the stock content information .</param>
        /// <param name="codeToPrint">Determins which of the product codes to print</param>
        /// <returns></returns>
        public LocalReportDataViewModel GenerateStockTagLabels(IEnumerable<StockTagLabelPrintDTO> dataList, StockPrintCodeEnum codeToPrint)
        {
            // The name is fixed, so an empty dataList only leaves the General data set without
            // rows.
            string reportName = GetStockTagLabelName(dataList.FirstOrDefault());
            var controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Update the Print information!
            foreach (StockTagLabelPrintDTO dto in dataList)
            {
                MemoryStream barcodeImageStream = new MemoryStream();
                string barcodeValue = dto.UniqueCode;
                dto.DisplayCode = dto.UniqueCode;

                // GS1 or product codes are used only when present, and an empty one falls back to
                // the unique code, so one list can print different code types per tag.
                switch (codeToPrint)
                {
                    case StockPrintCodeEnum.GS1Barcode:
                        if (!string.IsNullOrEmpty(dto.GS1Code))
                        {
                            dto.DisplayCode = dto.GS1Code;
                            barcodeValue = dto.GS1Code;
                        }
                        break;
                    case StockPrintCodeEnum.ProductBarcode:
                        if (!string.IsNullOrEmpty(dto.ProductCode))
                        {
                            dto.DisplayCode = dto.ProductCode;
                            barcodeValue = dto.ProductCode;
                        }
                        break;
                    default:
                        dto.DisplayCode = dto.UniqueCode;
                        barcodeValue = dto.UniqueCode;
                        break;
                }

                // Images are written onto the passed DTOs, which the report then reads. Every
                // stock tag gets a linear image.
                Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
                barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                dto.BarcodeImage = barcodeImageStream.ToArray();
            }

            BindDataSource(controlledReport, "General", dataList);

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Print Despatch Invoice Report
        /// </summary>
        /// <returns>Report name</returns>
        public string GetDespatchInvoiceName()
        {
            return "SSD_DES_Invoice";
        }

        /// <summary>
        /// Populate the Despatch Invoice Report with data.
        /// </summary>
        /// <param name="data">Despatch Invoice print DTO</param>
        /// <returns>Local report</returns>
        public LocalReportDataViewModel GenerateDespatchInvoice(DespatchInvoiceFullDTO data)
        {
            #region General Setup
            string reportName = GetDespatchInvoiceName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);
            #endregion

            #region Sort Data
            // The invoice barcode encodes DespatchInvoice.UniqueCode and is stored on the outer
            // DTO that forms the General data set.
            MemoryStream barcodeImageStream = new MemoryStream();
            string barcodeValue = data.DespatchInvoice.UniqueCode;

            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            data.InvoiceBarcodeImage = barcodeImageStream.ToArray();
            #endregion

            #region Bind Data Sources
            // Sort out General
            List<DespatchInvoiceFullDTO> generalList = new List<DespatchInvoiceFullDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            // Sort out Invoice
            List<DespatchInvoiceDTO> invoiceDTOs = new List<DespatchInvoiceDTO>();
            invoiceDTOs.Add(data.DespatchInvoice);
            BindDataSource(controlledReport, "Invoice", invoiceDTOs);

            // Sort out Invoice Packs
            BindDataSource(controlledReport, "InvoicePacks", data.DespatchInvoice.InvoicePacks);

            // Sort out Invoice Trolleys
            bool hideList = true;
            // A trolley gets a weight message only when it has a weight, a maximum content weight
            // and a maximum total weight above zero. The message names the trolley's description
            // and its MaximumTotalWeight in kg. One such trolley makes hideTrolleySummary False.
            foreach (var invoiceTrolley in data.DespatchInvoice.InvoiceTrolleys)
            {
                if (invoiceTrolley.TrolleyWeight != null)
                {
                    if (invoiceTrolley.MaximumContentWeight != null && invoiceTrolley.MaximumTotalWeight > 0)
                    {
                        invoiceTrolley.TrolleyWeightMessage = $"{invoiceTrolley.Description} - The maximum allowed combined weight of the trolley and it's contents is {invoiceTrolley.MaximumTotalWeight}kg";
                        hideList = false;
                    }
                }
            }

            BindDataSource(controlledReport, "InvoiceTrolleys", data.DespatchInvoice.InvoiceTrolleys);
            SetParameter(controlledReport, "hideTrolleySummary", hideList.ToString());
            #endregion

            #region Set Params

            // The invoice and statement templates receive the system culture; the delivery notes
            // do not.
            var culture = SettingService.GetSystemSettingString(SystemSettingEnum.SystemCulture);

            SetParameter(controlledReport, "culture", culture);

            #endregion

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Print Despatch Delivery Note Report
        /// </summary>
        /// <returns>Report name</returns>
        public string GetDespatchDeliveryNoteName()
        {
            return "SSD_DES_DeliveryNote";
        }

        /// <summary>
        /// Populate the Despatch Delivery Note Report with data.
        /// </summary>
        /// <param name="data">Despatch Invoice print DTO</param>
        /// <returns>Local report</returns>
        public LocalReportDataViewModel GenerateDespatchDeliveryNote(DespatchInvoiceFullDTO data)
        {
            #region General Setup
            string reportName = GetDespatchDeliveryNoteName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);
            #endregion

            #region Sort Data
            // Same invoice barcode and data sets as the invoice, but without the culture
            // parameter.
            MemoryStream barcodeImageStream = new MemoryStream();
            string barcodeValue = data.DespatchInvoice.UniqueCode;

            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            data.InvoiceBarcodeImage = barcodeImageStream.ToArray();
            #endregion

            #region Bind Data Sources
            // Sort out General
            List<DespatchInvoiceFullDTO> generalList = new List<DespatchInvoiceFullDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            // Sort out Invoice
            List<DespatchInvoiceDTO> invoiceDTOs = new List<DespatchInvoiceDTO>();
            invoiceDTOs.Add(data.DespatchInvoice);
            BindDataSource(controlledReport, "Invoice", invoiceDTOs);

            // Sort out Invoice Packs
            BindDataSource(controlledReport, "InvoicePacks", data.DespatchInvoice.InvoicePacks);

            // Sort out Invoice Trolleys
            bool hideList = true;
            // Same trolley weight rule as the invoice: one qualifying trolley shows the summary.
            foreach (var invoiceTrolley in data.DespatchInvoice.InvoiceTrolleys)
            {
                if (invoiceTrolley.TrolleyWeight != null)
                {
                    if (invoiceTrolley.MaximumContentWeight != null && invoiceTrolley.MaximumTotalWeight > 0)
                    {
                        invoiceTrolley.TrolleyWeightMessage = $"{invoiceTrolley.Description} - The maximum allowed combined weight of the trolley and it's contents is {invoiceTrolley.MaximumTotalWeight}kg";
                        hideList = false;
                    }
                }
            }

            BindDataSource(controlledReport, "InvoiceTrolleys", data.DespatchInvoice.InvoiceTrolleys);
            SetParameter(controlledReport, "hideTrolleySummary", hideList.ToString());
            #endregion

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Print Despatch Statement Report
        /// </summary>
        /// <returns>Report name</returns>
        public string GetDespatchStatementName()
        {
            return "SSD_DES_Statement";
        }

        /// <summary>
        /// Populate the Despatch Statement Report with data.
        /// </summary>
        /// <param name="data">Despatch Invoice print DTO</param>
        /// <returns>Local report</returns>
        public LocalReportDataViewModel GenerateDespatchStatement(DespatchInvoiceFullDTO data)
        {
            #region General Setup
            string reportName = GetDespatchStatementName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);
            #endregion

            #region Sort Data
            // The statement builds the same barcode and data sets as the invoice, including the
            // culture parameter.
            MemoryStream barcodeImageStream = new MemoryStream();
            string barcodeValue = data.DespatchInvoice.UniqueCode;

            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            data.InvoiceBarcodeImage = barcodeImageStream.ToArray();
            #endregion

            #region Bind Data Sources
            // Sort out General
            List<DespatchInvoiceFullDTO> generalList = new List<DespatchInvoiceFullDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            // Sort out Invoice
            List<DespatchInvoiceDTO> invoiceDTOs = new List<DespatchInvoiceDTO>();
            invoiceDTOs.Add(data.DespatchInvoice);
            BindDataSource(controlledReport, "Invoice", invoiceDTOs);

            // Sort out Invoice Packs
            BindDataSource(controlledReport, "InvoicePacks", data.DespatchInvoice.InvoicePacks);

            // Sort out Invoice Trolleys
            bool hideList = true;
            // Trolley messages follow the invoice rule.
            foreach (var invoiceTrolley in data.DespatchInvoice.InvoiceTrolleys)
            {
                if (invoiceTrolley.TrolleyWeight != null)
                {
                    if (invoiceTrolley.MaximumContentWeight != null && invoiceTrolley.MaximumTotalWeight > 0)
                    {
                        invoiceTrolley.TrolleyWeightMessage = $"{invoiceTrolley.Description} - The maximum allowed combined weight of the trolley and it's contents is {invoiceTrolley.MaximumTotalWeight}kg";
                        hideList = false;
                    }
                }
            }

            BindDataSource(controlledReport, "InvoiceTrolleys", data.DespatchInvoice.InvoiceTrolleys);
            SetParameter(controlledReport, "hideTrolleySummary", hideList.ToString());
            #endregion

            #region Set Params

            var culture = SettingService.GetSystemSettingString(SystemSettingEnum.SystemCulture);

            SetParameter(controlledReport, "culture", culture);

            #endregion

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Print Despatch Print Trans Delivery Notes Report
        /// </summary>
        /// <returns>Report name</returns>
        public string GetDespatchTransDeliveryNoteName()
        {
            return "SSD_DES_SatelliteDeliveryNote";
        }

        /// <summary>
        /// Populate the Despatch Print Trans Delivery Notes Report with data.
        /// </summary>
        /// <param name="data">Despatch Invoice print DTO</param>
        /// <returns>Local report</returns>
        public LocalReportDataViewModel GenerateDespatchTransDeliveryNote(DespatchInvoiceFullDTO data)
        {
            #region General Setup
            string reportName = GetDespatchTransDeliveryNoteName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);
            #endregion

            #region Sort Data
            MemoryStream barcodeImageStream = new MemoryStream();
            string barcodeValue = data.DespatchInvoice.UniqueCode;

            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            data.InvoiceBarcodeImage = barcodeImageStream.ToArray();
            #endregion

            #region Bind Data Sources
            // Sort out General
            List<DespatchInvoiceFullDTO> generalList = new List<DespatchInvoiceFullDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            // Sort out Invoice
            List<DespatchInvoiceDTO> invoiceDTOs = new List<DespatchInvoiceDTO>();
            invoiceDTOs.Add(data.DespatchInvoice);
            BindDataSource(controlledReport, "Invoice", invoiceDTOs);

            // Sort out Invoice Packs

            List<DespatchInvoicePackDTO> invoicePackWithBarcodes = new List<DespatchInvoicePackDTO>();
            // Each pack gets its own barcode. Fixed assets encode PackUniqueCode; other packs
            // encode the GIAI or unique code plus a five-digit lot, so P9 with lot 12 gives
            // P900012. The DTOs are edited in place and bound through a new list.
            foreach (var despatchInvoicePackDTO in data.DespatchInvoice.InvoicePacks)
            {
                MemoryStream barcodeImageStream2;
                if (despatchInvoicePackDTO.Type == TrackedEntityTypeEnum.FixedAsset)
                {
                    despatchInvoicePackDTO.PackBarcode = despatchInvoicePackDTO.PackUniqueCode;
                }
                else
                {
                    StringBuilder barcodeSB = new StringBuilder();
                    if (!string.IsNullOrEmpty(despatchInvoicePackDTO.PackGIAI))
                    {
                        barcodeSB.AppendFormat("{0}{1}", despatchInvoicePackDTO.PackGIAI, despatchInvoicePackDTO.Lot.ToString("00000"));
                    }
                    else
                    {
                        barcodeSB.AppendFormat("{0}{1}", despatchInvoicePackDTO.PackUniqueCode, despatchInvoicePackDTO.Lot.ToString("00000"));
                    }

                    despatchInvoicePackDTO.PackBarcode = barcodeSB.ToString();
                }

                barcodeImageStream2 = new MemoryStream();

                Image packBarcodeImage = BarcodeService.MakeBarcodeImage(despatchInvoicePackDTO.PackBarcode, 1, 30, false);
                packBarcodeImage.Save(barcodeImageStream2, ImageFormat.Png);
                despatchInvoicePackDTO.PackBarcodeImage = barcodeImageStream2.ToArray();
                invoicePackWithBarcodes.Add(despatchInvoicePackDTO);
            }

            BindDataSource(controlledReport, "InvoicePacks", invoicePackWithBarcodes);


            // Sort out Invoice Trolleys
            bool hideList = true;
            foreach (var invoiceTrolley in data.DespatchInvoice.InvoiceTrolleys)
            {
                if (invoiceTrolley.TrolleyWeight != null)
                {
                    if (invoiceTrolley.MaximumContentWeight != null && invoiceTrolley.MaximumTotalWeight > 0)
                    {
                        invoiceTrolley.TrolleyWeightMessage = $"{invoiceTrolley.Description} - The maximum allowed combined weight of the trolley and it's contents is {invoiceTrolley.MaximumTotalWeight}kg";
                        hideList = false;
                    }
                }
            }

            BindDataSource(controlledReport, "InvoiceTrolleys", data.DespatchInvoice.InvoiceTrolleys);
            SetParameter(controlledReport, "hideTrolleySummary", hideList.ToString());
            #endregion

            return _localReportData;
        }

        public string GetDespatchTransferNoteName()
        {
            return "SSD_DES_TransferNote";
        }

        /// <summary>
        /// Binds the despatch data without any barcode images, unlike the other despatch documents.
        /// Packs print from InvoicePacks as passed, and trolley messages follow the usual weight
        /// rule.
        /// </summary>
        public LocalReportDataViewModel GenerateDespatchTransferNote(DespatchInvoiceFullDTO data)
        {
            #region General Setup
            string reportName = GetDespatchTransferNoteName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);
            #endregion

            #region Bind Data Sources
            // Sort out General
            List<DespatchInvoiceFullDTO> generalList = new List<DespatchInvoiceFullDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            // Sort out Invoice
            List<DespatchInvoiceDTO> invoiceDTOs = new List<DespatchInvoiceDTO>();
            invoiceDTOs.Add(data.DespatchInvoice);
            BindDataSource(controlledReport, "Invoice", invoiceDTOs);

            // Sort out Invoice Packs
            BindDataSource(controlledReport, "InvoicePacks", data.DespatchInvoice.InvoicePacks);

            // Sort out Invoice Trolleys
            bool hideList = true;
            foreach (var invoiceTrolley in data.DespatchInvoice.InvoiceTrolleys)
            {
                if (invoiceTrolley.TrolleyWeight != null)
                {
                    if (invoiceTrolley.MaximumContentWeight != null && invoiceTrolley.MaximumTotalWeight > 0)
                    {
                        invoiceTrolley.TrolleyWeightMessage = $"{invoiceTrolley.Description} - The maximum allowed combined weight of the trolley and it's contents is {invoiceTrolley.MaximumTotalWeight}kg";
                        hideList = false;
                    }
                }
            }

            BindDataSource(controlledReport, "InvoiceTrolleys", data.DespatchInvoice.InvoiceTrolleys);
            SetParameter(controlledReport, "hideTrolleySummary", hideList.ToString());
            #endregion

            return _localReportData;
        }

        /// <summary>
        /// Get the Name of the Print Despatch Trolley Notes Report
        /// </summary>
        /// <returns>Report name</returns>
        public string GetDespatchTrolleyNoteName()
        {
            return "SSD_DES_TrolleyNote";
        }

        /// <summary>
        /// Populate the Despatch Trolley Notes Report with data.
        /// </summary>
        /// <param name="data">Despatch Invoice print DTO</param>
        /// <returns>Local report</returns>
        public LocalReportDataViewModel GenerateDespatchTrolleyNote(DespatchInvoiceFullDTO data)
        {
            #region General Setup
            string reportName = GetDespatchTrolleyNoteName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);
            #endregion

            #region Sort Data
            MemoryStream barcodeImageStream = new MemoryStream();
            string barcodeValue = data.DespatchInvoice.UniqueCode;

            // Make the barcode
            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            data.InvoiceBarcodeImage = barcodeImageStream.ToArray();
            #endregion

            #region Bind Data Sources
            // Sort out General
            List<DespatchInvoiceFullDTO> generalList = new List<DespatchInvoiceFullDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            // Sort out Invoice
            List<DespatchInvoiceDTO> invoiceDTOs = new List<DespatchInvoiceDTO>();
            invoiceDTOs.Add(data.DespatchInvoice);
            BindDataSource(controlledReport, "Invoice", invoiceDTOs);

            // Sort out Invoice Packs

            List<DespatchInvoicePackDTO> invoicePackWithBarcodes = new List<DespatchInvoicePackDTO>();
            // Fixed assets are left out of the pack list. The remaining packs encode the GIAI or
            // unique code plus lot.
            foreach (var despatchInvoicePackDTO in data.DespatchInvoice.InvoicePacks.Where(x => x.Type != TrackedEntityTypeEnum.FixedAsset))
            {
                MemoryStream barcodeImageStream2;
                if (despatchInvoicePackDTO.Type == TrackedEntityTypeEnum.FixedAsset)
                {
                    despatchInvoicePackDTO.PackBarcode = despatchInvoicePackDTO.PackUniqueCode;
                }
                else
                {
                    StringBuilder barcodeSB = new StringBuilder();
                    if (!string.IsNullOrEmpty(despatchInvoicePackDTO.PackGIAI))
                    {
                        barcodeSB.AppendFormat("{0}{1}", despatchInvoicePackDTO.PackGIAI, despatchInvoicePackDTO.Lot.ToString("00000"));
                    }
                    else
                    {
                        barcodeSB.AppendFormat("{0}{1}", despatchInvoicePackDTO.PackUniqueCode, despatchInvoicePackDTO.Lot.ToString("00000"));
                    }

                    despatchInvoicePackDTO.PackBarcode = barcodeSB.ToString();
                }

                barcodeImageStream2 = new MemoryStream();

                Image packBarcodeImage = BarcodeService.MakeBarcodeImage(despatchInvoicePackDTO.PackBarcode, 1, 30, false);
                packBarcodeImage.Save(barcodeImageStream2, ImageFormat.Png);
                despatchInvoicePackDTO.PackBarcodeImage = barcodeImageStream2.ToArray();
                invoicePackWithBarcodes.Add(despatchInvoicePackDTO);
            }

            BindDataSource(controlledReport, "InvoicePacks", invoicePackWithBarcodes);

            // Sort out Invoice Trolleys
            bool hideList = true;
            foreach (var invoiceTrolley in data.DespatchInvoice.InvoiceTrolleys)
            {
                if (invoiceTrolley.TrolleyWeight != null)
                {
                    if (invoiceTrolley.MaximumContentWeight != null && invoiceTrolley.MaximumTotalWeight > 0)
                    {
                        invoiceTrolley.TrolleyWeightMessage = $"{invoiceTrolley.Description} - The maximum allowed combined weight of the trolley and it's contents is {invoiceTrolley.MaximumTotalWeight}kg";
                        hideList = false;
                    }
                }
            }

            BindDataSource(controlledReport, "InvoiceTrolleys", data.DespatchInvoice.InvoiceTrolleys);
            SetParameter(controlledReport, "hideTrolleySummary", hideList.ToString());
            #endregion

            return _localReportData;
        }


        /// <summary>
        /// Get the Name of the Print Trans Delivery Report
        /// </summary>
        /// <returns>Report name</returns>
        public string GetTransferNoteName()
        {
            return "SSD_TRF_TransferDeliveryNote";
        }

        /// <summary>
        /// Populate the Trans Delivery Report with data.
        /// </summary>
        /// <param name="data">Trans print DTO</param>
        /// <returns>Local report</returns>
        public LocalReportDataViewModel GenerateTransferNote(TransferPrintDTO data)
        {
            #region General Setup
            string reportName = GetTransferNoteName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);
            #endregion

            #region Sort Data
            MemoryStream barcodeImageStream = new MemoryStream();
            // The transfer barcode encodes the transfer's unique code.
            string barcodeValue = data.Transfer.UniqueCode;

            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            data.PrintBarcodeImage = barcodeImageStream.ToArray();
            #endregion

            #region Bind Data Sources
            // Sort out General
            List<TransferPrintDTO> generalList = new List<TransferPrintDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            // Sort out Transfer
            List<TransferDTO> transferDTOs = new List<TransferDTO>();
            transferDTOs.Add(data.Transfer);
            BindDataSource(controlledReport, "Transfer", transferDTOs);

            // Sort out Transfer Packs
            List<TransferPackDTO> transferPackWithBarcodes = new List<TransferPackDTO>();
            foreach (var transferPackDTO in data.Transfer.TransferPacks)
            {
                MemoryStream barcodeImageStream2 = new MemoryStream();
                // Pack barcodes here carry no lot: the GIAI when present, otherwise the unique
                // code.
                transferPackDTO.PackBarcode = transferPackDTO.PackUniqueCode;
                if (!string.IsNullOrEmpty(transferPackDTO.PackGIAI))
                {
                    transferPackDTO.PackBarcode = transferPackDTO.PackGIAI;
                }
                // make the barcode
                Image barcodeImage2 = BarcodeService.MakeBarcodeImage(transferPackDTO.PackBarcode, 1, 30, false);
                barcodeImage2.Save(barcodeImageStream2, ImageFormat.Png);
                transferPackDTO.PackBarcodeImage = barcodeImageStream2.ToArray();
                transferPackWithBarcodes.Add(transferPackDTO);
            }

            BindDataSource(controlledReport, "TransferPacks", transferPackWithBarcodes);

            // Sort out Transfer Trolleys
            bool hideList = true;
            // Same trolley weight rule as the despatch documents.
            foreach (var transferTrolley in data.Transfer.TransferTrolleys)
            {
                if (transferTrolley.TrolleyWeight != null)
                {
                    if (transferTrolley.MaximumContentWeight != null && transferTrolley.MaximumTotalWeight > 0)
                    {
                        transferTrolley.TrolleyWeightMessage = $"{transferTrolley.Description} - The maximum allowed combined weight of the trolley and it's contents is {transferTrolley.MaximumTotalWeight}kg";
                        hideList = false;
                    }
                }
            }

            BindDataSource(controlledReport, "TransferTrolleys", data.Transfer.TransferTrolleys);
            SetParameter(controlledReport, "hideTrolleySummary", hideList.ToString());
            #endregion

            return _localReportData;
        }

        #region Production Issue

        /// <summary>
        /// The Name of the Production Issue Pick List report
        /// </summary>
        /// <returns>Get the report</returns>
        public string GetStockPickListName()
        {
            return "SSD_StockIssue";
        }

        /// <summary>
        /// Populate the Production Issue Pick List report with data.
        /// </summary>
        /// <param name="data">StockIssueFullDTO</param>
        /// <returns>The local Report</returns>
        public LocalReportDataViewModel GenerateStockPickList(StockIssueFullDTO data)
        {
            string reportName = GetStockPickListName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Rows come from every store location of every issue stock, so a stock split over two
            // locations gives two rows.
            IList<ProduceStockPickListViewModel> pickListViewModels = new List<ProduceStockPickListViewModel>();
            ProduceStockPickListHeaderViewModel issueHeaderView = new ProduceStockPickListHeaderViewModel(data);
            IList<ProduceStockPickListHeaderViewModel> issueHeaders = new List<ProduceStockPickListHeaderViewModel>();

            #region Sort Data

            MemoryStream barcodeImageStream = new MemoryStream();
            string barcodeValue = data.UniqueCode;
            Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            issueHeaderView.BarcodeImage = barcodeImageStream.ToArray();

            // Populate the issue stocks
            foreach (IssueStockDTO issueStock in data.IssueStocks)
            {
                foreach (IssueStockStoreLocationDTO stockStoreLocation in issueStock.StoreLocations)
                {
                    pickListViewModels.Add(new ProduceStockPickListViewModel(data, issueStock, stockStoreLocation));
                }
            }

            BindDataSource(controlledReport, "Issue", pickListViewModels);

            #endregion

            #region Setup Issue Model
            // HideAlternateLocation is True when no row is a non-primary location, including when
            // there are no rows at all.
            issueHeaderView.HideAlternateLocation = pickListViewModels.Count(x => !x.IsPrimary) == 0;
            issueHeaders.Add(issueHeaderView);
            BindDataSource(controlledReport, "Header", issueHeaders);
            #endregion

            return _localReportData;
        }

        #endregion

        #region Stock Issuing

        /// <summary>
        /// The Name of the Stock Issue Notes report
        /// </summary>
        /// <returns>Get the report</returns>
        public string GetStockIssueNoteName()
        {
            return "SSD_StockIssueNote";
        }

        /// <summary>
        /// Populate the Issue Stock report(s) with data.
        /// </summary>
        /// <returns>The local Report</returns>
        public LocalReportDataViewModel GenerateStockIssueNotes(IList<PrintIssuedStockNoteDTO> dataList)
        {
            string reportName = GetStockIssueNoteName();

            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            IList<StockIssueNoteViewModel> issueViewModels = new List<StockIssueNoteViewModel>();

            #region Sort Data

            // Populate the issue stocks
            foreach (PrintIssuedStockNoteDTO printDTO in dataList)
            {
                // One row per issued stock across all notes. Each row's barcode encodes its
                // issue's unique code, so rows from the same issue get the same code.
                foreach (IssueStockDTO issueStock in printDTO.IssuedStocks)
                {
                    StockIssueNoteViewModel issueStockView = new StockIssueNoteViewModel(printDTO.Issue, issueStock);

                    MemoryStream barcodeImageStream = new MemoryStream();
                    string barcodeValue = issueStockView.IssueUniqueCode;

                    Image barcodeImage = BarcodeService.MakeBarcodeImage(barcodeValue, 1, 30, false);
                    barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
                    issueStockView.BarcodeImage = barcodeImageStream.ToArray();

                    issueViewModels.Add(issueStockView);
                }
            }

            BindDataSource(controlledReport, "Issue", issueViewModels);

            #endregion

            #region Setup Issue Model

            // The system culture is passed to the template as the culture parameter.
            var culture = SettingService.GetSystemSettingString(SystemSettingEnum.SystemCulture);
            SetParameter(controlledReport, "culture", culture);

            #endregion

            return _localReportData;
        }

        #endregion

        #region Report Helpers

        /// <summary>
        /// Add a data source to the report
        /// </summary>
        private void BindDataSource(LocalReport report, string dataSetName, object data)
        {
            // Adds without replacing, so binding the same data set name twice adds two sources to
            // the report.
            report.DataSources.Add(new ReportDataSource(dataSetName, data));
        }

        /// <summary>
        /// Set a report parameter and remember it on the report data
        /// </summary>
        private void SetParameter(LocalReport report, string name, string value)
        {
            ReportParameter parameter = new ReportParameter(name, value);
            // The parameter is recorded on the current view model before being set on the report,
            // so _localReportData must already hold this report's view model.
            _localReportData.AddParameter(parameter);
            report.SetParameters(parameter);
        }

        /// <summary>
        /// Get the configured barcode style
        /// </summary>
        private BarcodeTypeEnum GetBarcodeStyle()
        {
            string barcodeStyle = SettingService.GetStringSetting(SettingEnum.BarcodeStyle);
            // The BarcodeStyle setting must name a BarcodeTypeEnum member. An empty or unknown
            // value makes Enum.Parse throw ArgumentException.
            return (BarcodeTypeEnum)Enum.Parse(typeof(BarcodeTypeEnum), barcodeStyle);
        }

        /// <summary>
        /// Get the barcode style of the report, falling back to the configured one
        /// </summary>
        private BarcodeTypeEnum GetBarcodeStyle(string reportName)
        {
            // Asks the server for the template's record. A failed response or a missing entity
            // falls back to the configured style, so each call costs one request.
            ReportResponse response = DataService.DispatchRequest<GetReportByReportNameRequest, ReportResponse>(new GetReportByReportNameRequest { Name = reportName });
            if (response.IsSuccess && response.Entity != null)
            {
                return response.Entity.BarcodeType;
            }

            return GetBarcodeStyle();
        }

        /// <summary>
        /// Get the checklist logo for the site
        /// </summary>
        private LogoDTO GetChecklistLogo(string reportName, Guid siteId)
        {
            GetChecklistLogoRequest request = new GetChecklistLogoRequest
            {
                SiteLocationId = siteId
            };

            // A failed lookup returns an empty LogoDTO, so the Logo data set still has one row.
            GetLogoResponse response = DataService.DispatchRequest<GetChecklistLogoRequest, GetLogoResponse>(request);
            if (response.IsSuccess && response.Entity != null)
            {
                return response.Entity;
            }

            return new LogoDTO();
        }

        /// <summary>
        /// Load the sterilisation icon or label image from the embedded resources
        /// </summary>
        private byte[] GetSterileIcon(LookupNameEnum sterileIconType, bool isIcon)
        {
            // The resource base name is the enum name, except that three methods map to other
            // names and three methods have no image and return null.
            string iconName = sterileIconType.ToString();

            switch (sterileIconType)
            {
                case LookupNameEnum.LTS_SteamAutoclave_WithoutAdditive:
                    iconName = "DryHeat";
                    break;
                case LookupNameEnum.LTS_Formaldehyde:
                    iconName = "LTS_Form";
                    break;
                case LookupNameEnum.LTS_HydrogenPeroxide:
                    iconName = "VaporizedHydrogenPeroxide";
                    break;
                case LookupNameEnum.None:
                case LookupNameEnum.LTS_NotSterilised:
                case LookupNameEnum.LTS_Disinfected:
                    iconName = null;
                    break;
            }

            if (iconName == null)
            {
                return null;
            }

            // The suffix picks the icon or the label variant: LTS_Formaldehyde with isIcon gives
            // the resource ending in SterileIcons.LTS_Form_Icon.png.
            if (isIcon)
            {
                iconName += "_Icon";
            }
            else
            {
                iconName += "_Label";
            }

            string resourceName = string.Format("SyvaVan.Client.Modules.Printing.Resources.SterileIcons.{0}.png", iconName);
            Assembly assembly = Assembly.GetExecutingAssembly();

            using (MemoryStream iconStream = new MemoryStream())
            {
                // GetManifestResourceStream returns null for a name not embedded in this assembly,
                // and CopyTo then throws.
                assembly.GetManifestResourceStream(resourceName).CopyTo(iconStream);
                return iconStream.ToArray();
            }
        }

        /// <summary>
        /// Build the checklist signature boxes from the settings
        /// </summary>
        private PrintingChecklistSignatureDTO GetChecklistSignatures(bool showAssembledBy)
        {
            // Fills twelve signature slots, numbered 11 to 43 by row and column, from settings.
            // Autocomplete is on only when showAssembledBy is true and that slot's setting is on.
            return new PrintingChecklistSignatureDTO
            {
                Title11 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle11),
                IsDateRequired11 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired11),
                Autocomplete11 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete11),
                Title12 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle12),
                IsDateRequired12 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired12),
                Autocomplete12 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete12),
                Title13 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle13),
                IsDateRequired13 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired13),
                Autocomplete13 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete13),
                Title21 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle21),
                IsDateRequired21 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired21),
                Autocomplete21 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete21),
                Title22 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle22),
                IsDateRequired22 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired22),
                Autocomplete22 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete22),
                Title23 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle23),
                IsDateRequired23 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired23),
                Autocomplete23 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete23),
                Title31 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle31),
                IsDateRequired31 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired31),
                Autocomplete31 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete31),
                Title32 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle32),
                IsDateRequired32 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired32),
                Autocomplete32 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete32),
                Title33 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle33),
                IsDateRequired33 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired33),
                Autocomplete33 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete33),
                Title41 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle41),
                IsDateRequired41 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired41),
                Autocomplete41 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete41),
                Title42 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle42),
                IsDateRequired42 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired42),
                Autocomplete42 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete42),
                Title43 = SettingService.GetStringSetting(SettingEnum.ChecklistSignatureTitle43),
                IsDateRequired43 = SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureDateRequired43),
                Autocomplete43 = showAssembledBy && SettingService.GetBooleanSetting(SettingEnum.ChecklistSignatureAutocomplete43)
            };
        }

        /// <summary>
        /// Work out which parts of the label or checklist are visible
        /// </summary>
        private PrintingVisibilityDTO GetPrintingVisibility(MainLabelDataSourceDTO label, bool isChecklist)
        {
            PrintingVisibilityDTO visibilityDTO = new PrintingVisibilityDTO();
            // Each Hide flag is the inverse of its Show setting.
            visibilityDTO.HideSterilisationMethod = !SettingService.GetBooleanSetting(SettingEnum.ShowSterilisationMethod);
            visibilityDTO.HideSterileLabel = !SettingService.GetBooleanSetting(SettingEnum.ShowSterileLabel);
            visibilityDTO.HideManufactureDate = !SettingService.GetBooleanSetting(SettingEnum.ShowManufactureDate);
            visibilityDTO.HideExpiryDate = !SettingService.GetBooleanSetting(SettingEnum.ShowSterilisedExpiry);
            visibilityDTO.HideLabelFooter = !SettingService.GetBooleanSetting(SettingEnum.ShowLabelFooter);
            visibilityDTO.HideInstrumentsAdded = !SettingService.GetBooleanSetting(SettingEnum.ShowInstrumentsAdded);
            visibilityDTO.HideSharpsRemovedSection = !SettingService.GetBooleanSetting(SettingEnum.ShowSharpsRemovedSection);
            visibilityDTO.HideRatingOnLabel = !SettingService.GetBooleanSetting(SettingEnum.ShowRatingOnLabel);

            // The Post 97 message shows only for packs rated PackRating_Post97 with the message
            // setting on. Its text then comes from settings.
            bool showPost97RatingMessage = label.PackRatingName.HasValue
                && label.PackRatingName.Value == LookupNameEnum.PackRating_Post97
                && SettingService.GetBooleanSetting(SettingEnum.ShowPost97RatingMessage);

            if (showPost97RatingMessage)
            {
                visibilityDTO.HidePost97RatingMessage = false;
                visibilityDTO.Post97RatingMessageText = SettingService.GetStringSetting(SettingEnum.Post97RatingMessageText);
            }
            else
            {
                visibilityDTO.HidePost97RatingMessage = true;
            }

            // Both marks start hidden. A label that shows the CE mark reveals UKCA when CEMarkType
            // is exactly UKCA, and CE otherwise, never both.
            visibilityDTO.HideCEMark = true;
            visibilityDTO.HideUKCAMark = true;
            if (label.ShowCEMark)
            {
                if (SettingService.GetStringSetting(SettingEnum.CEMarkType) == "UKCA")
                {
                    visibilityDTO.HideUKCAMark = false;
                }
                else
                {
                    visibilityDTO.HideCEMark = false;
                }
            }

            // When the label does not show single use, the no-second-use icon is decided per pack
            // item type, and unknown types hide it. With ShowSingleUse set, the flag keeps its
            // default.
            if (!label.ShowSingleUse)
            {
                switch (label.PackItemTypeName)
                {
                    case LookupNameEnum.PackItemType_Tray:
                        visibilityDTO.HideNoSecondUseIcon = !SettingService.GetBooleanSetting(SettingEnum.ShowNoSecondUseIconForTray);
                        break;
                    case LookupNameEnum.PackItemType_Pack:
                        visibilityDTO.HideNoSecondUseIcon = !SettingService.GetBooleanSetting(SettingEnum.ShowNoSecondUseIconForPack);
                        break;
                    case LookupNameEnum.PackItemType_SoftPack:
                        visibilityDTO.HideNoSecondUseIcon = !SettingService.GetBooleanSetting(SettingEnum.ShowNoSecondUseIconForSoftPack);
                        break;
                    case LookupNameEnum.PackItemType_Container:
                        visibilityDTO.HideNoSecondUseIcon = !SettingService.GetBooleanSetting(SettingEnum.ShowNoSecondUseIconForContainer);
                        break;
                    case LookupNameEnum.PackItemType_SingleItem:
                        visibilityDTO.HideNoSecondUseIcon = !SettingService.GetBooleanSetting(SettingEnum.ShowNoSecondUseIconForSingleItem);
                        break;
                    default:
                        visibilityDTO.HideNoSecondUseIcon = true;
                        break;
                }
            }

            // Checklist-only fields: the column labels, header repeat, item action font and stock
            // code heading.
            if (isChecklist)
            {
                visibilityDTO.ChecklistLeftColumnLabel = SettingService.GetStringSetting(SettingEnum.ChecklistLeftColumnLabel);
                visibilityDTO.ChecklistRightColumnLabel = SettingService.GetStringSetting(SettingEnum.ChecklistRightColumnLabel);
                visibilityDTO.ChecklistRepeatContentHeaderOnEachPage = SettingService.GetBooleanSetting(SettingEnum.ChecklistRepeatContentHeaderOnEachPage);
                visibilityDTO.ChecklistItemActionDarkFont = SettingService.GetBooleanSetting(SettingEnum.ChecklistItemActionDarkFont);

                string stockCodeDisplay;
                // Loan packs prefer their own stock code setting when it is non-empty.
                if (label.IsLoanPack)
                {
                    string loanStockCodeDisplay = SettingService.GetStringSetting(SettingEnum.LoanPackStockCodeDisplay);
                    if (!string.IsNullOrEmpty(loanStockCodeDisplay))
                    {
                        stockCodeDisplay = loanStockCodeDisplay;
                    }
                    else
                    {
                        stockCodeDisplay = SettingService.GetStringSetting(SettingEnum.StockCodeDisplay);
                    }
                }
                else
                {
                    stockCodeDisplay = SettingService.GetStringSetting(SettingEnum.StockCodeDisplay);
                }

                // The setting must name a StockCodeDisplayEnum member, or Enum.Parse throws.
                // UniqueCode gives Code and SerialNumber gives Serial Number; any other member, or
                // a blank setting, gives User Code.
                if (!string.IsNullOrWhiteSpace(stockCodeDisplay))
                {
                    StockCodeDisplayEnum stockCodeDisplayEnum = (StockCodeDisplayEnum)Enum.Parse(typeof(StockCodeDisplayEnum), stockCodeDisplay);
                    switch (stockCodeDisplayEnum)
                    {
                        case StockCodeDisplayEnum.UniqueCode:
                            visibilityDTO.StockCodeDisplayHeading = "Code";
                            break;
                        case StockCodeDisplayEnum.SerialNumber:
                            visibilityDTO.StockCodeDisplayHeading = "Serial Number";
                            break;
                        default:
                            visibilityDTO.StockCodeDisplayHeading = "User Code";
                            break;
                    }
                }
                else
                {
                    visibilityDTO.StockCodeDisplayHeading = "User Code";
                }
            }

            return visibilityDTO;
        }

        /// <summary>
        /// Work out the font size of a dynamic field on a main label
        /// </summary>
        private string CalculateMainLabelDynamicFieldFontSize(string reportName, DynamicFontTypeEnum parameterName, string stringToCalculate)
        {
            // The measured width picks a point size from descending thresholds per template and
            // parameter; unmatched pairs return 12pt. Example: a description width of 6000 on
            // SSD_ML_379B_DM_LD exceeds 5500 but not 10000, giving 14pt.
            int stringLength = CalculateStringLength(stringToCalculate);
            int fontSize = 12;

            switch (reportName)
            {
                case "SSD_ML_379B_DM_LD":
                case "SSD_ML_379B_DM_LDLI":
                case "SSD_ML_379B_DM_LDLIS":
                    switch (parameterName)
                    {
                        case DynamicFontTypeEnum.DescriptionFont:
                            if (stringLength > 17000) fontSize = 8;
                            else if (stringLength > 10000) fontSize = 10;
                            else if (stringLength > 5500) fontSize = 14;
                            else if (stringLength > 3500) fontSize = 16;
                            else if (stringLength > 2000) fontSize = 18;
                            else fontSize = 20;
                            break;
                        case DynamicFontTypeEnum.SiteAddressFont:
                            fontSize = stringLength > 8000 ? 8 : 10;
                            break;
                        // Only the LD, LDLI and LDLIS layouts size comments here; comments on
                        // other templates stay at 12pt.
                        case DynamicFontTypeEnum.CommentFont:
                            if (stringLength > 14000) fontSize = 6;
                            else if (stringLength > 9000) fontSize = 8;
                            else if (stringLength > 4000) fontSize = 10;
                            else fontSize = 11;
                            break;
                        case DynamicFontTypeEnum.TransferPointFont:
                            fontSize = stringLength > 8000 ? 10 : 12;
                            break;
                        case DynamicFontTypeEnum.CostCentreFont:
                            fontSize = stringLength > 8000 ? 10 : 12;
                            break;
                    }
                    break;
                // The GIAI_LDFA layout has no comment or cost centre sizes, so those stay at 12pt.
                case "SSD_ML_379B_DM_GIAI_LDFA":
                    switch (parameterName)
                    {
                        case DynamicFontTypeEnum.DescriptionFont:
                            if (stringLength > 17000) fontSize = 8;
                            else if (stringLength > 10000) fontSize = 10;
                            else if (stringLength > 5500) fontSize = 14;
                            else if (stringLength > 3500) fontSize = 16;
                            else if (stringLength > 2000) fontSize = 18;
                            else fontSize = 20;
                            break;
                        case DynamicFontTypeEnum.SiteAddressFont:
                            fontSize = stringLength > 8000 ? 8 : 10;
                            break;
                        case DynamicFontTypeEnum.TransferPointFont:
                            fontSize = stringLength > 8000 ? 10 : 12;
                            break;
                    }
                    break;
                case "SSD_ML_LB266_DM_Hosp":
                case "SSD_ML_LB266_DM_Hub":
                    switch (parameterName)
                    {
                        case DynamicFontTypeEnum.DescriptionFont:
                            if (stringLength > 10000) fontSize = 6;
                            else if (stringLength > 5500) fontSize = 8;
                            else fontSize = 10;
                            break;
                        // On LB266, the lower description font runs two points below the main one
                        // at each threshold, giving 4, 6 or 8pt.
                        case DynamicFontTypeEnum.DescriptionLowerFont:
                            if (stringLength > 10000) fontSize = 4;
                            else if (stringLength > 5500) fontSize = 6;
                            else fontSize = 8;
                            break;
                        case DynamicFontTypeEnum.SiteAddressFont:
                            if (stringLength > 8000) fontSize = 8;
                            else if (stringLength > 5000) fontSize = 10;
                            else fontSize = 12;
                            break;
                        case DynamicFontTypeEnum.TransferPointFont:
                            if (stringLength > 4000) fontSize = 6;
                            else if (stringLength > 2500) fontSize = 10;
                            else if (stringLength > 1500) fontSize = 11;
                            else fontSize = 12;
                            break;
                    }
                    break;
                case "SSD_ML_LB268_DM_1":
                    switch (parameterName)
                    {
                        case DynamicFontTypeEnum.DescriptionFont:
                            if (stringLength > 12000) fontSize = 8;
                            else if (stringLength > 7000) fontSize = 10;
                            else fontSize = 12;
                            break;
                        case DynamicFontTypeEnum.DescriptionLowerFont:
                            if (stringLength > 14500) fontSize = 5;
                            else if (stringLength > 6000) fontSize = 6;
                            else fontSize = 8;
                            break;
                        case DynamicFontTypeEnum.SiteAddressFont:
                            if (stringLength > 8000) fontSize = 8;
                            else if (stringLength > 5000) fontSize = 10;
                            else fontSize = 12;
                            break;
                        case DynamicFontTypeEnum.CodeFont:
                            if (stringLength > 4000) fontSize = 5;
                            else if (stringLength > 3000) fontSize = 6;
                            else fontSize = 8;
                            break;
                        case DynamicFontTypeEnum.TransferPointFont:
                            if (stringLength > 6500) fontSize = 8;
                            else if (stringLength > 4000) fontSize = 10;
                            else fontSize = 12;
                            break;
                    }
                    break;
                case "SSD_ML_378_LDWFA":
                case "SSD_ML_378_LDWFAG":
                case "SSD_ML_378_DM_LDWFAG":
                    // The 378 LDWFA layouts size only the description, from 14pt down to 6pt above
                    // a width of 16000.
                    if (parameterName == DynamicFontTypeEnum.DescriptionFont)
                    {
                        if (stringLength > 16000) fontSize = 6;
                        else if (stringLength > 12000) fontSize = 8;
                        else if (stringLength > 8000) fontSize = 10;
                        else if (stringLength > 5000) fontSize = 12;
                        else fontSize = 14;
                    }
                    break;
            }

            return fontSize.ToString() + "pt";
        }

        /// <summary>
        /// Work out the font size of a dynamic field on an additional label
        /// </summary>
        private string CalculateAdditionalLabelDynamicFieldFontSize(string reportName, DynamicFontTypeEnum parameterName, string stringToCalculate)
        {
            // Same threshold scheme for missing item, heavy, priority and free-format labels. For
            // example, an LB266 code wider than 4000 gives 8pt instead of 10pt.
            int stringLength = CalculateStringLength(stringToCalculate);
            int fontSize = 12;

            switch (reportName)
            {
                case "SSD_MIL_378":
                    if (parameterName == DynamicFontTypeEnum.DescriptionFont)
                    {
                        if (stringLength > 16000) fontSize = 7;
                        else if (stringLength > 10000) fontSize = 8;
                        else if (stringLength > 6000) fontSize = 10;
                        else fontSize = 12;
                    }
                    break;
                case "SSD_MIL_379_B_L":
                    if (parameterName == DynamicFontTypeEnum.DescriptionFont)
                    {
                        if (stringLength > 10000) fontSize = 10;
                        else if (stringLength > 5500) fontSize = 14;
                        else if (stringLength > 3500) fontSize = 16;
                        else if (stringLength > 2000) fontSize = 18;
                        else fontSize = 20;
                    }
                    break;
                case "SSD_MIL_379":
                case "SSD_MIL_LB085":
                    if (parameterName == DynamicFontTypeEnum.DescriptionFont)
                    {
                        if (stringLength > 4500) fontSize = 8;
                        else if (stringLength > 3500) fontSize = 9;
                        else fontSize = 10;
                    }
                    break;
                case "SSD_MIL_LB266":
                case "SSD_HL_LB266":
                case "SSD_PL_LB266":
                case "SSD_FFL_LB266":
                    if (parameterName == DynamicFontTypeEnum.CodeFont)
                    {
                        fontSize = stringLength > 4000 ? 8 : 10;
                    }
                    else if (parameterName == DynamicFontTypeEnum.DescriptionFont)
                    {
                        if (stringLength > 10000) fontSize = 8;
                        else if (stringLength > 4500) fontSize = 10;
                        else if (stringLength > 3500) fontSize = 11;
                        else fontSize = 12;
                    }
                    break;
                case "SSD_PL_378":
                    switch (parameterName)
                    {
                        case DynamicFontTypeEnum.DescriptionFont:
                            if (stringLength > 16000) fontSize = 7;
                            else if (stringLength > 10000) fontSize = 8;
                            else if (stringLength > 6000) fontSize = 10;
                            else fontSize = 12;
                            break;
                        case DynamicFontTypeEnum.CommentFont:
                            fontSize = stringLength > 10000 ? 10 : 12;
                            break;
                    }
                    break;
            }

            return fontSize.ToString() + "pt";
        }

        /// <summary>
        /// Work out the font size of a dynamic field on a tray flyer sheet
        /// </summary>
        private string CalculateTrayFlyerSheetDynamicFieldFontSize(string reportName, DynamicFontTypeEnum parameterName, string stringToCalculate)
        {
            int stringLength = CalculateStringLength(stringToCalculate);
            int fontSize = 12;

            if (reportName == "SSD_TFS_DM_L_C" && parameterName == DynamicFontTypeEnum.DescriptionFont)
            {
                // Flyer descriptions print large: 40pt up to 5000, 32pt up to and including 9001,
                // and 24pt beyond. Every other template or parameter gives 12pt.
                if (stringLength > 9001) fontSize = 24;
                else if (stringLength > 5000) fontSize = 32;
                else fontSize = 40;
            }

            return fontSize.ToString() + "pt";
        }

        /// <summary>
        /// Work out the font size of a dynamic field on a tray tag
        /// </summary>
        private string CalculateTrayTagDynamicFieldFontSize(string reportName, DynamicFontTypeEnum parameterName, string stringToCalculate)
        {
            // Per-tag fonts for the TTW and TT_DM_5/6 layouts. On the narrower layouts, transfer
            // point widths above 8500 drop to 4pt.
            int stringLength = CalculateStringLength(stringToCalculate);
            int fontSize = 12;

            switch (reportName)
            {
                case "SSD_TTW_1":
                    switch (parameterName)
                    {
                        case DynamicFontTypeEnum.DescriptionFont:
                            if (stringLength > 15000) fontSize = 6;
                            else if (stringLength > 10500) fontSize = 8;
                            else fontSize = 10;
                            break;
                        case DynamicFontTypeEnum.TransferPointFont:
                            if (stringLength > 4500) fontSize = 6;
                            else if (stringLength > 3000) fontSize = 8;
                            else fontSize = 10;
                            break;
                    }
                    break;
                case "SSD_TTW_2":
                case "SSD_TTW_DM_2":
                    switch (parameterName)
                    {
                        case DynamicFontTypeEnum.DescriptionFont:
                            if (stringLength > 15000) fontSize = 6;
                            else if (stringLength > 10500) fontSize = 8;
                            else fontSize = 10;
                            break;
                        case DynamicFontTypeEnum.TransferPointFont:
                            if (stringLength > 8500) fontSize = 4;
                            else if (stringLength > 7000) fontSize = 6;
                            else fontSize = 8;
                            break;
                    }
                    break;
                case "SSD_TT_DM_5":
                case "SSD_TT_DM_6":
                    if (parameterName == DynamicFontTypeEnum.TransferPointFont)
                    {
                        if (stringLength > 8500) fontSize = 4;
                        else if (stringLength > 7000) fontSize = 6;
                        else fontSize = 8;
                    }
                    break;
            }

            return fontSize.ToString() + "pt";
        }

        /// <summary>
        /// Approximate the printed width of a string from per-character widths
        /// </summary>
        private int CalculateStringLength(string value)
        {
            // Sums a fixed weight per character; null or empty gives 0, and unlisted characters
            // such as v, q, V and Q add 120. Example: Tray 1 gives 209 + 120 + 173 + 164 + 111 +
            // 178 = 955. Every font threshold in this class compares against these sums.
            int length = 0;
            if (string.IsNullOrEmpty(value))
            {
                return length;
            }

            foreach (char character in value)
            {
                switch (character)
                {
                    case 'i':
                    case 'l':
                        length += 78;
                        break;
                    case 'j':
                        length += 93;
                        break;
                    case '.':
                        length += 100;
                        break;
                    case 'f':
                        length += 105;
                        break;
                    case 't':
                    case ' ':
                        length += 111;
                        break;
                    case '(':
                    case ')':
                    case 'r':
                        length += 120;
                        break;
                    case 'I':
                        length += 122;
                        break;
                    case 'J':
                        length += 136;
                        break;
                    case 's':
                    case 'z':
                        length += 145;
                        break;
                    case 'c':
                        length += 151;
                        break;
                    case 'x':
                        length += 162;
                        break;
                    case 'L':
                        length += 163;
                        break;
                    case 'k':
                    case 'y':
                        length += 164;
                        break;
                    case 'F':
                        length += 171;
                        break;
                    case 'a':
                    case 'e':
                        length += 173;
                        break;
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                    case 'o':
                        length += 178;
                        break;
                    case '-':
                    case 'P':
                    case 'b':
                    case 'd':
                    case 'g':
                    case 'p':
                        length += 180;
                        break;
                    case 'S':
                    case 'Z':
                    case 'h':
                    case 'n':
                    case 'u':
                        length += 182;
                        break;
                    case 'E':
                        length += 184;
                        break;
                    case 'Y':
                        length += 189;
                        break;
                    case 'B':
                    case 'K':
                    case 'X':
                        length += 191;
                        break;
                    case 'A':
                    case 'C':
                    case 'R':
                        length += 196;
                        break;
                    case 'T':
                        length += 209;
                        break;
                    case 'U':
                        length += 215;
                        break;
                    case 'N':
                        length += 216;
                        break;
                    case 'G':
                        length += 218;
                        break;
                    case 'D':
                    case 'H':
                    case 'O':
                        length += 220;
                        break;
                    case 'M':
                        length += 251;
                        break;
                    case 'm':
                        length += 273;
                        break;
                    case 'w':
                        length += 291;
                        break;
                    case 'W':
                    case '_':
                        length += 293;
                        break;
                    default:
                        length += 120;
                        break;
                }
            }

            return length;
        }

        #endregion

        #region Locate Pack Functionality

        /// <summary>
        /// Get the Name of the Locate Document Report
        /// </summary>
        /// <returns>The Name of the Location Document Report</returns>
        public string GetLocationDocumentName()
        {
            return "SSD_LocationDocument";
        }

        /// <summary>
        /// Generate the Location Document with the provided data information.
        /// </summary>
        /// <param name="data">Find Pack response object</param>
        /// <returns>The resulting local report</returns>
        public LocalReportDataViewModel GenerateLocationDocument(LocatePackResultDTO data, bool isItemModule)
        {
            string reportName = GetLocationDocumentName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            #region Push in our item data
            List<LocatePackResultDTO> generalList = new List<LocatePackResultDTO>();
            generalList.Add(data);
            BindDataSource(controlledReport, "General", generalList);

            List<PackHeaderDTO> packWrapper = new List<PackHeaderDTO>();

            // Clear the shelf location unless we're in the Stock or Unpack module.
            if (AuthorizationService.ActiveModule != ModuleEnum.Stock
                && AuthorizationService.ActiveModule != ModuleEnum.Unpack)
                data.pack.ShelfLocationDesc = string.Empty;

            // The bound pack is the caller's own object, so the shelf location cleared just above
            // for modules other than Stock and Unpack stays cleared after the call.
            packWrapper.Add(data.pack);
            BindDataSource(controlledReport, "Pack", packWrapper);

            List<StockHeaderDTO> stockWrapper = new List<StockHeaderDTO>();
            stockWrapper.Add(data.stock);
            BindDataSource(controlledReport, "Stock", stockWrapper);
            #endregion

            // IsItemModule is passed through as given. The two hide flags are the inverses of the
            // FindPack settings.
            SetParameter(controlledReport, "IsItemModule", isItemModule.ToString());

            SetParameter(controlledReport, "HideProductCode", (!SettingService.GetBooleanSetting(SettingEnum.FindPackHideProductCode)).ToString());

            SetParameter(controlledReport, "HideSerialNumber", (!SettingService.GetBooleanSetting(SettingEnum.FindPackHideSerialNumber)).ToString());

            return _localReportData;
        }
        #endregion

        #region Loan Kit Request Packaging
        /// <summary>
        /// Get the Name of the Loan Kit Request Document
        /// </summary>
        /// <returns>The Name of the Loan Kit Request Document</returns>
        public string GetLoanKitPaperworkName()
        {
            return "SSD_LoanRequest";
        }

        public LocalReportDataViewModel GenerateLoanKitPaperwork(LoanKitPaperworkDataSourceDTO data)
        {
            string reportName = GetLoanKitPaperworkName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Edits go to the clone. The barcode encodes the clone's BarcodeValue as given, with
            // no lot added.
            LoanKitPaperworkDataSourceDTO dataClone = data.Clone() as LoanKitPaperworkDataSourceDTO;

            #region Print Barcode
            Image barcodeImage = BarcodeService.MakeBarcodeImage(dataClone.BarcodeValue, 1, 50, false);

            MemoryStream barcodeImageStream = new MemoryStream();
            barcodeImage.Save(barcodeImageStream, ImageFormat.Png);
            dataClone.Barcode = barcodeImageStream.ToArray();
            #endregion

            List<LoanKitPaperworkDataSourceDTO> loanKitList = new List<LoanKitPaperworkDataSourceDTO>();
            loanKitList.Add(dataClone);
            BindDataSource(controlledReport, "LoanKit", loanKitList);

            BindDataSource(controlledReport, "LoanKitPack", dataClone.Items);

            return _localReportData;
        }
        #endregion

        #region Booking Pick List Packaging

        public string GetBookingPickListName()
        {
            return "SSD_BookingPickList";
        }

        public LocalReportDataViewModel GenerateBookingPickList(IList<BookingPickListDTO> dataList)
        {
            string reportName = GetBookingPickListName();
            LocalReport controlledReport = PrintDisplayService.CreateLocalReport(reportName);

            _localReportData = new LocalReportDataViewModel(controlledReport, reportName);

            // Binds the list as given, with no barcode or parameters.
            BindDataSource(controlledReport, "Data", dataList);

            return _localReportData;
        }

        #endregion

        #region Report Models

        /// <summary>
        /// A missing item row on a label or checklist
        /// </summary>
        public sealed class LabelMissingItemModel : NotificationObject
        {
            /// <summary>
            /// Description and reference are fixed at construction. All reason-related properties
            /// read through to the wrapped DTO, so later changes to it show up here.
            /// </summary>
            private string _description;
            private string _reference;
            private MainLabelMissingReasonDTO _dto;

            public LabelMissingItemModel(string description, string reference, MainLabelMissingReasonDTO missingReasonDTO)
            {
                _description = description;
                _reference = reference;
                _dto = missingReasonDTO;
            }

            public string Description
            {
                get { return _description; }
            }

            public string Reference
            {
                get { return _reference; }
            }

            public string Reason
            {
                get { return _dto.ReasonText; }
            }

            public long Quantity
            {
                get { return _dto.Quantity; }
            }

            public RepairServiceTypeEnum Type
            {
                get { return _dto.ReasonType; }
            }

            public ConcessionStatusEnum ConcessionStatus
            {
                get { return _dto.ConcessionStatus; }
            }

            public DateTime? RemovedDate
            {
                get { return _dto.CreationDate; }
            }

            /// <summary>
            /// Reason type name and text, for example Repair - Bent tip.
            /// </summary>
            public string FullReason
            {
                get { return _dto.ReasonType.ToString() + " - " + _dto.ReasonText; }
            }

            public string DescriptionWithReason
            {
                get
                {
                    // Example: Forceps with a Repair reason gives Forceps (Repair). With a
                    // concession status other than None, the status is added before the word
                    // Concession.
                    if (_dto.ConcessionStatus != ConcessionStatusEnum.None)
                    {
                        return string.Format("{0} ({1} - {2} Concession)", _description, _dto.ReasonType.ToString(), _dto.ConcessionStatus.ToString());
                    }

                    return string.Format("{0} ({1})", _description, _dto.ReasonType.ToString());
                }
            }

            public string DescriptionWithShortReason
            {
                get
                {
                    // Short form used for width checks: Forceps with a Missing reason and a
                    // concession gives Forceps (MC), and an unknown reason type gives a question
                    // mark.
                    StringBuilder descriptionSB = new StringBuilder(_description + " (");
                    switch (_dto.ReasonType)
                    {
                        case RepairServiceTypeEnum.Repair:
                            descriptionSB.Append("R");
                            break;
                        case RepairServiceTypeEnum.Service:
                            descriptionSB.Append("S");
                            break;
                        case RepairServiceTypeEnum.Missing:
                            descriptionSB.Append("M");
                            break;
                        default:
                            descriptionSB.Append("?");
                            break;
                    }

                    if (_dto.ConcessionStatus != ConcessionStatusEnum.None)
                    {
                        descriptionSB.Append("C");
                    }

                    descriptionSB.Append(")");
                    return descriptionSB.ToString();
                }
            }
        }

        /// <summary>
        /// Header of the production issue pick list
        /// </summary>
        public sealed class ProduceStockPickListHeaderViewModel : NotificationObject
        {
            /// <summary>
            /// Wraps the issue DTO. Only BarcodeImage and HideAlternateLocation are set after
            /// construction, by the pick list generator.
            /// </summary>
            private StockIssueFullDTO _issue;

            public ProduceStockPickListHeaderViewModel(StockIssueFullDTO issue)
            {
                _issue = issue;
            }

            public int IssueVersionNO
            {
                get { return _issue.VersionNo; }
            }

            public DateTime CreationDate
            {
                get { return _issue.CreationDate; }
            }

            public string CreationName
            {
                get { return _issue.CreatedBy; }
            }

            public string IssueUniqueCode
            {
                get { return _issue.UniqueCode; }
            }

            public DateTime LastUpdateOn
            {
                get { return _issue.LastUpdateDate; }
            }

            public string LastUpdateBy
            {
                get { return _issue.LastUpdatedBy; }
            }

            public string FromLocation
            {
                get { return _issue.IssueFromLocation; }
            }

            public byte[] BarcodeImage { get; set; }

            public bool HideAlternateLocation { get; set; }
        }

        /// <summary>
        /// A row of the production issue pick list
        /// </summary>
        public sealed class ProduceStockPickListViewModel : NotificationObject
        {
            /// <summary>
            /// One row per issue, stock and store location. Issue fields repeat on every row, and
            /// IsPrimary feeds the header's alternate location switch.
            /// </summary>
            private StockIssueFullDTO _issue;
            private IssueStockDTO _issueStock;
            private IssueStockStoreLocationDTO _stockStoreLocation;

            public ProduceStockPickListViewModel(StockIssueFullDTO issue, IssueStockDTO issueStock, IssueStockStoreLocationDTO stockStoreLocation)
            {
                _issue = issue;
                _issueStock = issueStock;
                _stockStoreLocation = stockStoreLocation;
            }

            public int IssueVersionNO
            {
                get { return _issue.VersionNo; }
            }

            public DateTime CreationDate
            {
                get { return _issue.CreationDate; }
            }

            public string CreationName
            {
                get { return _issue.CreatedBy; }
            }

            public string IssueUniqueCode
            {
                get { return _issue.UniqueCode; }
            }

            public DateTime LastUpdateOn
            {
                get { return _issue.LastUpdateDate; }
            }

            public string LastUpdateBy
            {
                get { return _issue.LastUpdatedBy; }
            }

            public string FromLocation
            {
                get { return _issue.IssueFromLocation; }
            }

            public string StockUniqueCode
            {
                get { return _issueStock.UniqueCode; }
            }

            public string StockDescription
            {
                get { return _issueStock.StockDescription; }
            }

            public string ManufacturerName
            {
                get { return _issueStock.ManufacturerName; }
            }

            public string SupplierName
            {
                get { return _issueStock.SupplierName; }
            }

            public string StoreLocation
            {
                get { return _stockStoreLocation.StoreLocationName; }
            }

            public string BatchReference
            {
                get { return _stockStoreLocation.BatchReference; }
            }

            public DateTime? ExpiryDate
            {
                get { return _stockStoreLocation.ExpiryDate; }
            }

            public int Quantity
            {
                get { return _stockStoreLocation.IssueQuantity; }
            }

            public int AvailableQuantity
            {
                get { return _stockStoreLocation.RemainingQuantity; }
            }

            public bool IsPrimary
            {
                get { return _stockStoreLocation.IsPrimary; }
            }
        }

        /// <summary>
        /// A row of the stock issue note
        /// </summary>
        public sealed class StockIssueNoteViewModel : NotificationObject
        {
            private StockIssueHeaderDTO _issue;
            private IssueStockDTO _stock;

            public StockIssueNoteViewModel(StockIssueHeaderDTO issue, IssueStockDTO stock)
            {
                _issue = issue;
                _stock = stock;
            }

            public int IssueVersionNO
            {
                get { return _issue.VersionNo; }
            }

            /// <summary>
            /// IssueDate and IssuedBy come from the header's last update, not its creation.
            /// </summary>
            public DateTime IssueDate
            {
                get { return _issue.LastUpdateDate; }
            }

            public string IssuedBy
            {
                get { return _issue.LastUpdatedBy; }
            }

            public string IssueUniqueCode
            {
                get { return _issue.UniqueCode; }
            }

            public string FromLocation
            {
                get { return _issue.IssueFromLocation; }
            }

            public string ToLocation
            {
                get { return _issue.IssueToLocation; }
            }

            public byte[] BarcodeImage { get; set; }

            /// <summary>
            /// Quantity is the required quantity of the stock line.
            /// </summary>
            public int Quantity
            {
                get { return _stock.QuantityRequired; }
            }

            public string StockUniqueCode
            {
                get { return _stock.UniqueCode; }
            }

            public string StockDescription
            {
                get { return _stock.StockDescription; }
            }

            public decimal DeliveryCharge
            {
                get { return _stock.DeliveryCharge; }
            }

            public decimal ExtraCharge
            {
                get { return _stock.ExtraCharge; }
            }

            public decimal ConsumableCharge
            {
                get { return _stock.ConsumableCharge; }
            }

            public decimal Labour
            {
                get { return _stock.Labour; }
            }

            public decimal VAT
            {
                get { return _stock.VAT; }
            }
        }

        /// <summary>
        /// The report parameters whose font size is calculated
        /// </summary>
        private enum DynamicFontTypeEnum
        {
            /// <summary>
            /// Member names double as report parameter names through ToString, so renaming one
            /// changes which template parameter receives the font size.
            /// </summary>
            CodeFont = 0,
            DescriptionFont = 1,
            DescriptionLowerFont = 2,
            SiteAddressFont = 3,
            CommentFont = 4,
            TransferPointFont = 5,
            CostCentreFont = 6,
            Level1Font = 7,
            Level2Font = 8,
            OperatorFont = 9,
        }

        #endregion
    }
}
