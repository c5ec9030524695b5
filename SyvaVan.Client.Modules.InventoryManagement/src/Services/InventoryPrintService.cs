/*
 * Turns lists of pack ids into printed or on-screen checklists, labels, tray tags and test prints,
 * choosing for each document type between popup views and direct output to the default printer.
 * Pack data is fetched through the data service into _dataList, which the print paths then read.
 * Direct-printer jobs of more than 50 packs are split into batches of 50, and each next batch
 * starts when a print-completed event arrives. On-screen output opens one popup per pack, the next
 * opening each time a CompositePresentationEvent carrying a MainLabelDataSourceDTO is published,
 * and a multi-view run moves on with PrintingToScreenCompletedEvent. Packs whose checklist is an
 * alternative document are pulled out and printed as media files, and progress lives in instance
 * fields, so runs started on one instance share them.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Common.Enums;
    using Common.TransferObjects.Report;
    using Client.Infrastructure.Events;
    using Client.Infrastructure.ViewModels;
    using Common.Requests.Admin;
    using Common.Requests.Report;
    using Common.Responses;
    using Common.Responses.Admin;
    using Common.Responses.Report;
    using Common.Validation;
    using Modules.Printing.DataServices;
    using Client.Infrastructure.Interactivity;
    using Interactivity;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;

    /// <summary>
    /// Exported to MEF under IInventoryPrintService; DataService, PrinterService and
    /// EventAggregator, used throughout but not declared here, come from the
    /// NavigationAwareViewModel base.
    /// </summary>
    [Export(typeof(IInventoryPrintService))]
    public sealed class InventoryPrintService : NavigationAwareViewModel, IInventoryPrintService
    {
        #region Non-Public Properties and Fields

        /// <summary>
        /// Index of the next item to show on screen, used by both the per-pack popup sequence and
        /// the item action label sequence, each of which resets it to 0 before starting.
        /// </summary>
        private int _lastPackToPrint;
        /// <summary>
        /// Index of the next entry in _views during a multi-view screen run.
        /// </summary>
        private int _lastScreenToPrint;
        /// <summary>
        /// View that DisplayToScreen opens for each pack of the current per-pack sequence.
        /// </summary>
        private string _viewName;
        /// <summary>
        /// Ordered view names of a multi-view screen run, set by PrintToScreenMultiView.
        /// </summary>
        private List<string> _views;
        /// <summary>
        /// Working set of pack data read by the print and display paths; GetLabelData replaces it,
        /// the alternative-checklist logic filters it, and the multi-view control rebuilds it for
        /// each view.
        /// </summary>
        private IList<MainLabelDataSourceDTO> _dataList;
        /// <summary>
        /// Full pack data of a MultiPrintSelect run, from which each view takes its own subset.
        /// </summary>
        private IList<MainLabelDataSourceDTO> _originalDataList;
        /// <summary>
        /// Item action labels flattened from every pack in _dataList, shown one popup each.
        /// </summary>
        private IList<ItemActionLabelDTO> _itemActionLabels;
        /// <summary>
        /// All pack ids of a batched print run, sliced into batches by _count.
        /// </summary>
        private IList<Guid> _packIdList;
        /// <summary>
        /// Pack ids whose checklist is an alternative document; filled once in a standard checklist
        /// run or accumulated batch by batch, then printed as media files if chosen.
        /// </summary>
        private List<Guid> _packIdAlternativeChecklistList;
        /// <summary>
        /// Offset of the next batch in _packIdList; it grows by _batchSize after each fetch, so it
        /// can pass _maxCount after a short last batch.
        /// </summary>
        private int _count;
        /// <summary>
        /// Number of packs in the batched run; the chain ends once _count reaches or passes it.
        /// </summary>
        private int _maxCount;
        /// <summary>
        /// Both the pack count above which DisplayInventory may batch and the number of packs
        /// fetched per batch.
        /// </summary>
        private int _batchSize = 50;
        /// <summary>
        /// True for checklist runs, false for main label runs; it picks the printer, the completion
        /// event the batch chain listens to and the document name written to history.
        /// </summary>
        private bool _isDisplayChecklist;

        #endregion

        #region Service calls

        /// <summary>
        /// Direct printer output, used whenever the default printer for a document type is not set
        /// to screen; filled by MEF property import.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prints or shows checklists when isDisplayChecklist is true, otherwise main labels. Runs
        /// of 50 or fewer packs, and any run whose default printer goes to screen, take one
        /// standard request; more than 50 packs going to a printer are batched. For example, 51
        /// checklists with a laser printer go through BatchPrintToPrinter, while 51 shown on screen
        /// are fetched in one request.
        /// </summary>
        public void DisplayInventory(IEnumerable<Guid> packIds, bool isDisplayChecklist)
        {
            // Every run starts with empty working lists, so ids from an earlier run are not mixed
            // into batching or the alternative-checklist prompt.
            _dataList = new List<MainLabelDataSourceDTO>();
            _packIdList = new List<Guid>();
            _packIdAlternativeChecklistList = new List<Guid>();
            _isDisplayChecklist = isDisplayChecklist;

            // Count() enumerates packIds once here, and the chosen path enumerates it again.
            if (packIds.Count() > _batchSize)
            {
                if (isDisplayChecklist)
                {
                    // Screen output is shown pack by pack in popups, so it is never batched, even
                    // above 50 packs.
                    if (this.PrinterService.IsDefaultLaserToScreen())
                    {
                        ProcessStandardPrintRequest(packIds);
                    }
                    else
                    {
                        BatchPrintToPrinter(packIds.ToList());
                    }
                }
                else
                {
                    if (this.PrinterService.IsDefaultLabelToScreen())
                    {
                        ProcessStandardPrintRequest(packIds);
                    }
                    else
                    {
                        BatchPrintToPrinter(packIds.ToList());
                    }
                }
            }
            else
            {
                ProcessStandardPrintRequest(packIds);
            }
        }

        /// <summary>
        /// Fetches tray tag data for all packs in one asynchronous request, then either shows it in
        /// the tray tag popup with the copy count or sends it to the default tag printer with that
        /// many copies.
        /// </summary>
        public void DisplayTagLabels(IEnumerable<Guid> packIds, int printCopies)
        {
            // The lambda runs when the response arrives; a failed response is dropped without a
            // message.
            DataService.DispatchRequest<GetPackTagLabelRequest, PackTagLabelResponse>(new GetPackTagLabelRequest { PackIds = packIds.ToList() }, response =>
            {
                if (response.IsSuccess)
                {
                    if (this.PrinterService.IsDefaultTagToScreen())
                    {
                        var queryData = new UriQuery();
                        // The popup reads the copy count and the DataInContext flag from the
                        // navigation query, and the tag data is passed as the last argument of
                        // NavigateToView.
                        queryData.Add("NumberOfCopies", printCopies.ToString());
                        queryData.Add("DataInContext", true.ToString());

                        this.NavigateToView("PopupRegion", "DisplayTrayTagView", queryData, response.Entities);
                    }
                    else
                    {
                        this.DirectPrintService.PrintTrayTagLabels(response.Entities, this.PrinterService.DefaultTagPrinter, printCopies, true);
                    }
                }
            });

            // Runs right after the request is dispatched, outside the response callback, so the
            // TAG LABEL history is requested whatever the response turns out to be.
            this.WriteHistoryRecords(packIds.ToList(), "TAG LABEL", printCopies);
        }

        /// <summary>
        /// Reprints one pack's checklist on screen or on the default laser printer, as a single
        /// copy.
        /// </summary>
        public void PrintPreviousChecklist(MainLabelDataSourceDTO data)
        {
            // Sets the copy count on the caller's own PrintOption, so the passed object stays
            // changed after the call.
            data.PrintOption.NoOfCheckLists = 1;

            if (this.PrinterService.IsDefaultLaserToScreen())
            {
                var queryData = new UriQuery();
                queryData.Add("DataInContext", true.ToString());

                this.NavigateToView("PopupRegion", "DisplayChecklistView", queryData, data);
            }
            else
            {
                this.DirectPrintService.PrintChecklist(data, this.PrinterService.DefaultLaserPrinter, 1, false, false, false);
            }
        }

        /// <summary>
        /// Prints several document types for the packs in one go. Pack data is fetched
        /// synchronously once. Checklist and tray flyer sheets go to the laser printer unless it is
        /// set to screen, and labels go to the label printer unless it is set to screen. Every
        /// screen-bound type becomes a view name, and the views are shown one after another at the
        /// end.
        /// </summary>
        public void MultiPrintSelect(IList<Guid> packIds, PrintSelectOptions options)
        {
            var views = new List<string>();
            // Item action labels are produced only when one of the six other label flags is also
            // set, because neither this test nor the label test below checks ItemActionLabels.
            if (options.Checklist || options.TrayFlyer || options.MainLabel || options.SecondaryLabel || options.HeavyLabel || options.FreeFormatLabel || options.PriorityLabel || options.MissingLabel)
            {
                // Names the stage for the error message; it stays empty if the data request itself
                // throws.
                var typePrinting = string.Empty;
                try
                {
                    // Synchronous overload: the response is returned directly, and this one
                    // response serves both the sheet stage and the label stage.
                    var data = this.DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest { PackIds = packIds.ToList() });
                    if (options.Checklist || options.TrayFlyer)
                    {
                        typePrinting = "checklist and tray flyer sheets";
                        if (this.PrinterService.IsDefaultLaserToScreen())
                        {
                            // Checklist views are added before label views, so on screen they are
                            // shown first.
                            if (options.Checklist)
                            {
                                views.Add("DisplayChecklistView");
                            }

                            if (options.TrayFlyer)
                            {
                                views.Add("DisplayTrayFlyerView");
                            }
                        }
                        else
                        {
                            // Each selected sheet type becomes 1 and an unselected one 0, passed
                            // as the matching argument of the collection print.
                            var autoPrintSelectedPage = this.SettingService.GetBooleanSetting(SettingEnum.Ø187_ReprintSelectedPage);
                            var checklist = (options.Checklist) ? 1 : 0;
                            var trayFlyer = (options.TrayFlyer) ? 1 : 0;

                            this.DirectPrintService.PrintChecklistsCollection(data.Entities, this.PrinterService.DefaultLaserPrinter, checklist, trayFlyer, false, autoPrintSelectedPage);
                        }
                    }

                    if (options.MainLabel || options.SecondaryLabel || options.HeavyLabel || options.FreeFormatLabel || options.PriorityLabel || options.MissingLabel)
                    {
                        typePrinting = "labels";
                        if (this.PrinterService.IsDefaultLabelToScreen())
                        {
                            if (options.MainLabel)
                            {
                                views.Add("DisplayMainLabelView");
                            }

                            if (options.SecondaryLabel)
                            {
                                views.Add("DisplaySecondaryLabelView");
                            }

                            if (options.HeavyLabel)
                            {
                                views.Add("DisplayHeavyLabelView");
                            }

                            if (options.FreeFormatLabel)
                            {
                                views.Add("DisplayFreeFormatLabelView");
                            }

                            if (options.PriorityLabel)
                            {
                                views.Add("DisplayPriorityLabelView");
                            }

                            if (options.MissingLabel)
                            {
                                views.Add("DisplayMissingItemLabelView");
                            }

                            if (options.ItemActionLabels)
                            {
                                views.Add("DisplayItemActionLabelView");
                            }
                        }
                        else
                        {
                            // Each label flag becomes 1 or 0 for its argument, while
                            // ItemActionLabels is passed as a bool; the call below takes
                            // priorityLabel before freeFormatLabel.
                            var mainLabel = (options.MainLabel) ? 1 : 0;
                            var secondaryLabel = (options.SecondaryLabel) ? 1 : 0;
                            var heavyLabel = (options.HeavyLabel) ? 1 : 0;
                            var freeFormatLabel = (options.FreeFormatLabel) ? 1 : 0;
                            var priorityLabel = (options.PriorityLabel) ? 1 : 0;
                            var missingLabel = (options.MissingLabel) ? 1 : 0;

                            this.DirectPrintService.PrintLabelsCollection(data.Entities, this.PrinterService.DefaultLabelPrinter, mainLabel, secondaryLabel, heavyLabel, priorityLabel, freeFormatLabel, missingLabel, options.ItemActionLabels, false);
                        }
                    }

                    // Popups start only after both stages ran, so a printer-bound group is sent
                    // before any view opens. The full data goes to _originalDataList because each
                    // view shows its own subset.
                    if (views.Count > 0)
                    {
                        this._originalDataList = data.Entities;
                        this.PrintToScreenMultiView(views);
                    }
                }
                catch (Exception ex)
                {
                    // The format puts typePrinting first, then a line break, then " - " and the
                    // exception message, e.g. "There has been an error printing labels" with the
                    // message on the next line.
                    this.EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs { Title = "Print Error", Content = string.Format("There has been an error printing {2}{0} - {1}", Environment.NewLine, ex.Message, typePrinting), FullMessage = ex.ToString(), VersionError = false });
                }
            }
        }

        /// <summary>
        /// Fetches data for all packs in one request, then prints or shows main labels or
        /// checklists. For checklists, packs with an alternative checklist are handled apart from
        /// the rest, with a notice or a question depending on whether the laser printer is set to
        /// screen and whether other packs remain.
        /// </summary>
        private void ProcessStandardPrintRequest(IEnumerable<Guid> packIds)
        {
            this.GetLabelData(packIds.ToList(), () =>
            {
                if (this._isDisplayChecklist)
                {
                    // Collects this run's alternative-checklist packs, which the branches below
                    // print or leave out.
                    this._packIdAlternativeChecklistList = _dataList.Where(x => x.PrintOption.HasAlternativeChecklist).Select(x => x.PackId).ToList();
                    if (this._packIdAlternativeChecklistList.Any())
                    {
                        var count = this._packIdAlternativeChecklistList.Count();
                        var otherCount = this._dataList.Count(x => !x.PrintOption.HasAlternativeChecklist);

                        var message = string.Empty;

                        // With the laser set to screen, alternative checklists are not displayed:
                        // when other packs remain they are dropped with a notice; when all packs
                        // are alternative, a single one is printed directly, and two or more only
                        // get a notice and no history.
                        if (this.PrinterService.IsDefaultLaserToScreen())
                        {
                            //Do not currently have a viewer that will open and print these
                            if (otherCount != 0)
                            {
                                //Other documents, exclude the packs with an alternative checklist
                                message = string.Format("The selected Items include {0} with an alternative checklist.{1}{1}Please view these through the Media Assist screen. The remaining will be displayed", count, Environment.NewLine);

                                // Filtered before the notice opens, so its callback shows and
                                // records only the remaining packs.
                                this._dataList = _dataList.Where(x => !x.PrintOption.HasAlternativeChecklist).ToList();
                                this.RaiseNotificationRequest("Alternative Checklist", message, () =>
                                {
                                    PrintChecklists();
                                    this.WriteHistoryRecords(this._dataList.Select(x => x.PackId).ToList(), "CHECKLIST", 1);
                                });
                            }
                            else
                            {
                                // A single alternative pack goes to the default laser printer as a
                                // media file even though the laser default is screen.
                                if (count == 1)
                                {
                                    this.PrintAlternativeChecklists(this._packIdAlternativeChecklistList);
                                    this.WriteHistoryRecords(this._packIdAlternativeChecklistList.ToList(), "CHECKLIST", 1);
                                }
                                else
                                {
                                    //Only have packs eith an alternative checklist
                                    message = string.Format("The {0} selected Items are all alternative checklists.{1}{1}Please view these through the Media Assist screen", count, Environment.NewLine);

                                    this.RaiseNotificationRequest("Alternative Checklist", message);
                                }
                            }
                        }
                        else
                        {
                            // With a real laser printer, an all-alternative run prints every one
                            // as a media file; this path writes no history record.
                            if (otherCount == 0)
                            {
                                //Only have packs eith an alternative checklist
                                this.PrintAlternativeChecklists(this._packIdAlternativeChecklistList);
                            }
                            else
                            {
                                //Other documents, exclude the packs with an alternative checklist
                                message = string.Format("The selected Items include {0} with an alternative checklist.{1}{1}Do you wish to print these as well?", count, Environment.NewLine);

                                // Removed before asking, so PrintChecklists below receives only
                                // the regular packs whatever the answer is.
                                this._dataList = _dataList.Where(x => !x.PrintOption.HasAlternativeChecklist).ToList();

                                this.RaiseConfirmInteractionRequest("Alternative Checklist", message, (confirm) =>
                                    {
                                        if (confirm)
                                        {
                                            this.PrintAlternativeChecklists(this._packIdAlternativeChecklistList);
                                        }
                                        else
                                        {
                                            // Reassigns the captured parameter, so a "no" records
                                            // history only for the regular packs: with 10 selected
                                            // and 3 alternative, "no" records 7 and "yes" records
                                            // all 10.
                                            packIds = this._dataList.Select(x => x.PackId);
                                        }

                                        if (this._dataList.Count > 0)
                                        {
                                            this.PrintChecklists();
                                        }

                                        this.WriteHistoryRecords(packIds.ToList(), "CHECKLIST", 1);
                                    });
                            }
                        }
                    }
                    else
                    {
                        // No alternative checklists: every fetched pack is printed or shown and
                        // then recorded.
                        this.PrintChecklists();
                        this.WriteHistoryRecords(packIds.ToList(), "CHECKLIST", 1);
                    }
                }
                else
                {
                    // Label runs skip the alternative-checklist logic and are recorded as MAIN
                    // LABEL.
                    this.PrintLabels();
                    this.WriteHistoryRecords(packIds.ToList(), "MAIN LABEL", 1);
                }
            });
        }

        /// <summary>
        /// Sends one asynchronous media request per pack and prints each returned file once on the
        /// default laser printer. A failed request or a missing file raises its own notice, using
        /// the server's failure reason when one is given, and the other packs still print.
        /// </summary>
        private void PrintAlternativeChecklists(IList<Guid> packIds)
        {
            foreach (var packId in packIds)
            {
                this.DataService.DispatchRequest<GetMediaForChecklistRequest, MediaFileResponse>(new GetMediaForChecklistRequest { EntityId = packId }, response =>
                {
                    if (response.IsSuccess && response.Entity != null)
                    {
                        this.DirectPrintService.PrintMediaFile(response.Entity, this.PrinterService.DefaultLaserPrinter, 1);
                    }
                    else
                    {
                        var message = "Checklist Document not found";
                        if (!string.IsNullOrEmpty(response.FailureReason))
                        {
                            message = response.FailureReason;
                        }

                        this.RaiseNotificationRequest("No Checklist Document found", message);
                    }
                });
            }
        }

        /// <summary>
        /// Shows _dataList as one checklist popup per pack, or prints it all to the default laser
        /// printer; an exception thrown while starting either path is published as a print error
        /// instead of propagating.
        /// </summary>
        private void PrintChecklists()
        {
            try
            {
                if (this.PrinterService.IsDefaultLaserToScreen())
                {
                    PrintToScreen("DisplayChecklistView");
                }
                else
                {
                    this.DirectPrintService.PrintChecklists(_dataList, this.PrinterService.DefaultLaserPrinter, 1, true, false, false);
                }
            }
            catch (Exception ex)
            {
                this.EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs { Title = "Print Error", Content = string.Format("There has been an error printing checklist{0} - {1}", Environment.NewLine, ex.Message), FullMessage = ex.ToString(), VersionError = false });
            }
        }

        /// <summary>
        /// Same as PrintChecklists for main labels, using the label printer setting and
        /// DisplayMainLabelView.
        /// </summary>
        private void PrintLabels()
        {
            try
            {
                if (this.PrinterService.IsDefaultLabelToScreen())
                {
                    this.PrintToScreen("DisplayMainLabelView");
                }
                else
                {
                    this.DirectPrintService.PrintMainLabels(_dataList, this.PrinterService.DefaultLabelPrinter, 1, true, false);
                }
            }
            catch (Exception ex)
            {
                this.EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs { Title = "Print Error", Content = string.Format("There has been an error printing label{0} - {1}", Environment.NewLine, ex.Message), FullMessage = ex.ToString(), VersionError = false });
            }
        }

        /// <summary>
        /// Starts a batched print to the default laser or label printer. The control method is
        /// subscribed to the completion event for the run's document type, then called once with
        /// null to fetch and print the first batch; each later batch starts when that event is
        /// raised.
        /// </summary>
        private void BatchPrintToPrinter(List<Guid> packIds)
        {
            try
            {
                this._count = 0;
                this._maxCount = packIds.Count;
                this._packIdList = packIds;

                if (this._isDisplayChecklist)
                {
                    // Subscribed before the first batch starts, so that batch's completion is not
                    // missed.
                    this.EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Subscribe(BatchPrintToPrinterControl);
                }
                else
                {
                    this.EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Subscribe(BatchPrintToPrinterControl);
                }

                BatchPrintToPrinterControl(null);
            }
            catch (Exception ex)
            {
                // Both events are unsubscribed so neither can restart the chain after the error.
                this.EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);
                this.EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);

                this.EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs { Title = "Print Error", Content = string.Format("There has been an error printing{0} - {1}", Environment.NewLine, ex.Message), FullMessage = ex.ToString(), VersionError = false });
            }
        }

        /// <summary>
        /// Advances the batch chain; the argument is ignored, so it can be called with null or as
        /// the handler of either completion event. While packs remain it fetches the next slice and
        /// prints it; when all are done it detaches itself and either asks about alternative
        /// checklists or records history for every pack.
        /// </summary>
        private void BatchPrintToPrinterControl(MainLabelDataSourceDTO data)
        {
            if (this._count < this._maxCount)
            {
                // Both branches take the same slice, since Take stops at the list's end. For 120
                // packs, offsets 0, 50 and 100 take 50, 50 and 20 packs, and _count ends at 150,
                // which ends the chain on the next call.
                if (this._count + this._batchSize > this._maxCount)
                {
                    this.GetLabelData(this._packIdList.Skip(this._count).Take(this._maxCount - this._count).ToList(), () =>
                    {
                        // A full batch is counted even for a short last one; afterwards the value
                        // only feeds the comparison with _maxCount.
                        this._count += this._batchSize;
                        PrintBatch();
                    });
                }
                else
                {
                    this.GetLabelData(this._packIdList.Skip(this._count).Take(this._batchSize).ToList(), () =>
                    {
                        this._count += this._batchSize;
                        PrintBatch();
                    });
                }
            }
            else
            {
                // Detaches first, so a later completion event cannot start another round.
                this.EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);
                this.EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);

                // Alternative-checklist packs collected by PrintBatch are offered only now, after
                // every regular checklist was sent.
                if (this._packIdAlternativeChecklistList.Any())
                {
                    this.AlternativeChecklistOption();
                }
                else
                {
                    this.WriteHistoryRecords(this._packIdList.ToList(), this._isDisplayChecklist ? "CHECKLIST" : "MAIN LABEL", 1);
                }
            }
        }

        /// <summary>
        /// Prints the batch that GetLabelData just put in _dataList. For checklists,
        /// alternative-checklist packs are moved into _packIdAlternativeChecklistList and left out;
        /// if the whole batch was alternative, nothing is printed and the chain is advanced
        /// directly.
        /// </summary>
        private void PrintBatch()
        {
            if (this._isDisplayChecklist)
            {
                // AddRange keeps entries from earlier batches, so by the end the list holds every
                // alternative pack of the run.
                this._packIdAlternativeChecklistList.AddRange(this._dataList.Where(x => x.PrintOption.HasAlternativeChecklist).Select(x => x.PackId));
                this._dataList = this._dataList.Where(x => !x.PrintOption.HasAlternativeChecklist).ToList();

                if (this._dataList.Any())
                {
                    try
                    {
                        this.DirectPrintService.PrintChecklists(this._dataList, this.PrinterService.DefaultLaserPrinter, 1, true, false, false);
                    }
                    catch (Exception ex)
                    {
                        // Detaching the handler stops the chain: packs not yet fetched are not
                        // printed, and neither the alternative-checklist question nor the history
                        // record is reached.
                        this.EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);                        

                        this.EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs { Title = "Print Error", Content = string.Format("There has been an error printing{0} - {1}", Environment.NewLine, ex.Message), FullMessage = ex.ToString(), VersionError = false });
                    }
                }
                else
                {
                    // No print was sent for this batch, so the control is called directly rather
                    // than waiting for a completion event.
                    this.BatchPrintToPrinterControl(null);
                }
            }
            else
            {
                try
                {
                    this.DirectPrintService.PrintMainLabels(this._dataList, this.PrinterService.DefaultLabelPrinter, 1, true, false);
                }
                catch (Exception ex)
                {
                    // As in the checklist branch, a failed label print ends the chain with no
                    // history record.
                    this.EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);

                    this.EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs { Title = "Print Error", Content = string.Format("There has been an error printing{0} - {1}", Environment.NewLine, ex.Message), FullMessage = ex.ToString(), VersionError = false });
                }
            }
        }

        /// <summary>
        /// Asks whether the collected alternative checklists should also be printed as media files.
        /// Yes prints them and records history for every pack of the run; no records only the packs
        /// without an alternative checklist.
        /// </summary>
        private void AlternativeChecklistOption()
        {
            var count = this._packIdAlternativeChecklistList.Count();

            var message = string.Empty;

            message = string.Format("The selected Items include {0} with an alternative checklist.{1}{1}Do you wish to print these as well?", count, Environment.NewLine);

            this.RaiseConfirmInteractionRequest("Alternative Checklist", message, (confirm) =>
            {
                if (confirm)
                {
                    this.PrintAlternativeChecklists(this._packIdAlternativeChecklistList);
                    this.WriteHistoryRecords(this._packIdList.ToList(), "CHECKLIST", 1);
                }
                else
                {
                    var packs = new List<Guid>();
                    // Keeps the order of _packIdList; Contains scans the list, so this costs one
                    // comparison per pack and alternative pair.
                    foreach (var packid in this._packIdList)
                    {
                        if (!this._packIdAlternativeChecklistList.Contains(packid))
                        {
                            packs.Add(packid);
                        }
                    }

                    this.WriteHistoryRecords(packs, "CHECKLIST", 1);
                }
            });
        }

        #endregion

        #region Support Logic

        /// <summary>
        /// Starts a per-pack popup sequence over _dataList for the given view: the control is
        /// subscribed to the MainLabelDataSourceDTO event, the index reset to 0, and the first
        /// popup opened.
        /// </summary>
        private void PrintToScreen(string view)
        {
            this._viewName = view;

            this.EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Subscribe(PrintToScreenControl);

            this._lastPackToPrint = 0;
            PrintToScreenControl(null);
        }

        /// <summary>
        /// Opens the next pack's popup, or past the last one detaches itself and publishes
        /// PrintingToScreenCompletedEvent, which a multi-view run uses to move on. The argument is
        /// ignored, and with an empty _dataList this completes at once.
        /// </summary>
        private void PrintToScreenControl(MainLabelDataSourceDTO data)
        {
            if (this._lastPackToPrint < this._dataList.Count)
            {
                DisplayToScreen(this._dataList[this._lastPackToPrint]);
            }
            else
            {
                this.EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Unsubscribe(PrintToScreenControl);
                this.EventAggregator.GetEvent<PrintingToScreenCompletedEvent>().Publish(true);
            }
        }

        /// <summary>
        /// Raises the index before navigating, so the next control call moves to the following
        /// pack.
        /// </summary>
        private void DisplayToScreen(MainLabelDataSourceDTO data)
        {
            this._lastPackToPrint++;

            var queryData = new UriQuery();
            queryData.Add("DataInContext", true.ToString());

            this.NavigateToView("PopupRegion", this._viewName, queryData, data);
        }

        /// <summary>
        /// Each item action label of the packs is shown in a popup of its own, as the IAP print
        /// shows them; the popup publishes its label as it closes, which shows the next.
        /// </summary>
        private void PrintItemActionLabelsToScreen()
        {
            // SelectMany needs a non-null ItemActionLabels on every pack; the multi-view control
            // calls this only after keeping packs whose list is non-null and non-empty.
            this._itemActionLabels = this._dataList.SelectMany(x => x.ItemActionLabels).ToList();

            // Listens on the ItemActionLabelDTO event and reuses _lastPackToPrint, reset just
            // below.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Subscribe(PrintItemActionLabelToScreenControl);

            this._lastPackToPrint = 0;
            PrintItemActionLabelToScreenControl(null);
        }

        /// <summary>
        /// Shows the label at the current index and post-increments it; after the last label it
        /// detaches and publishes PrintingToScreenCompletedEvent like PrintToScreenControl. The
        /// argument is ignored.
        /// </summary>
        private void PrintItemActionLabelToScreenControl(ItemActionLabelDTO data)
        {
            if (this._lastPackToPrint < this._itemActionLabels.Count)
            {
                var queryData = new UriQuery();
                queryData.Add("DataInContext", true.ToString());

                this.NavigateToView("PopupRegion", "DisplayItemActionLabelView", queryData, this._itemActionLabels[this._lastPackToPrint++]);
            }
            else
            {
                this.EventAggregator.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Unsubscribe(PrintItemActionLabelToScreenControl);
                this.EventAggregator.GetEvent<PrintingToScreenCompletedEvent>().Publish(true);
            }
        }

        /// <summary>
        /// Shows several views one after another. The control is subscribed to
        /// PrintingToScreenCompletedEvent, which each finished popup sequence publishes, and is
        /// called once with false to start the first view.
        /// </summary>
        private void PrintToScreenMultiView(List<string> views)
        {
            this._lastScreenToPrint = 0;
            this._views = views;

            this.EventAggregator.GetEvent<PrintingToScreenCompletedEvent>().Subscribe(PrintToScreenMultiViewControl);

            PrintToScreenMultiViewControl(false);
        }

        /// <summary>
        /// The completed flag is ignored. For each view it rebuilds _dataList from
        /// _originalDataList with the packs that view applies to and starts the matching popup
        /// sequence; when no views remain it detaches itself.
        /// </summary>
        private void PrintToScreenMultiViewControl(bool completed)
        {
            if (this._lastScreenToPrint < this._views.Count)
            {
                var currentView = this._views[this._lastScreenToPrint];

                // Raised before the sequence starts, so the completion that sequence publishes
                // moves on to the next view.
                this._lastScreenToPrint++;

                // A fresh list for each view, so one filter never adds to the previous view's
                // subset.
                this._dataList = new List<MainLabelDataSourceDTO>();

                switch (currentView)
                {
                    // Heavy view: only packs flagged Heavy.
                    case "DisplayHeavyLabelView":
                        {
                            foreach (var row in this._originalDataList)
                            {
                                if (row.Heavy)
                                {
                                    this._dataList.Add(row);
                                }
                            }
                            break;
                        }

                    // Packs whose free format label is not null, empty or whitespace.
                    case "DisplayFreeFormatLabelView":
                        {
                            foreach (var row in this._originalDataList)
                            {
                                if (!string.IsNullOrWhiteSpace(row.FreeFormatLabel))
                                {
                                    this._dataList.Add(row);
                                }
                            }
                            break;
                        }

                    // Packs of any priority other than Normal.
                    case "DisplayPriorityLabelView":
                        {
                            foreach (var row in this._originalDataList)
                            {
                                if (row.PriorityType != PackPriorityEnum.Normal)
                                {
                                    this._dataList.Add(row);
                                }
                            }
                            break;
                        }

                    case "DisplayMissingItemLabelView":
                        {
                            foreach (var row in this._originalDataList)
                            {
                                // Trackable packs with an item list in which at least one item has
                                // a missing quantity above zero; a null list is skipped.
                                if (row.IsTrackable && row.Items != null)
                                {
                                    if (row.Items.Any(x => x.MissingQuantity > 0))
                                    {
                                        this._dataList.Add(row);
                                    }
                                }
                            }
                            break;
                        }

                    case "DisplayItemActionLabelView":
                        {
                            foreach (var row in this._originalDataList)
                            {
                                // Packs with at least one item action label, which also keeps
                                // nulls out of the SelectMany in PrintItemActionLabelsToScreen.
                                if (row.ItemActionLabels != null && row.ItemActionLabels.Any())
                                {
                                    this._dataList.Add(row);
                                }
                            }
                            break;
                        }

                    // Checklist, tray flyer, main and secondary label views show every pack, and
                    // _dataList then refers to the same list as _originalDataList.
                    default:
                        this._dataList = this._originalDataList;
                        break;
                }

                // Item action labels get one popup per label, not per pack, so they use their own
                // sequence.
                if (currentView == "DisplayItemActionLabelView")
                {
                    PrintItemActionLabelsToScreen();
                }
                else
                {
                    PrintToScreen(currentView);
                }
            }
            else
            {
                this.EventAggregator.GetEvent<PrintingToScreenCompletedEvent>().Unsubscribe(PrintToScreenMultiViewControl);
            }
        }

        /// <summary>
        /// Fetches pack data asynchronously into _dataList and calls the callback on success.
        /// _dataList is emptied first, so code reading it before the response sees no packs. On
        /// failure the callback never runs and both batch handlers are detached, which ends a batch
        /// chain without any message.
        /// </summary>
        private void GetLabelData(IList<Guid> packIds, Action callback)
        {
            this._dataList = new List<MainLabelDataSourceDTO>();

            this.DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest { PackIds = packIds.ToList() }, response =>
            {
                if (response.IsSuccess)
                {
                    this._dataList = response.Entities;
                    callback();
                }
                else
                {
                    this.EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);
                    this.EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Unsubscribe(this.BatchPrintToPrinterControl);
                }
            });
        }

        /// <summary>
        /// Test-prints one report type for the first selected pack against every matching report
        /// definition on the selected printer. Only the first set option is handled, in the order
        /// checklist, tray flyer, main, secondary, other label, tray tag. Each branch stops with a
        /// notice when no definitions, no selected labels or no pack data are found, and a screen
        /// printer is refused.
        /// </summary>
        public void DisplayPrintTest(IEnumerable<Guid> packIds, PrintSelectOptions options)
        {
            var oneId = new List<Guid>();

            // Keeps only the first id; with no ids the data request below is sent with an empty
            // list.
            foreach (var packId in packIds)
            {
                oneId.Add(packId);
                break;
            }

            if (options.Checklist)
            {
                // Synchronous request for all checklist definitions, each passed with the pack
                // data to the test print.
                var response = this.DataService.DispatchRequest<GetAllCheckListsRequest, ReportListResponse>(new GetAllCheckListsRequest());

                if (response == null || response.Entities == null || response.Entities.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No checklists identified to print");

                    return;
                }

                // Get labels
                var data = this.DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest { PackIds = oneId });

                if (data != null && data.Entities != null && data.Entities.Count > 0)
                {
                    if (this.PrinterService.IsPrintToScreen(options.SelectedPrinter))
                    {
                        this.RaiseNotificationRequest("Not Supported", "Test Printing To Screen Not Yet Developed - sorry :-(");
                    }
                    else
                    {
                        this.DirectPrintService.PrintChecklistsTest(data.Entities, options.SelectedPrinter, 1, response.Entities, options.AppendLabelName);
                    }
                }
                else
                {
                    this.RaiseNotificationRequest("No packs", "No packs identified to print");
                }
            }
            else if (options.TrayFlyer)
            {
                var response = this.DataService.DispatchRequest<GetAllTrayFlyerSheetsRequest, ReportListResponse>(new GetAllTrayFlyerSheetsRequest());

                if (response == null || response.Entities == null || response.Entities.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No tray flyer sheet identified to print");

                    return;
                }

                // Get labels
                var data = this.DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest { PackIds = oneId });

                if (data != null && data.Entities != null && data.Entities.Count > 0)
                {
                    if (this.PrinterService.IsPrintToScreen(options.SelectedPrinter))
                    {
                        this.RaiseNotificationRequest("Not Supported", "Test Printing To Screen Not Yet Developed - sorry :-(");
                    }
                    else
                    {
                        this.DirectPrintService.PrintTrayFlyerSheetsTest(data.Entities, options.SelectedPrinter, 1, response.Entities, options.AppendLabelName);
                    }
                }
                else 
                {
                    this.RaiseNotificationRequest("No packs", "No packs identified to print");
                }
            }
            else if (options.MainLabel)
            {
                var response = this.DataService.DispatchRequest<GetAllMainLabelsRequest, ReportListResponse>(new GetAllMainLabelsRequest { GetAllReports = true });

                if (response == null || response.Entities == null || response.Entities.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No main labels identified to print");

                    return;
                }

                // Narrows the definitions to the chosen label style before the pack data is
                // fetched.
                var selectedLabels = SelectLabels(options, response.Entities.ToList());

                if (selectedLabels == null || selectedLabels.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No labels identified to print for label style");

                    return;
                }

                // Get labels
                var data = this.DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest { PackIds = oneId });

                if (data != null && data.Entities != null && data.Entities.Count > 0)
                {
                    if (this.PrinterService.IsPrintToScreen(options.SelectedPrinter))
                    {
                        this.RaiseNotificationRequest("Not Supported", "Test Printing To Screen Not Yet Developed - sorry :-(");
                    }
                    else
                    {
                        this.DirectPrintService.PrintMainLabelsTest(data.Entities, options.SelectedPrinter, 1, selectedLabels, options.AppendLabelName);
                    }
                }
                else
                {
                    this.RaiseNotificationRequest("No packs", "No packs identified to print");
                }
            }
            else if (options.SecondaryLabel)
            {
                var response = this.DataService.DispatchRequest<GetAllSecondaryLabelsRequest, ReportListResponse>(new GetAllSecondaryLabelsRequest { GetAllReports = true });

                if (response == null || response.Entities == null || response.Entities.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No secondary labels identified to print");

                    return;
                }

                var selectedLabels = SelectLabels(options, response.Entities.ToList());

                if (selectedLabels == null || selectedLabels.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No labels identified to print for label style");

                    return;
                }

                // Get labels
                var data = this.DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest { PackIds = oneId });

                if (selectedLabels != null && data != null && data.Entities != null && data.Entities.Count > 0)
                {
                    if (this.PrinterService.IsPrintToScreen(options.SelectedPrinter))
                    {
                        this.RaiseNotificationRequest("Not Supported", "Test Printing To Screen Not Yet Developed - sorry :-(");
                    }
                    else
                    {
                        this.DirectPrintService.PrintSecondaryLabelsTest(data.Entities, options.SelectedPrinter, 1, selectedLabels, options.AppendLabelName);
                    }
                }
                else
                {
                    this.RaiseNotificationRequest("No packs", "No packs identified to print");
                }
            }
            else if (options.OtherLabel)
            {
                // Other labels use the additional-label definitions and the collection test print.
                var response = this.DataService.DispatchRequest<GetAllAdditionalLabelsRequest, ReportListResponse>(new GetAllAdditionalLabelsRequest { GetAllReports = true });

                if (response == null || response.Entities == null || response.Entities.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No additional labels identified to print");

                    return;
                }

                var selectedLabels = SelectLabels(options, response.Entities.ToList());

                if (selectedLabels == null || selectedLabels.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No labels identified to print for label style");

                    return;
                }

                // Get labels
                var data = this.DataService.DispatchRequest<GetMainLabelDataListRequest, MainLabelDataListResponse>(new GetMainLabelDataListRequest { PackIds = oneId });

                if (selectedLabels != null && data != null && data.Entities != null && data.Entities.Count > 0)
                {
                    if (this.PrinterService.IsPrintToScreen(options.SelectedPrinter))
                    {
                        this.RaiseNotificationRequest("Not Supported", "Test Printing To Screen Not Yet Developed - sorry :-(");
                    }
                    else
                    {
                        this.DirectPrintService.PrintLabelsTestCollection(data.Entities, options.SelectedPrinter, 1, selectedLabels, options.AppendLabelName);
                    }
                }
                else
                {
                    this.RaiseNotificationRequest("No packs", "No packs identified to print");
                }
            }
            else if (options.TrayTag)
            {
                var response = this.DataService.DispatchRequest<GetAllTrayTagsRequest, ReportListResponse>(new GetAllTrayTagsRequest());

                if (response == null || response.Entities == null || response.Entities.Count == 0)
                {
                    this.RaiseNotificationRequest("No prints", "No tray tags identified to print");

                    return;
                }

                // Get labels
                var data = this.DataService.DispatchRequest<GetPackTagLabelRequest, PackTagLabelResponse>(new GetPackTagLabelRequest { PackIds = oneId });

                if (data != null && data.Entities != null && data.Entities.Count > 0)
                {
                    if (this.PrinterService.IsPrintToScreen(options.SelectedPrinter))
                    {
                        this.RaiseNotificationRequest("Not Supported", "Test Printing To Screen Not Yet Developed - sorry :-(");
                    }
                    else
                    {
                        this.DirectPrintService.PrintTrayTagsTest(data.Entities, options.SelectedPrinter, 1, response.Entities, options.AppendLabelName);
                    }
                }
                else
                {
                    this.RaiseNotificationRequest("No packs", "No packs identified to print");
                }
            }
        }

        /// <summary>
        /// Picks label definitions by the style flags: AllLabels returns a copy of every
        /// definition; otherwise the first set flag in the order tested keeps definitions with its
        /// LabelSettingType. With no flag set the list is empty, which the callers report as no
        /// labels for the label style.
        /// </summary>
        private List<ReportHeaderDTO> SelectLabels(PrintSelectOptions options, List<ReportHeaderDTO> labels)
        {
            if (options.AllLabels)
            {
                return labels.ToList();
            }

            if (options.Label378)
            {
                return labels.Where(x => x.LabelSettingType == LabelSettingTypeEnum.AddPackItems).ToList();
            }

            if (options.Label379)
            {
                return labels.Where(x => x.LabelSettingType == LabelSettingTypeEnum.AutomatedIssues).ToList();
            }

            if (options.Label085)
            {
                return labels.Where(x => x.LabelSettingType == LabelSettingTypeEnum.BatchPack).ToList();
            }

            if (options.Label266)
            {
                return labels.Where(x => x.LabelSettingType == LabelSettingTypeEnum.ContainerSeal).ToList();
            }

            if (options.Label268)
            {
                return labels.Where(x => x.LabelSettingType == LabelSettingTypeEnum.ContainerSealJob).ToList();
            }

            if (options.Label993)
            {
                return labels.Where(x => x.LabelSettingType == LabelSettingTypeEnum.Ø993ExternalStickyLabel).ToList();
            }

            return new List<ReportHeaderDTO>();
        }

        /// <summary>
        /// Sends a pack print history record naming the document and quantity for the given packs;
        /// the response callback is empty, so the result of the write is not checked here.
        /// </summary>
        private void WriteHistoryRecords(List<Guid> packIds, string documentPrinted, int quantityPrinted)
        {
            DataService.DispatchRequest<CreatePackPrintHistoryRequest, EmptyResponse>(true, new CreatePackPrintHistoryRequest()
            {
                PackIds = packIds,
                DocumentsPrinted = documentPrinted,
                QuantityPrinted = quantityPrinted,
            }, response =>
            {
            });
        }

        #endregion
    }
}
