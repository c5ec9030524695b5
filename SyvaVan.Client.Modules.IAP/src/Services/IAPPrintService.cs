/*
 * Drives the printing or on-screen display of a pack's checklists, tray flyer sheets and labels,
 * and decides this separately for each device. Checklist and tray flyer work goes to the laser
 * printer and label work to the label printer, and PrinterService.IsPrintToScreen decides whether
 * each is shown as popup views or sent through DirectPrintService. The public requests (single
 * pack, reprint, soft pack, multi-lot and a queue of supplementaries) store their counts and
 * options in shared fields, which the later steps read, and then hand off to PrintOrDisplayControl
 * or PrintOrDisplayMultiControl. Display runs as a step machine over _typeProcess, _laserProcess
 * and _labelProcess, and advances each time a popup view publishes its event. Printing subscribes
 * to completion events and ends the busy state once every started job has reported back, while
 * EndProcess also advances the supplementaries queue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation;
using SyvaVan.Client.Modules.Printing.DataServices;

namespace SyvaVan.Client.Modules.IAP.Services
{
    /// <summary>
    /// Exported through MEF under IIAPPrintService, so parts importing that interface receive this
    /// class.
    /// </summary>
    [Export(typeof (IIAPPrintService))]
    public class IAPPrintService : NavigationAwareViewModel, IIAPPrintService
    {
        #region | Fields |
        
        /// <summary>
        /// Passed to the checklist print and display steps. It is set by the single-pack, reprint
        /// and soft pack paths but not by the multi-lot request.
        /// </summary>
        private bool _groupStockItems;
        /// <summary>
        /// True while a soft pack is handled: the checklist steps then use _softPackdata and the
        /// soft pack checklist view instead of _data.
        /// </summary>
        private bool _isSoftPackChecklist;
        /// <summary>
        /// Only the multi-lot request sets this to true. It is forwarded to the label print calls
        /// and to the main label view as IsSupplementary.
        /// </summary>
        private bool _isSupplementary;
        /// <summary>
        /// Adds the SetChecking parameter to checklist display and is passed to checklist printing;
        /// reprints always set it true and soft packs false.
        /// </summary>
        private bool _checkForSetChecking;
        /// <summary>
        /// The _noOf fields below hold the copies wanted for the current request. Zero makes the
        /// display steps skip that kind and leaves it out of the device routing checks.
        /// </summary>
        private int _noOfChecklists;
        private int _noOfTrayFlyerSheet;
        private int _noOfMainLabels;
        private int _noOfSecondaryLabels;
        private int _noOfHeavyLabel;
        private int _noOfFreeFormatLabel;
        private int _noOfPriorityLabel;
        private int _noOfMissingItemLabel;
        /// <summary>
        /// Item action labels have no count: when true, the display step shows every entry in
        /// _data.ItemActionLabels once.
        /// </summary>
        private bool _hasItemActionLabels;
        /// <summary>
        /// The pack document currently shown or printed. It stays null in a soft pack request that
        /// needs no labels, and in multi-lot display it is replaced by a fresh clone for each lot.
        /// </summary>
        private MainLabelDataSourceDTO _data;
        /// <summary>
        /// Multi-lot template. Its Lot is the last lot the display loop shows, it is cloned per lot
        /// for display, and it is passed whole to the multi-lot print calls.
        /// </summary>
        private MainLabelDataSourceDTO _baseData;
        /// <summary>
        /// Soft pack source, used for the soft pack checklist and, through its items, to rebuild
        /// the item list of the fetched label data.
        /// </summary>
        private SoftPackLabelDTO _softPackdata;
        /// <summary>
        /// First lot of a multi-lot request, passed to the multi-lot print calls.
        /// </summary>
        private int _fromLotNumber;
        /// <summary>
        /// Walks upward from _fromLotNumber to _baseData.Lot during multi-lot display and is
        /// advanced by NextLabelRequest.
        /// </summary>
        private int _currentLotNumber;

        /// <summary>
        /// Printer names chosen per request, and IsPrintToScreen on them decides display versus
        /// print. Label printing uses _labelPrinter, which the multi-lot request can override,
        /// while the checklist print calls pass PrinterService.DefaultLaserPrinter directly.
        /// </summary>
        private string _labelPrinter;
        private string _laserPrinter;

        /// <summary>
        /// Set while a print job is outstanding and cleared by the completion handlers; the print
        /// process ends only when both are false.
        /// </summary>
        private bool _isLabelPrinting;
        private bool _isLaserPrinting;
        /// <summary>
        /// Routing results of the latest routing call. Each device goes either to the screen or to
        /// the printer, never both, and both of its flags stay false when it has no work.
        /// </summary>
        private bool _isLabelToPrinter;
        private bool _isLabelToDisplay;
        private bool _isLaserToPrinter;
        private bool _isLaserToDisplay;

        /// <summary>
        /// Display step indices. _typeProcess 0 is the laser stage, 1 the label stage and anything
        /// higher finishes; _laserProcess walks checklist then tray flyer; _labelProcess walks
        /// seven label kinds, from 0 to 6.
        /// </summary>
        private int _typeProcess;
        private int _laserProcess;
        private int _labelProcess;

        /// <summary>
        /// When true, finishing the display steps moves on to the next lot instead of ending the
        /// process.
        /// </summary>
        private bool _isMultiLot;

        /// <summary>
        /// Item action labels still to show. It counts down, so the labels are shown from the last
        /// index to the first.
        /// </summary>
        private int _itemActionLabelCount;

        /// <summary>
        /// Supplementaries queue state: the printer used for every entry, the entries themselves,
        /// and the index of the entry in progress.
        /// </summary>
        private string _psSelectedPrinter;
        private IList<ProcessSupplementariesPrintDTO> _psPrintDTOs;
        private int _psCount;

        #endregion

        #region | Dependency Import |

        /// <summary>
        /// Read only by the multi-lot request for AutoPrintPackChecklist; the other setting reads
        /// in this class go through SettingService.
        /// </summary>
        [Import]
        protected ISettingsService SettingsService { get; set; }

        /// <summary>
        /// Does the physical printing; the code waits for the completion events it subscribes to
        /// just before each print call.
        /// </summary>
        [Import]
        public Printing.DataServices.IDirectPrintService DirectPrintService { get; set; }

        #endregion

        #region | IIAPPrintService |

        /// <summary>
        /// Prints a soft pack's documents for the given quantity, writing the manufacturer and
        /// expiry dates onto the fetched label data. It then optionally records print history from
        /// the counts that PrintSoftPackDocuments left in the fields.
        /// </summary>
        public void SoftPackPrintRequest(SoftPackLabelDTO data, int quantity, DateTime manufacturerDate, DateTime expiryDate)
        {
            if(data.HasAlternativeChecklist)
                // If data has an Alternative Checklist, Print the Alternative Checklist
            {
                PrintAlternativeChecklist(data.PackId);
                // Zeroing the count on the caller's object stops PrintSoftPackDocuments from also
                // producing the regular checklist. History still records one checklist because
                // HasAlternativeChecklist remains true.
                data.NoOfChecklists = 0;
            }

            PrintSoftPackDocuments(data, quantity, manufacturerDate, expiryDate);

            // Has to follow PrintSoftPackDocuments, since RecordPrintHistory reads the count
            // fields that call set.
            if (SettingService.GetBooleanSetting(SettingEnum.CSSDRecordPrintHistory))
            {
                RecordPrintHistory(data);
            }
        }

        /// <summary>
        /// Prints a pack's checklists and labels. The optional flags add the alternative checklist
        /// document, additional media, the extra label kinds, item action labels, the packer name
        /// and set checking; isReprint only controls whether history is written.
        /// </summary>
        public void IAPPrintRequest(MainLabelDataSourceDTO data, bool isReprint, bool groupStockItems, bool printAdditionalLabels = false,
            bool showPacker = false, bool checkForAlternativeChecklist = false, bool checkForAdditionalMedia = false, bool printItemActionLabels = false, bool checkForSetChecking = false)
        {
            if (checkForAlternativeChecklist && data.PrintOption.PrintAlternativeChecklist)
                // If data has an Alternative Checklist, Print the Alternative Checklist
            {
                PrintAlternativeChecklist(data.PackId);
                // Zeroing the count on the caller's PrintOption prevents a regular checklist as
                // well; history still records one because PrintAlternativeChecklist stays true.
                data.PrintOption.NoOfCheckLists = 0;
            }

            PrintDocuments(data, groupStockItems, printAdditionalLabels, showPacker, printItemActionLabels, checkForSetChecking);

            // Additional media is requested only after the main documents have been handed off.
            if (checkForAdditionalMedia && data.PrintOption.PrintMediaWithChecklist)
            {
                PrintAdditionalMediaWithChecklist(data.PackId);
            }

            // Reprints skip history. RecordPrintHistory reads the fields that PrintDocuments just
            // filled, so it has to come after that call.
            if (isReprint == false && SettingService.GetBooleanSetting(SettingEnum.CSSDRecordPrintHistory))
            {
                RecordPrintHistory(data, printAdditionalLabels);
            }
        }

        /// <summary>
        /// Reprint variant: the alternative checklist and media handling match IAPPrintRequest, the
        /// counts come from the PrintOption reprint fields, and no history is written.
        /// </summary>
        public void IAPRePrintRequest(MainLabelDataSourceDTO data, bool groupStockItems, bool showPacker = false, bool checkForAlternativeChecklist = false, bool checkForAdditionalMedia = false)
        {
            if (checkForAlternativeChecklist && data.PrintOption.PrintAlternativeChecklist) // If data has an Alternative Checklist, Print the Alternative Checklist
            {
                PrintAlternativeChecklist(data.PackId);
                data.PrintOption.NoOfCheckLists = 0;
            }

            ReprintDocuments(data, groupStockItems, showPacker);

            if (checkForAdditionalMedia && data.PrintOption.PrintMediaWithChecklist)
            {
                PrintAdditionalMediaWithChecklist(data.PackId);
            }
        }

        /// <summary>
        /// Produces main labels, or secondary labels when the pack defines no main labels, for a
        /// run of lots starting at fromLotNumber. Non-supplementary runs also get at most one
        /// checklist and tray flyer plus free-format labels, while heavy, priority and missing-item
        /// counts are zero. Example: NoOfMainLabels 2, quantity 3 and fromLotNumber equal to
        /// data.Lot give 6 main labels; any other starting lot ignores quantity and uses 2.
        /// </summary>
        public void IAPMultiLabelPrintRequest(MainLabelDataSourceDTO data, int fromLotNumber, int quantity = 1, bool isSupplementaryLabel = false, string selectedPrinter = null)
        {
            // Starts the display machine at its first step and turns lot looping on.
            _typeProcess = 0;
            _laserProcess = 0;
            _labelProcess = 0;

            _isMultiLot = true;
            _isSoftPackChecklist = false;

            // Checklists always use the default laser printer; only the label printer can be
            // replaced by selectedPrinter.
            _laserPrinter = PrinterService.DefaultLaserPrinter;

            if (selectedPrinter == null)
            {
                _labelPrinter = PrinterService.DefaultLabelPrinter;
            }
            else
            {
                _labelPrinter = selectedPrinter;
            }

            _fromLotNumber = fromLotNumber;
            _currentLotNumber = fromLotNumber;
            _isSupplementary = isSupplementaryLabel;
            _baseData = data;
            _noOfMainLabels = data.PrintOption.NoOfMainLabels;
            _noOfSecondaryLabels = 0;
            _noOfHeavyLabel = 0;
            _noOfFreeFormatLabel = 0;
            _noOfPriorityLabel = 0;
            _noOfMissingItemLabel = 0;
            _noOfChecklists = 0;
            _noOfTrayFlyerSheet = 0;
            _hasItemActionLabels = false;

            // Secondary labels stand in only when the pack has no main labels; otherwise none are
            // produced.
            if (data.PrintOption.NoOfMainLabels == 0) {
                _noOfSecondaryLabels = data.PrintOption.NoOfSecondaryLabels;
            }

            // Supplementary runs produce only main or secondary labels, with no checklist, tray
            // flyer or free-format label.
            if (!isSupplementaryLabel)
            {
                // At most one checklist per run, and only when the pack has checklists and
                // AutoPrintPackChecklist is on; the tray flyer depends on that checklist.
                if (data.PrintOption.NoOfCheckLists > 0 && SettingsService.GetBooleanSetting(SettingEnum.AutoPrintPackChecklist))
                {
                    _noOfChecklists = 1;

                    if (data.PrintOption.PrintTrayFlyer)
                    {
                        _noOfTrayFlyerSheet = 1;
                    }
                }

                if (string.IsNullOrWhiteSpace(data.FreeFormatLabel) == false)
                {
                    _noOfFreeFormatLabel = data.PrintOption.NoOfFreeFormatLabels;
                }
            }

            // Quantity multiplies the counts only when the run starts at the pack's own lot; runs
            // starting at other lots keep the per-lot counts.
            if (fromLotNumber == data.Lot)
            {
                _noOfMainLabels = _noOfMainLabels* quantity;
                _noOfSecondaryLabels = _noOfSecondaryLabels* quantity;
                _noOfFreeFormatLabel = _noOfFreeFormatLabel* quantity;
                _noOfChecklists = _noOfChecklists* quantity;
                _noOfTrayFlyerSheet = _noOfTrayFlyerSheet* quantity;
            }

            PrintOrDisplayMultiControl();
        }

        /// <summary>
        /// Prints a queue of supplementary label jobs one after another on selectedPrinter. The
        /// list must hold at least one entry, since entry 0 is read without a count check; each
        /// later entry starts when EndProcess publishes PrintProcessSupplementariesEvent.
        /// </summary>
        public void IAPProcessSupplementariesRequest(IList<ProcessSupplementariesPrintDTO> printDTOs, string selectedPrinter)
        {
            _psCount = 0;
            _psPrintDTOs = printDTOs;
            _psSelectedPrinter = selectedPrinter;

            ProcessSupplementariesControl();
        }

        #endregion

        #region | Private Methods |

        /// <summary>
        /// Fills the count fields for a first print and hands off to PrintOrDisplayControl; a null
        /// data only resets the step indices and printer names. Checklist, main, secondary and
        /// heavy counts come from PrintOption, while priority, free-format, missing-item and item
        /// action labels need printAdditionalLabels.
        /// </summary>
        private void PrintDocuments(MainLabelDataSourceDTO data, bool groupStockItems, bool printAdditionalLabels, bool showPacker, bool printItemActionLabels, bool checkForSetChecking)
        {
            // Resetting the step indices makes display start again at the checklist step.
            _typeProcess = 0;
            _laserProcess = 0;
            _labelProcess = 0;

            _isMultiLot = false;

            _laserPrinter = PrinterService.DefaultLaserPrinter;
            _labelPrinter = PrinterService.DefaultLabelPrinter;


            if (data != null)
            {
                _data = data;
                // Writes to the caller's object, so the display and print steps see the packer
                // setting.
                _data.ShowAssembledBy = showPacker;
                _groupStockItems = groupStockItems;
                _checkForSetChecking = checkForSetChecking;
                _isSoftPackChecklist = false;

                _noOfChecklists = _data.PrintOption.NoOfCheckLists;
                _noOfMainLabels = _data.PrintOption.NoOfMainLabels;
                _noOfSecondaryLabels = _data.PrintOption.NoOfSecondaryLabels;

                // Clears every optional count so values from an earlier request cannot carry into
                // this one.
                _noOfPriorityLabel = 0;
                _noOfHeavyLabel = 0;
                _noOfFreeFormatLabel = 0;
                _noOfMissingItemLabel = 0;
                _noOfTrayFlyerSheet = 0;
                _hasItemActionLabels = false;

                if (_data.Heavy)
                {
                    _noOfHeavyLabel = _data.PrintOption.NoOfHeavyLabels;
                }

                // A tray flyer goes only with checklists: with no checklists none is produced,
                // even when PrintTrayFlyer is set.
                if (_noOfChecklists > 0 && data.PrintOption.PrintTrayFlyer)
                {
                    _noOfTrayFlyerSheet = 1; // only ever 1, but stay with convention
                }

                if (printAdditionalLabels)
                {

                    if (data.PriorityType != PackPriorityEnum.None)
                    {
                        // Example: a pack whose priority is not None, with SystemPriorityType None
                        // and TransferPointSLASuppressPriorityLabel true, gets 0 priority labels.
                        // If either nullable is null or the flag is false, NoOfPriorityLabels is
                        // used.
                        bool suppressPriorityLabel = _data.SystemPriorityType != null
                                                     && _data.SystemPriorityType.Value == PackSystemPriorityEnum.None
                                                     && _data.PrintOption.TransferPointSLASuppressPriorityLabel != null
                                                     && _data.PrintOption.TransferPointSLASuppressPriorityLabel.Value;

                        _noOfPriorityLabel = suppressPriorityLabel ? 0 : _data.PrintOption.NoOfPriorityLabels;
                    }

                    if (string.IsNullOrWhiteSpace(data.FreeFormatLabel) == false)
                    {
                        _noOfFreeFormatLabel = _data.PrintOption.NoOfFreeFormatLabels;
                    }

                    // Missing item labels need a trackable pack whose item list exists and holds
                    // at least one item with MissingQuantity above zero.
                    if (data.IsTrackable)
                    {
                        if (data.Items != null)
                        {
                            if (data.Items.Any(x => x.MissingQuantity > 0))
                            {
                                _noOfMissingItemLabel = _data.PrintOption.NoOfMissingItemsLabels;
                            }
                        }
                    }
                    // Item action labels need both the caller's flag and at least one label on the
                    // pack.
                    if (printItemActionLabels)
                    {
                        if (data.ItemActionLabels.Any())
                        {
                            _hasItemActionLabels = true;
                        }
                    }
                }

                // Single-pack printing never marks labels as supplementary.
                _isSupplementary = false;
                PrintOrDisplayControl();
            }
        }

        /// <summary>
        /// Like PrintDocuments, but the optional counts come from the PrintOption reprint fields
        /// and set checking is always on.
        /// </summary>
        private void ReprintDocuments(MainLabelDataSourceDTO data, bool groupStockItems, bool showPacker = false)
        {
            _typeProcess = 0;
            _laserProcess = 0;
            _labelProcess = 0;

            _isMultiLot = false;

            _laserPrinter = PrinterService.DefaultLaserPrinter;
            _labelPrinter = PrinterService.DefaultLabelPrinter;


            if (data != null)
            {
                _data = data;
                _data.ShowAssembledBy = showPacker;
                _groupStockItems = groupStockItems;
                _checkForSetChecking = true;
                _isSoftPackChecklist = false;

                _noOfChecklists = _data.PrintOption.NoOfCheckLists;
                _noOfMainLabels = _data.PrintOption.NoOfMainLabels;
                _noOfSecondaryLabels = _data.PrintOption.NoOfSecondaryLabels;

                _noOfPriorityLabel = _data.PrintOption.ReprintNoOfPriorityLabel;
                _noOfFreeFormatLabel = _data.PrintOption.ReprintNoOfFreeFormatLabel;
                _noOfMissingItemLabel = _data.PrintOption.ReprintNoOfMissingItemLabel;
                _noOfTrayFlyerSheet = _data.PrintOption.ReprintNoOfTrayFlyerSheet;
                _noOfHeavyLabel = _data.PrintOption.ReprintNoOfHeavyLabel;
                // Item action labels are reprinted only when ReprintItemActionLabel is set and the
                // pack has at least one.
                _hasItemActionLabels = _data.PrintOption.ReprintItemActionLabel && _data.ItemActionLabels.Any();
                _isSupplementary = false;
                PrintOrDisplayControl();
            }
        }

        /// <summary>
        /// Does nothing unless the soft pack has at least one checklist, main, secondary or heavy
        /// label. Counts are the per-pack values times quantity, so 2 main labels with quantity 3
        /// give 6. Label output needs main label data fetched from the server, with its items
        /// replaced by the soft pack items, while checklist output uses _softPackdata directly.
        /// </summary>
        private void PrintSoftPackDocuments(SoftPackLabelDTO data, int quantity, DateTime manufacturerDate, DateTime expiryDate)
        {
            _typeProcess = 0;
            _laserProcess = 0;
            _labelProcess = 0;

            _isMultiLot = false;

            _laserPrinter = PrinterService.DefaultLaserPrinter;
            _labelPrinter = PrinterService.DefaultLabelPrinter;

            if (data != null)
            {
                if (data.NoOfChecklists > 0 || data.NoOfMainLabels > 0 || data.NoOfSecodaryLabels > 0 || data.NoOfHeavyLabels > 0)
                {
                    _softPackdata = data;
                    // Cleared so that a checklist-only soft pack carries no document from an
                    // earlier request; in this path only the label steps read _data.
                    _data = null;
                    _isSoftPackChecklist = true;
                    _groupStockItems = false;
                    _checkForSetChecking = false;

                    _noOfChecklists = _softPackdata.NoOfChecklists*quantity;
                    _noOfMainLabels = _softPackdata.NoOfMainLabels*quantity;
                    _noOfSecondaryLabels = _softPackdata.NoOfSecodaryLabels*quantity;
                    _noOfHeavyLabel = _softPackdata.NoOfHeavyLabels*quantity;


                    _noOfTrayFlyerSheet = 0;
                    _noOfMissingItemLabel = 0;
                    _noOfFreeFormatLabel = 0;
                    _noOfPriorityLabel = 0;
                    _hasItemActionLabels = false;

                    if (_noOfMainLabels > 0 || _noOfSecondaryLabels > 0 || _noOfHeavyLabel > 0)
                    {
                        // Fetches the pack's main label data from the server and overrides its
                        // dates. If that fails, _data stays null and nothing is printed.
                        GetMainLabelData(data.PackId, manufacturerDate, expiryDate);
                        if (_data == null)
                        {
                            return;
                        }

                        // Clears the fetched entity's items so the labels list only the soft pack
                        // items.
                        _data.Items.Clear();

                        // Items are added in SortOrder order, and each gets a new Id, the
                        // Instrument line type, and its UniqueCode as both unique and display
                        // code.
                        foreach (SoftPackItemLabelDTO softData in data.Items.OrderBy(x => x.SortOrder))
                        {
                            var dto = new MainLabelPackItemDTO
                            {
                                Id = Guid.NewGuid(),
                                SortOrder = softData.SortOrder,
                                LineType = PackItemLineTypeEnum.Instrument,
                                StockUniqueCode = softData.UniqueCode,
                                StockDescription = softData.Description,
                                StockDisplayCode = softData.UniqueCode,
                                Quantity = softData.Quantity
                            };

                            _data.Items.Add(dto);
                        }
                    }

                    PrintOrDisplayControl();
                }
            }
        }

        /// <summary>
        /// Asks the server for the pack's additional media files and, in the response callback,
        /// prints one copy of each on the default laser printer.
        /// </summary>
        private void PrintAdditionalMediaWithChecklist(Guid packId)
        {
            DataService.DispatchRequest<GetAdditionalMediaWithChecklistRequest, MediaFileListResponse>(
               new GetAdditionalMediaWithChecklistRequest { EntityId = packId },
               response =>
               {
                   if (response.IsSuccess && response.Entity != null && response.Entity.MediaFiles != null)
                   {
                       foreach (MediaFileDTO mediaFile in response.Entity.MediaFiles)
                       {
                           // Each file has its own try, so a failed file is reported through
                           // ShowRequestResponseErrorEvent and the loop goes on to the next file.
                           try
                           {
                               
                               DirectPrintService.PrintMediaFile(mediaFile, PrinterService.DefaultLaserPrinter, 1);
                           }
                           catch (Exception ex)
                           {
                               EventAggregator.GetEvent<ShowRequestResponseErrorEvent>()
                                   .Publish(new ShowRequestResponseErrorEventArgs
                                                {
                                                    Title = "Print Error",
                                                    Content =
                                                        string.Format(
                                                            "There has been an error printing additional media{0}{1} - {2}",
                                                            mediaFile.FileName, Environment.NewLine, ex.Message),
                                                    FullMessage = ex.ToString()
                                                });
                           }
                       }
                   }
                   else
                   {
                       // A failed response, a missing entity and a null file list all end here;
                       // the server's failure reason replaces the default text when it is given.
                       string reason = "Additional Media not found";
                       if (!string.IsNullOrEmpty(response.FailureReason))
                           reason = response.FailureReason;
                       RaiseNotificationRequest("No Additional Media found", reason);
                   }
               });
        }

        /// <summary>
        /// Fetches the pack's alternative checklist document and prints one copy on the default
        /// laser printer; failures are reported, not thrown.
        /// </summary>
        private void PrintAlternativeChecklist(Guid packId)
        {
            DataService.DispatchRequest<GetMediaForChecklistRequest, MediaFileResponse>(
              new GetMediaForChecklistRequest() { EntityId = packId},
              response =>
              {
                  if (response.IsSuccess && response.Entity != null)
                  {
                      try
                      {
                          DirectPrintService.PrintMediaFile(response.Entity, PrinterService.DefaultLaserPrinter, 1);
                      }
                      catch (Exception ex)
                      {
                         EventAggregator.GetEvent<ShowRequestResponseErrorEvent>()
                              .Publish(new ShowRequestResponseErrorEventArgs
                              {
                                  Title = "Print Error",
                                  Content =
                                      string.Format(
                                          "There has been an error printing checklist image{0} - {1}",
                                          Environment.NewLine, ex.Message),
                                  FullMessage = ex.ToString()
                              });
                      }
                  }
                  else
                  {
                      string reason = "Checklist Document not found";
                      if (!string.IsNullOrEmpty(response.FailureReason))
                          reason = response.FailureReason;
                      RaiseNotificationRequest("No Checklist Document found", reason);
                  }
              });
        }

        private void ProcessSupplementariesControl()
        {
            // Subscribing before the job starts lets the PrintProcessSupplementariesEvent from
            // EndProcess advance the queue. Each entry runs as a supplementary multi-lot request
            // on the queue's printer.
            EventAggregator.GetEvent<PrintProcessSupplementariesEvent>().Subscribe(PrintProcessSupplementariesComplete);

            ProcessSupplementariesPrintDTO psDTO = _psPrintDTOs[_psCount];
            IAPMultiLabelPrintRequest(psDTO.DataSource, psDTO.FromLot, psDTO.Quantity, true, _psSelectedPrinter);
        }

        private void PrintProcessSupplementariesComplete(ProcessSupplementariesPrintDTO data)
        {
            // Unsubscribing first keeps the resubscription in ProcessSupplementariesControl from
            // stacking handlers. Example: three entries run at indices 0, 1 and 2, and the third
            // completion raises the index to 3, which stops the queue.
            EventAggregator.GetEvent<PrintProcessSupplementariesEvent>().Unsubscribe(PrintProcessSupplementariesComplete);
            _psCount++;
            if (_psCount < _psPrintDTOs.Count)
            {
                ProcessSupplementariesControl();
            }
        }

        /// <summary>
        /// Sends a non-reprint history record built from the counts the last PrintDocuments call
        /// left in the fields. An alternative checklist counts as one checklist even though
        /// NoOfCheckLists was zeroed.
        /// </summary>
        private void RecordPrintHistory(MainLabelDataSourceDTO data, bool printAdditionalLabels)
        {
            var printOptions = new MainLabelPrintOptionDTO
            {
                NoOfCheckLists = data.PrintOption.PrintAlternativeChecklist ? 1 : _noOfChecklists,
                NoOfMainLabels = _noOfMainLabels,
                NoOfSecondaryLabels = _noOfSecondaryLabels,
                NoOfHeavyLabels = _noOfHeavyLabel,
                NoOfPriorityLabels = _noOfPriorityLabel,
                NoOfMissingItemsLabels = _noOfMissingItemLabel,
                NoOfFreeFormatLabels = _noOfFreeFormatLabel,
                PrintTrayFlyer = _noOfTrayFlyerSheet > 0,
                ReprintItemActionLabel = _hasItemActionLabels
            };

            // No callback is given, so the response is not inspected here.
            DataService.DispatchRequest<CreateIAPPrintHistoryRequest, EmptyResponse>(
                new CreateIAPPrintHistoryRequest { PackId = data.PackId, PrintOptions = printOptions, IsReprint = false, PrintAdditionalLabels = printAdditionalLabels });
        }

        /// <summary>
        /// Soft pack history is always flagged as including additional labels and carries no item
        /// action label flag.
        /// </summary>
        private void RecordPrintHistory(SoftPackLabelDTO data)
        {
            var printOptions = new MainLabelPrintOptionDTO
            {
                NoOfCheckLists = data.HasAlternativeChecklist ? 1 : _noOfChecklists,
                NoOfMainLabels = _noOfMainLabels,
                NoOfSecondaryLabels = _noOfSecondaryLabels,
                NoOfHeavyLabels = _noOfHeavyLabel,
                NoOfPriorityLabels = _noOfPriorityLabel,
                NoOfMissingItemsLabels = _noOfMissingItemLabel,
                NoOfFreeFormatLabels = _noOfFreeFormatLabel,
                PrintTrayFlyer = _noOfTrayFlyerSheet > 0
            };

            DataService.DispatchRequest<CreateIAPPrintHistoryRequest, EmptyResponse>(
                new CreateIAPPrintHistoryRequest { PackId = data.PackId, PrintOptions = printOptions, IsReprint = false, PrintAdditionalLabels = true });
        }

        /// <summary>
        /// Decides whether the laser device has work. For soft packs it tests the pack's own
        /// checklist count, not the quantity-multiplied field, and ignores tray flyers.
        /// </summary>
        private bool IsPrintingChecklist()
        {
            if(_isSoftPackChecklist)
            {
                return _softPackdata.NoOfChecklists > 0;
            }

            return _noOfChecklists > 0 || _noOfTrayFlyerSheet > 0;
        }

        /// <summary>
        /// Decides whether the label device is used: true when any label count is above zero or
        /// item action labels are pending.
        /// </summary>
        private bool IsPrintingLabel()
        {
            return _noOfMainLabels > 0 || _noOfSecondaryLabels > 0 || _noOfHeavyLabel > 0 || _noOfPriorityLabel > 0 ||
                   _noOfFreeFormatLabel > 0 || _noOfMissingItemLabel > 0 || _hasItemActionLabels;
        }
        #endregion

        #region | Print Or Display Controls |
        /// <summary>
        /// Routes each device on its own: laser work and label work each go to the screen or the
        /// printer by IsPrintToScreen. Display starts first, then checklist printing, then label
        /// printing, so one device can be shown while the other prints. An exception raised while
        /// routing or starting is shown as a Print Error instead of propagating.
        /// </summary>
        private void PrintOrDisplayControl()
        {
            // Reset so that a device with no work in this request is neither displayed nor
            // printed.
            _isLaserToPrinter = false;
            _isLaserToDisplay = false;
            _isLabelToPrinter = false;
            _isLabelToDisplay = false;

            try
            {
                if (IsPrintingChecklist())
                {
                    if (PrinterService.IsPrintToScreen(_laserPrinter))
                    {
                        _isLaserToDisplay = true;
                        _isLaserToPrinter = false;
                    }
                    else
                    {
                        _isLaserToDisplay = false;
                        _isLaserToPrinter = true;
                    }
                }

                if (IsPrintingLabel())
                {
                    if (PrinterService.IsPrintToScreen(_labelPrinter))
                    {
                        _isLabelToDisplay = true;
                        _isLabelToPrinter = false;
                    }
                    else
                    {
                        _isLabelToDisplay = false;
                        _isLabelToPrinter = true;
                    }
                }

                // Display is one sequence covering both devices, and DisplayControl skips the
                // stage whose display flag is false.
                if (_isLaserToDisplay || _isLabelToDisplay)
                {
                    DisplayControl();
                }

                if (_isLaserToPrinter)
                {
                    PrintChecklistControl();
                }

                if (_isLabelToPrinter)
                {
                    PrintLabelControl();
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>()
                    .Publish(new ShowRequestResponseErrorEventArgs
                    {
                        Title = "Print Error",
                        Content = string.Format("There has been an error printing{0} - {1}", Environment.NewLine, ex.Message),
                        FullMessage = ex.ToString()
                    });
            }
        }

        private void PrintChecklistControl()
        {
            // Marks the laser job outstanding and subscribes PrintCompletedLaser before the print
            // call, so the completion is caught whenever it arrives.
            _isLaserPrinting = true;
            EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");
            EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Subscribe(PrintCompletedLaser);

            if (_isSoftPackChecklist)
            {
                // Uses _noOfChecklists, which holds the soft pack checklist count multiplied by
                // quantity.
                DirectPrintService.PrintSoftPackChecklist(_softPackdata, PrinterService.DefaultLaserPrinter, _noOfChecklists, false);

            }
            else
            {
                // Read on every print, so a change to this setting applies to the next checklist.
                var printAlternativeChecklist = SettingService.GetBooleanSetting(SettingEnum.IAPPrintAlternativeChecklist);

                DirectPrintService.PrintChecklistCollection(_data, PrinterService.DefaultLaserPrinter, _noOfChecklists, _noOfTrayFlyerSheet, _groupStockItems, printAlternativeChecklist, null, _checkForSetChecking);
            }
        }

        private void PrintLabelControl()
        {
            // Label counterpart of PrintChecklistControl; it sends all seven label counts and the
            // supplementary flag to _labelPrinter.
            _isLabelPrinting = true;
            EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");
            EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Subscribe(PrintCompletedLabel);
            DirectPrintService.PrintLabelCollection(_data, _labelPrinter, _noOfMainLabels, _noOfSecondaryLabels, _noOfHeavyLabel, _noOfPriorityLabel, _noOfFreeFormatLabel, _noOfMissingItemLabel, _hasItemActionLabels, _isSupplementary);
        }

        private void PrintCompletedLaser(MainLabelDataSourceDTO data)
        {
            // Unsubscribing keeps a later request's completion from reaching this handler twice.
            EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Unsubscribe(PrintCompletedLaser);
            _isLaserPrinting = false;
            IsPrintingCompleted();
        }

        private void PrintCompletedLabel(MainLabelDataSourceDTO data)
        {
            EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Unsubscribe(PrintCompletedLabel);
            _isLabelPrinting = false;
            IsPrintingCompleted();
        }

        private void IsPrintingCompleted()
        {
            // Ends the print process only when neither job is outstanding; EndProcess is published
            // before BusyProcessEndEvent.
            if (!_isLabelPrinting && !_isLaserPrinting)
            {
                EndProcess();
                EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");
            }
        }
        #endregion

        #region | Display Controls |

        /// <summary>
        /// Entry of the display state machine. Stage 0 handles laser output and stage 1 label
        /// output, and a stage with nothing to display passes straight on. Past stage 1 it moves to
        /// the next lot for multi-lot runs or ends the process. Example: laser to printer and
        /// labels to screen skip stage 0, show the labels in stage 1, then end at stage 2.
        /// </summary>
        private void DisplayControl()
        {
            switch (_typeProcess)
            {
                case 0:
                    if (_isLaserToDisplay)
                    {
                        DisplayLaserControl();
                    }
                    else
                    {
                        DisplayNextProcess();
                    }
                    break;
                case 1:
                    if (_isLabelToDisplay)
                    {
                        DisplayLabelControl();
                    }
                    else
                    {
                        DisplayNextProcess();
                    }
                    break;
                default:
                    if (_isMultiLot)
                    {
                        NextLabelRequest();
                    }
                    else
                    {
                        EndProcess();
                    }
                    break;
            }
        }

        /// <summary>
        /// Publishes PrintingCompletedEvent with true, and PrintProcessSupplementariesEvent with
        /// null, which advances the supplementaries queue while PrintProcessSupplementariesComplete
        /// is subscribed.
        /// </summary>
        private void EndProcess()
        {
            EventAggregator.GetEvent<PrintingCompletedEvent>().Publish(true);
            EventAggregator.GetEvent<PrintProcessSupplementariesEvent>().Publish(null);
        }

        /// <summary>
        /// Laser substeps: 0 is the checklist and 1 the tray flyer; after both it moves the outer
        /// machine to the label stage.
        /// </summary>
        private void DisplayLaserControl()
        {
            switch (_laserProcess)
            {
                case 0:
                    DisplayChecklistControl();
                    break;

                case 1:
                    DisplayTrayFlyerSheetControl();
                    break;

                default:
                    _typeProcess++;
                    DisplayControl();
                    break;
            }
        }

        /// <summary>
        /// Label substeps in a fixed order: main, secondary, heavy, priority, free-format,
        /// missing-item, then item action labels; after step 6 the outer machine moves past the
        /// label stage. Each kind is shown once when its count is above zero, whatever the count.
        /// </summary>
        private void DisplayLabelControl()
        {
            switch (_labelProcess)
            {
                case 0:
                    DisplayMainLabelControl();
                    break;

                case 1:
                    DisplaySecondaryLabelControl();
                    break;

                case 2:
                    DisplayHeavyLabelControl();
                    break;

                case 3:
                    DisplayPriorityLabelControl();
                    break;

                case 4:
                    DisplayFreeFormatLabelControl();
                    break;

                case 5:
                    DisplayMissingItemLabelControl();
                    break;

                case 6:
                    DisplayItemActionLabelsControl();
                    break;

                default:
                    _typeProcess++;
                    DisplayControl();
                    break;
            }
        }

        private void DisplayNextProcess()
        {
            _typeProcess++;
            DisplayControl();
        }

        /// <summary>
        /// The response is returned directly, so _data is set before this method returns. The given
        /// dates overwrite the fetched ones only when they have a value; on failure _data is left
        /// unchanged and a Print Error notification is raised.
        /// </summary>
        private void GetMainLabelData(Guid packId, DateTime? manufacturerDate, DateTime? expiryDate)
        {
            MainLabelDataResponse response = DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(
                new GetMainLabelDataRequest {EntityId = packId});

            if (response.IsSuccess)
            {
                _data = response.Entity;
                if(manufacturerDate.HasValue)
                    _data.ManufactureDate = manufacturerDate;
                if(expiryDate.HasValue)
                    _data.ExpiresDate = expiryDate;
            }
            else
            {
                string reason = "Main label data not found";
                if (!string.IsNullOrEmpty(response.FailureReason))
                    reason = response.FailureReason;
                RaiseNotificationRequest("Print Error", reason);
            }
        }

        /// <summary>
        /// Shows the checklist when any are due; otherwise it skips straight to the tray flyer
        /// step.
        /// </summary>
        private void DisplayChecklistControl()
        {
            if (_noOfChecklists > 0)
            {
                DisplayChecklist();
            }
            else
            {
                _laserProcess++;
                DisplayLaserControl();
            }
        }

        private void DisplayChecklist()
        {
            // Subscribes before navigating so the view's event reaches ChecklistDisplayed. Every
            // display step except item action labels listens on this same event type, so each
            // handler must unsubscribe before the next step subscribes.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(ChecklistDisplayed);
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };

            if(_isSoftPackChecklist)
            {
                 NavigateToView("PopupRegion", "DisplaySoftPackChecklistView", parameters, _softPackdata);
            }
            else
            {
                // Optional parameters are added only when true; otherwise the view receives no
                // GroupItems or SetChecking entry.
                if (_groupStockItems) {
                    parameters.Add("GroupItems", true.ToString());
                }
                if (_checkForSetChecking) {
                    parameters.Add("SetChecking", true.ToString());
                }
                NavigateToView("PopupRegion", "DisplayChecklistView", parameters, _data);
            }
        }

        private void ChecklistDisplayed(MainLabelDataSourceDTO dto)
        {
            // Unsubscribe first, then go on to the tray flyer step.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(ChecklistDisplayed);
            _laserProcess++;
            DisplayLaserControl();
        }

        private void DisplayTrayFlyerSheetControl()
        {
            if (_noOfTrayFlyerSheet > 0)
            {
                DisplayTrayFlyerSheet();
            }
            else
            {
                _laserProcess++;
                DisplayLaserControl();
            }
        }

        private void DisplayTrayFlyerSheet()
        {
            // The tray flyer view always receives _data; in the soft pack path the tray flyer
            // count is zero, so this step is skipped.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(TrayFlyerSheetDisplayed);
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };
            NavigateToView("PopupRegion", "DisplayTrayFlyerView", parameters, _data);
        }

        private void TrayFlyerSheetDisplayed(MainLabelDataSourceDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(TrayFlyerSheetDisplayed);
            _laserProcess++;
            DisplayLaserControl();
        }

        private void DisplayMainLabelControl()
        {
            if (_noOfMainLabels > 0)
            {
                DisplayMainLabel();
            }
            else
            {
                _labelProcess++;
                DisplayLabelControl();
            }
        }

        private void DisplayMainLabel()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(MainLabelDisplayed);
            // The main label view also receives the supplementary flag as text.
            var parameters = new UriQuery {{"DataInContext", true.ToString()}, { "IsSupplementary", _isSupplementary.ToString() }};
            NavigateToView("PopupRegion", "DisplayMainLabelView", parameters, _data);
        }

        private void MainLabelDisplayed(MainLabelDataSourceDTO dto)
        {
            // Same pattern as every other Displayed handler: unsubscribe, advance _labelProcess,
            // then resume the label machine.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(MainLabelDisplayed);
            _labelProcess++;
            DisplayLabelControl();
        }

        private void DisplaySecondaryLabelControl()
        {
            if (_noOfSecondaryLabels > 0)
            {
                DisplaySecondaryLabel();
            }
            else
            {
                _labelProcess++;
                DisplayLabelControl();
            }
        }

        private void DisplaySecondaryLabel()
        {
            // Subscribes before navigating, as every other single-view step does, so the view's
            // event is not missed.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(SecondaryLabelDisplayed);
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };
            NavigateToView("PopupRegion", "DisplaySecondaryLabelView", parameters, _data);
        }

        private void SecondaryLabelDisplayed(MainLabelDataSourceDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(SecondaryLabelDisplayed);
            _labelProcess++;
            DisplayLabelControl();
        }

        private void DisplayHeavyLabelControl()
        {
            if (_noOfHeavyLabel > 0)
            {
                DisplayHeavyLabel();
            }
            else
            {
                _labelProcess++;
                DisplayLabelControl();
            }
        }

        private void DisplayHeavyLabel()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(HeavyLabelDisplayed);
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };
            NavigateToView("PopupRegion", "DisplayHeavyLabelView", parameters, _data);
        }

        private void HeavyLabelDisplayed(MainLabelDataSourceDTO dto)
        {
            // Advancing after the heavy label moves on to the priority label step.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(HeavyLabelDisplayed);
            _labelProcess++;
            DisplayLabelControl();
        }

        private void DisplayPriorityLabelControl()
        {
            if (_noOfPriorityLabel > 0)
            {
                DisplayPriorityLabel();
            }
            else
            {
                _labelProcess++;
                DisplayLabelControl();
            }
        }

        private void DisplayPriorityLabel()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(PriorityLabelDisplayed);
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };
            NavigateToView("PopupRegion", "DisplayPriorityLabelView", parameters, _data);
        }

        private void PriorityLabelDisplayed(MainLabelDataSourceDTO dto)
        {
            // Advancing after the priority label moves on to the free-format label step.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(PriorityLabelDisplayed);
            _labelProcess++;
            DisplayLabelControl();
        }

        private void DisplayFreeFormatLabelControl()
        {
            if (_noOfFreeFormatLabel > 0)
            {
                DisplayFreeFormatLabel();
            }
            else
            {
                _labelProcess++;
                DisplayLabelControl();
            }
        }

        private void DisplayFreeFormatLabel()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(FreeFormatLabelDisplayed);
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };
            NavigateToView("PopupRegion", "DisplayFreeFormatLabelView", parameters, _data);
        }

        private void FreeFormatLabelDisplayed(MainLabelDataSourceDTO dto)
        {
            // Advancing after the free-format label moves on to the missing-item label step.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(FreeFormatLabelDisplayed);
            _labelProcess++;
            DisplayLabelControl();
        }

        private void DisplayMissingItemLabelControl()
        {
            if (_noOfMissingItemLabel > 0)
            {
                DisplayMissingItemLabel();
            }
            else
            {
                _labelProcess++;
                DisplayLabelControl();
            }
        }

        private void DisplayMissingItemLabel()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(MissingItemLabelDisplayed);
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };
            NavigateToView("PopupRegion", "DisplayMissingItemLabelView", parameters, _data);
        }

        private void MissingItemLabelDisplayed(MainLabelDataSourceDTO dto)
        {
            // Advancing after the missing-item label moves on to the item action labels, the last
            // label step.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(MissingItemLabelDisplayed);
            _labelProcess++;
            DisplayLabelControl();
        }

        private void DisplayItemActionLabelsControl()
        {
            if (_hasItemActionLabels)
            {
                DisplayItemActionLabels();
            }
            else
            {
                _labelProcess++;
                DisplayLabelControl();
            }
        }

        private void DisplayItemActionLabels()
        {
            // Item action labels use their own event type, subscribed once for the whole run, and
            // are shown from the last entry to the first.
            EventAggregator.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Subscribe(ItemActionLabelDisplayed);
            _itemActionLabelCount = _data.ItemActionLabels.Count();
            DisplayItemActionLabel();
        }

        private void DisplayItemActionLabel()
        {
            var parameters = new UriQuery { { "DataInContext", true.ToString() } };

            // Index _itemActionLabelCount - 1 is the last label not yet shown;
            // _hasItemActionLabels is only true when at least one label exists, so the count
            // starts at one or more.
            NavigateToView("PopupRegion", "DisplayItemActionLabelView", parameters, _data.ItemActionLabels[_itemActionLabelCount - 1]);
        }

        private void ItemActionLabelDisplayed(ItemActionLabelDTO dto)
        {
            // Example with three labels: entries 2, 1 and 0 are shown, and the third event brings
            // the count to 0, which unsubscribes and advances to the next label step.
            --_itemActionLabelCount;
            if (_itemActionLabelCount == 0)
            {
                EventAggregator.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Unsubscribe(ItemActionLabelDisplayed);
                _labelProcess++;
                DisplayLabelControl();
            }
            else
            {
                DisplayItemActionLabel();
            }
        }

        #endregion

        #region | Multi Label Print Or Display Controls |

        /// <summary>
        /// Multi-lot routing. Label work is judged only on the main, secondary and free-format
        /// counts, the only label kinds the multi-lot request sets; display and printing can both
        /// run when the devices differ.
        /// </summary>
        private void PrintOrDisplayMultiControl()
        {
            _isLaserToDisplay = false;
            _isLaserToPrinter = false;
            _isLabelToDisplay = false;
            _isLabelToPrinter = false;

            try
            {
                if (_noOfChecklists > 0 || _noOfTrayFlyerSheet > 0)
                {
                    if (PrinterService.IsPrintToScreen(_laserPrinter))
                    {
                        _isLaserToDisplay = true;
                        _isLaserToPrinter = false;
                    }
                    else
                    {
                        _isLaserToDisplay = false;
                        _isLaserToPrinter = true;
                    }
                }

                if (_noOfMainLabels > 0 || _noOfSecondaryLabels > 0 || _noOfFreeFormatLabel > 0)
                {
                    if (PrinterService.IsPrintToScreen(_labelPrinter))
                    {
                        _isLabelToDisplay = true;
                        _isLabelToPrinter = false;
                    }
                    else
                    {
                        _isLabelToDisplay = false;
                        _isLabelToPrinter = true;
                    }
                }

                if (_isLaserToDisplay || _isLabelToDisplay)
                {
                    DisplayMultiControl();
                }

                // Printing starts after display has been started, and PrintMultiControl covers
                // both devices together.
                if (_isLaserToPrinter || _isLabelToPrinter)
                {
                    PrintMultiControl();
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>()
                    .Publish(new ShowRequestResponseErrorEventArgs
                    {
                        Title = "Print Error",
                        Content = string.Format("There has been an error printing{0} - {1}", Environment.NewLine, ex.Message),
                        FullMessage = ex.ToString()
                    });
            }
        }

        private void DisplayMultiControl()
        {
            // Display loop over lots: while _currentLotNumber has not passed _baseData.Lot, a
            // clone carrying that lot goes through the display machine, and past it the process
            // ends. Example: fromLotNumber 3 and Lot 5 show lots 3, 4 and 5, while fromLotNumber 6
            // ends at once.
            if (_currentLotNumber <= _baseData.Lot)
            {
                // Cloning leaves _baseData's Lot untouched, which matters because it is the loop's
                // upper bound.
                _data = _baseData.Clone() as MainLabelDataSourceDTO;
                _data.Lot = _currentLotNumber;

                DisplayControl();
            }
            else
            {
                EndProcess();
            }
        }

        private void NextLabelRequest()
        {
            // Called when the display machine finishes a lot; it resets every step index so the
            // next lot starts again at the checklist step.
            _typeProcess = 0;
            _laserProcess = 0;
            _labelProcess = 0;

            _currentLotNumber++;
            DisplayMultiControl();
        }

        private void PrintMultiControl()
        {
            // Both outstanding flags are set before either job starts, so a completion from the
            // first job cannot find the other flag false and end the process before the second job
            // is started.
            _isLaserPrinting = _isLaserToPrinter;
            _isLabelPrinting = _isLabelToPrinter;

            if (_isLaserToPrinter)
            {
                PrintMultiChecklistControl();
            }

            if (_isLabelToPrinter)
            {
                PrintMultiLabelControl();
            }
        }

        /// <summary>
        /// Passes the template and the starting lot so the multi-lot checklists come from one call;
        /// _groupStockItems is not set by the multi-lot request and keeps the value from the
        /// previous request.
        /// </summary>
        private void PrintMultiChecklistControl()
        {
            _isLaserPrinting = true;
            EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");
            EventAggregator.GetEvent<PrintingMultiChecklistCompletedEvent>().Subscribe(PrintMultiChecklistCompleted);

            var printAlternativeChecklist = SettingService.GetBooleanSetting(SettingEnum.IAPPrintAlternativeChecklist);

            DirectPrintService.PrintChecklistCollectionMultiLot(_baseData, PrinterService.DefaultLaserPrinter, _fromLotNumber, _noOfChecklists, _noOfTrayFlyerSheet, _groupStockItems, printAlternativeChecklist);
        }

        private void PrintMultiLabelControl()
        {
            // The heavy, priority and missing-item counts are zero here and item action labels
            // false, as the multi-lot request set them.
            _isLabelPrinting = true;
            EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");
            EventAggregator.GetEvent<PrintingMultiLabelCompletedEvent>().Subscribe(PrintMultiLabelCompleted);
            DirectPrintService.PrintLabelCollectionMultiLot(_baseData, _labelPrinter, _fromLotNumber, _noOfMainLabels, _noOfSecondaryLabels, _noOfHeavyLabel, _noOfPriorityLabel, _noOfFreeFormatLabel, _noOfMissingItemLabel, _hasItemActionLabels, _isSupplementary);
        }

        private void PrintMultiChecklistCompleted(MainLabelDataSourceDTO data)
        {
            // Unsubscribe, then clear the laser flag; the process ends once the label job is also
            // done.
            EventAggregator.GetEvent<PrintingMultiChecklistCompletedEvent>().Unsubscribe(PrintMultiChecklistCompleted);
            _isLaserPrinting = false;
            IsMultiPrintingCompleted();
        }

        private void PrintMultiLabelCompleted(MainLabelDataSourceDTO data)
        {
            EventAggregator.GetEvent<PrintingMultiLabelCompletedEvent>().Unsubscribe(PrintMultiLabelCompleted);
            _isLabelPrinting = false;
            IsMultiPrintingCompleted();
        }

        private void IsMultiPrintingCompleted()
        {
            // Same end condition as IsPrintingCompleted, applied to the multi-lot jobs.
            if (!_isLabelPrinting && !_isLaserPrinting)
            {
                EndProcess();
                EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");
            }
        }

        #endregion
    }
}
