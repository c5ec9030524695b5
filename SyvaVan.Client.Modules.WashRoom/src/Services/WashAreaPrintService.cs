/*
 * Works out how many checklists and labels to print for each unloaded washer pack and sends them
 * to the laser and label printers. UnloadPrintRequest fetches main-label data for all packs in one
 * request, then, in its callback, fills the instance count fields for each pack from either system
 * settings or the pack's own print options. The private print helpers read those fields, so a
 * pack's counts must be set before its helpers run; the next pack overwrites them.
 */
namespace SyvaVan.Client.Modules.WashRoom.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using log4net;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Printing.DataServices;
    using SyvaVan.Common;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Common.Requests.Report;

    [Export(typeof(IWashAreaPrintService))]
    public class WashAreaPrintService : NavigationAwareViewModel, IWashAreaPrintService
    {
        /// <summary>
        /// Used only for debug logging when an alternative checklist cannot be fetched.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Import]
        protected ISettingsService SettingsService { get; set; }
        
        /// <summary>
        /// Every print path in this class ends in a call on this service.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        /// <summary>
        /// Counts shared between UnloadPrintRequest and the print helpers; they hold the values of
        /// the pack most recently processed.
        /// </summary>
        private int _noOfChecklists;
        private int _noOfTrayFlyerSheet;
        private int _noOfMainLabels;
        private int _noOfSecondaryLabels;
        private int _noOfHeavyLabel;
        private int _noOfFreeFormatLabel;
        private int _noOfPriorityLabel;
        private int _noOfMissingItemLabel;
        private bool _hasItemActionLabels;

        /// <summary>
        /// Item action labels are requested so that _hasItemActionLabels can be set for each pack.
        /// Nothing prints until the response arrives, and a failed response prints nothing and
        /// raises no busy events.
        /// </summary>
        public void UnloadPrintRequest(IList<PackTrackingWasherDTO> packs, bool isLotNumberIncrease, bool printSpecifiedDocuments)
        {
            DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest
            {
                PackIds = packs.Select(x => x.PackId).ToList(),
                IncludeItemActionLabels = true
            },
            (response) =>
            {
                if (response.IsSuccess)
                {
                    // Busy begin and end bracket the whole pack loop, giving one busy period for
                    // all packs.
                    EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");

                    SettingService.GetNumberSetting(SettingEnum.Printing_NoOfPriorityLabels);

                    foreach (var pack in packs)
                    {
                        // Packs are matched by PackDetailId against the entity Id; a pack with no
                        // match is skipped without a message, and if several entities share the Id
                        // only the first is used.
                        MainLabelDataSourceDTO data = response.Entities.FirstOrDefault(x => x.Id == pack.PackDetailId);
                        if (data != null)
                        {
                            // printSpecifiedDocuments takes counts from system-wide settings,
                            // otherwise the pack's PrintOption supplies them; either way the
                            // optional label counts restart at zero so the previous pack's values
                            // cannot carry over.
                            if (printSpecifiedDocuments)
                            {
                                _noOfChecklists = (int)SettingService.GetNumberSetting(SettingEnum.System_Printing_NoOfChecklists);
                                _noOfMainLabels = (int)SettingService.GetNumberSetting(SettingEnum.System_Printing_NoOfMainLabels);
                                _noOfSecondaryLabels = (int)SettingService.GetNumberSetting(SettingEnum.System_Printing_NoOfSecondaryLabels);
                                _noOfPriorityLabel = 0;
                                _noOfFreeFormatLabel = 0;
                                _noOfMissingItemLabel = 0;
                                _noOfTrayFlyerSheet = 0;
                                _noOfHeavyLabel = 0;
                            }
                            else
                            {
                                _noOfChecklists = data.PrintOption.NoOfCheckLists;
                                _noOfMainLabels = data.PrintOption.NoOfMainLabels;
                                _noOfSecondaryLabels = data.PrintOption.NoOfSecondaryLabels;
                                _noOfPriorityLabel = 0;
                                _noOfFreeFormatLabel = 0;
                                _noOfMissingItemLabel = 0;
                                _noOfTrayFlyerSheet = 0;
                                _noOfHeavyLabel = 0;
                            }
                            
                            // ItemActionLabels must be non-null here, since Enumerable.Any throws
                            // on null.
                            _hasItemActionLabels = data.ItemActionLabels.Any();

                            //Heavy
                            if (data.Heavy)
                            {
                                if (printSpecifiedDocuments)
                                {
                                    _noOfHeavyLabel = (int)SettingService.GetNumberSetting(SettingEnum.System_Printing_NoOfHeavyLabels);
                                }
                                else
                                {
                                    _noOfHeavyLabel = data.PrintOption.NoOfHeavyLabels;
                                }
                            }

                            // tray flyer sheet
                            if (_noOfChecklists > 0)
                            {
                                // One tray flyer sheet is added only when at least one checklist
                                // will print and the applicable source asks for it. This runs
                                // before the alternative-checklist step, so the flyer count can
                                // stay at 1 after the checklist count is zeroed.
                                if ((!printSpecifiedDocuments && data.PrintOption.PrintTrayFlyer) || (printSpecifiedDocuments && SettingService.GetBooleanSetting(SettingEnum.System_Printing_PrintTrayFlyer)))
                                {
                                    _noOfTrayFlyerSheet = 1;
                                }
                            }

                            // Print Priority Label
                            if (data.PriorityType != PackPriorityEnum.Standard)
                            {
                                 //Do not print a Priority label if packs Task type is "Service Level" and "TP - SLA Suppress Print Label" setting is Yes
                                if (((data.SystemPriorityType.HasValue) 
                                    && (data.SystemPriorityType.Value == PackSystemPriorityEnum.ServiceLevel) 
                                    && (data.PrintOption.TransferPointSLASuppressPriorityLabel.HasValue)
                                    && (data.PrintOption.TransferPointSLASuppressPriorityLabel.Value == true)))
                                {
                                    // Reached only for a non-Standard pack whose system priority
                                    // is ServiceLevel and whose SLA suppress option is present and
                                    // true; a null suppress option goes to the else branch and
                                    // prints labels.
                                    _noOfPriorityLabel = 0;
                                }
                                else
                                {
                                    if (printSpecifiedDocuments)
                                    {
                                        _noOfPriorityLabel = (int)SettingService.GetNumberSetting(SettingEnum.System_Printing_NoOfPriorityLabels);
                                    }
                                    else
                                    {
                                        _noOfPriorityLabel = data.PrintOption.NoOfPriorityLabels;
                                    }
                                }
                            }

                            // free format label
                            if (!string.IsNullOrWhiteSpace(data.FreeFormatLabel))
                            {
                                // Counted only when the pack has non-blank free format text.
                                if (printSpecifiedDocuments)
                                {
                                    _noOfFreeFormatLabel = (int)SettingService.GetNumberSetting(SettingEnum.System_Printing_NoOfFreeFormatLabels);
                                }
                                else
                                {
                                    _noOfFreeFormatLabel = data.PrintOption.NoOfFreeFormatLabels;
                                }
                            }

                            //Missing items
                            if (data.IsTrackable && data.Items != null)
                            {
                                // Needs a trackable pack with an item list in which at least one
                                // item has a positive MissingQuantity.
                                if (data.Items.Any(x => x.MissingQuantity > 0))
                                {
                                    if (printSpecifiedDocuments)
                                    {
                                        _noOfMissingItemLabel = (int)SettingService.GetNumberSetting(SettingEnum.System_Printing_NoOfMissingItemLabels);
                                    }
                                    else
                                    {
                                        _noOfMissingItemLabel = data.PrintOption.NoOfMissingItemsLabels;
                                    }
                                }
                            }

                            // Only the printing steps are inside the try, so an exception there is
                            // reported for this pack and the loop continues with the next one.
                            try
                            {
                                //Print alternative checklist
                                if (data.PrintOption.HasAlternativeChecklist)
                                {
                                    // The alternative document replaces the standard checklist:
                                    // both the local count and the DTO's NoOfCheckLists are zeroed
                                    // before the DTO reaches the print helpers.
                                    _noOfChecklists = 0;
                                    data.PrintOption.NoOfCheckLists = 0;
                                    // This issues its own request and prints in that request's
                                    // callback.
                                    this.PrintAlternativeChecklist(data);
                                }

                                // When printing starts at the pack's own lot, counts are scaled by
                                // Quantity; e.g. Quantity 3 with 2 main labels and 1 checklist
                                // gives 6 main labels and 3 checklists. Heavy label and tray flyer
                                // counts are passed unscaled.
                                if (pack.PrintFromLotNumber == data.Lot)
                                {
                                    _noOfChecklists = _noOfChecklists * pack.Quantity;
                                    _noOfMainLabels = _noOfMainLabels * pack.Quantity;
                                    _noOfSecondaryLabels = _noOfSecondaryLabels * pack.Quantity;
                                    _noOfPriorityLabel = _noOfPriorityLabel * pack.Quantity;
                                    _noOfFreeFormatLabel = _noOfFreeFormatLabel * pack.Quantity;
                                    _noOfMissingItemLabel = _noOfMissingItemLabel * pack.Quantity;

                                    this.PrintChecklistControl(data);
                                    this.PrintLabelControl(data);
                                }
                                else
                                {
                                    //Eg when printing W100-W103
                                    PrintMultiChecklistControl(data, pack.PrintFromLotNumber);
                                    // Multi-lot printing receives the counts without multiplying
                                    // by Quantity, together with the lot number to start from.
                                    PrintMultiLabelControl(data, pack.PrintFromLotNumber);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The user sees the exception message, with the full exception
                                // text in FullMessage.
                                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                                {
                                    Title = "Print Error",
                                    Content = string.Format("There has been an error printing{0} - {1}", System.Environment.NewLine, ex.Message),
                                    FullMessage = ex.ToString(),
                                    VersionError = false
                                });
                            }
                        }
                    }

                    // Published once after all packs, also when some packs failed to print.
                    EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");
                }
                
            });
        }
        
        /// <summary>
        /// Fetches the pack's checklist media by PackId and prints one copy on the default laser
        /// printer. A failed response or missing entity prints nothing and is only logged at debug
        /// level, using the server's FailureReason when it is non-empty.
        /// </summary>
        private void PrintAlternativeChecklist(MainLabelDataSourceDTO data)
        {
            DataService.DispatchRequest<GetMediaForChecklistRequest, MediaFileResponse>(new GetMediaForChecklistRequest { EntityId = data.PackId },
            (response) =>
            {
                if (response.IsSuccess && response.Entity != null)
                {
                    // Print Alternative checklist
                    this.DirectPrintService.PrintMediaFile(response.Entity, base.PrinterService.DefaultLaserPrinter, 1);
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        string failureReason = "Checklist Document not found";
                        if (!string.IsNullOrEmpty(response.FailureReason)) { failureReason = response.FailureReason; }

                        log.Debug(string.Format("Wash Area Print Service - Print Alt Checklist - Failed: {0} - {1} - {2} - {3}", data.PackId, data.UniqueCode, data.Description, failureReason));
                    }
                }
            });
        }
       
        /// <summary>
        /// Uses the counts already stored in the fields, so it must run after they are set for this
        /// pack; the adjust-value key setting is read on every call.
        /// </summary>
        private void PrintChecklistControl(MainLabelDataSourceDTO data)
        {
            bool showAdjustValueKey = SettingService.GetBooleanSetting(SettingEnum.PrintAdjustValue_ShowKey);
            this.DirectPrintService.PrintChecklistCollection(data, base.PrinterService.DefaultLaserPrinter, _noOfChecklists, _noOfTrayFlyerSheet, false, showAdjustValueKey);
        }

        private void PrintLabelControl(MainLabelDataSourceDTO data)
        {
            // All label type counts go to the default label printer in one call.
            this.DirectPrintService.PrintLabelCollection(data, base.PrinterService.DefaultLabelPrinter, _noOfMainLabels, _noOfSecondaryLabels, _noOfHeavyLabel, _noOfPriorityLabel, _noOfFreeFormatLabel, _noOfMissingItemLabel, _hasItemActionLabels, false);
        }

        private void PrintMultiChecklistControl(MainLabelDataSourceDTO baseData, int fromLotNumber)
        {
            bool showAdjustValueKey = SettingService.GetBooleanSetting(SettingEnum.PrintAdjustValue_ShowKey);
            // Same counts and printer as the single-lot checklist print, plus the starting lot
            // number.
            this.DirectPrintService.PrintChecklistCollectionMultiLot(baseData, base.PrinterService.DefaultLaserPrinter, fromLotNumber, _noOfChecklists, _noOfTrayFlyerSheet, false, showAdjustValueKey);
        }

        private void PrintMultiLabelControl(MainLabelDataSourceDTO baseData, int fromLotNumber)
        {
            // Same as PrintLabelControl, plus the starting lot number.
            this.DirectPrintService.PrintLabelCollectionMultiLot(baseData, base.PrinterService.DefaultLabelPrinter, fromLotNumber, _noOfMainLabels, _noOfSecondaryLabels, _noOfHeavyLabel, _noOfPriorityLabel, _noOfFreeFormatLabel, _noOfMissingItemLabel, _hasItemActionLabels, false);
        }
    }
}
