/*
 * Sends print jobs for decontamination certificates, checklists, main labels, tray tags, location
 * documents, non-conformance cover sheets and item action labels. Most methods fetch their data
 * from DataService. If the chosen or default printer is the screen, they navigate PopupRegion to a
 * display view and pass the data in. Otherwise they hand the data to DirectPrintService.
 * Exceptions are turned into a published ShowRequestResponseErrorEvent. Printing several
 * certificates uses shared fields and a subscription to the PrintDecontaminationFullDTO event:
 * each publication counts one certificate as done and prints the next one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Interactivity;
using SyvaVan.Client.Modules.CrossModule.Views;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.CrossModule.Services
{
    [Export(typeof(ICrossModulePrintService))]
    public sealed class CrossModulePrintService : NavigationAwareViewModel, ICrossModulePrintService
    {
        private readonly IPrinterService _printerService;
        private readonly IAuthorizationService _authorizationService;
        /// <summary>
        /// Number of certificates still left in a multi-print run. It is also the 1-based position
        /// in _multiPrintControl of the next id to print, so ids are printed from the last one back
        /// to the first.
        /// </summary>
        private int _multiPrintCount;
        /// <summary>
        /// Ids of the current multi-print run. They are read by index from the end, and the array
        /// is never changed during the run.
        /// </summary>
        private Guid[] _multiPrintControl;
        /// <summary>
        /// Printer and copy settings applied to every certificate in the current multi-print run.
        /// </summary>
        private DeconPrintOptionViewModel _deconPrinterSettings;

        /// <summary>
        /// MEF sets this property import after the importing constructor runs, so
        /// DirectPrintService cannot be used inside the constructor.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        [ImportingConstructor]
        public CrossModulePrintService(IPrinterService printerService, IAuthorizationService authorizationService)
        {
            _printerService = printerService;
            _authorizationService = authorizationService;
        }

        /// <summary>
        /// A failed fetch gives null data, and that null is still passed on to the view or to the
        /// direct printer. Whether output goes to the screen depends on the printer selected in
        /// printerSetting, not on a default printer.
        /// </summary>
        public void PrintDecontaminationCertificate(Guid decontaminationId, DeconPrintOptionViewModel printerSetting)
        {
            try
            {
                var data = GetDecontaminationCertPrintData(decontaminationId);
                if (PrinterService.IsPrintToScreen(printerSetting.SelectedPrinter))
                {
                    var targetRegion = "PopupRegion";
                    var targetViewPath = "DisplayDecontaminationView";
                    // true.ToString() produces "True". The view receives the data through the
                    // NavigateToView argument, not through the query.
                    var navigationParams = new UriQuery {{"DataInContext", true.ToString()}};

                    NavigateToView(targetRegion, targetViewPath, navigationParams, data);
                }
                else
                {
                    // A null Copies value prints one copy.
                    DirectPrintService.PrintDecontaminationCert(data, printerSetting.SelectedPrinter, printerSetting.Copies ?? 1);
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = string.Format("There has been an error printing certificate{0} - {1}", Environment.NewLine,
                        ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
                // After a failure the multi-print handler is removed, so later publications no
                // longer advance a run that stopped partway.
                EventAggregator.GetEvent<CompositePresentationEvent<PrintDecontaminationFullDTO>>()
                    .Unsubscribe(PrintMultipleDeconCertificatesPrinted);
            }
        }


        /// <summary>
        /// A list with exactly one id prints directly, with no subscription and no stored state. An
        /// empty list sets the count to 0 and still subscribes; the control method then sees 0,
        /// unsubscribes at once and prints nothing.
        /// </summary>
        public void PrintDecontaminationCertificates(List<Guid> decontaminationId,
            DeconPrintOptionViewModel printerSetting)
        {
            _multiPrintCount = decontaminationId.Count;
            if (_multiPrintCount == 1)
            {
                PrintDecontaminationCertificate(decontaminationId.First(), printerSetting);
                return;
            }

            _multiPrintControl = decontaminationId.ToArray();
            _deconPrinterSettings = printerSetting;
            // The handler is subscribed before the first certificate prints. From then on, each
            // publication of this event moves the run forward by one.
            EventAggregator.GetEvent<CompositePresentationEvent<PrintDecontaminationFullDTO>>()
                .Subscribe(PrintMultipleDeconCertificatesPrinted);
            PrintMultipleDeconCertificateControl();
        }

        /// <summary>
        /// Prints the id at count - 1 while the count is positive. For ids [A, B, C]: a count of 3
        /// prints C, then 2 prints B, then 1 prints A, and a count of 0 unsubscribes the handler
        /// and ends the run.
        /// </summary>
        private void PrintMultipleDeconCertificateControl()
        {
            if (_multiPrintCount > 0)
            {
                PrintDecontaminationCertificate(_multiPrintControl[_multiPrintCount - 1], _deconPrinterSettings);
            }
            else
                EventAggregator.GetEvent<CompositePresentationEvent<PrintDecontaminationFullDTO>>()
                    .Unsubscribe(PrintMultipleDeconCertificatesPrinted);
        }

        /// <summary>
        /// The payload is ignored, so any publication of the event, whatever certificate it
        /// carries, uses up one step of the run.
        /// </summary>
        private void PrintMultipleDeconCertificatesPrinted(PrintDecontaminationFullDTO data)
        {
            _multiPrintCount--;
            PrintMultipleDeconCertificateControl();
        }
        /// <summary>
        /// Checklists use the main label data and the default laser printer, not a printer chosen
        /// by the caller. An ad hoc request adds a RequestedBy entry for the screen view and passes
        /// the flag on to direct printing, which always prints one copy.
        /// </summary>
        public void PrintChecklist(Guid packId, bool isAdhocRequest)
        {
            try
            {
                var data = GetMainLabelPrintData(packId);
                if (PrinterService.IsDefaultLaserToScreen())
                {
                    var targetRegion = "PopupRegion";
                    var targetViewPath = "DisplayChecklistView";
                    var navigationParams = new UriQuery { { "DataInContext", true.ToString() } };
                    if (isAdhocRequest)
                    {
                        navigationParams.Add("RequestedBy", "AdHocRequest");
                    }   
                    NavigateToView(targetRegion, targetViewPath, navigationParams, data);
                }
                else
                {
                    DirectPrintService.PrintChecklist(data, PrinterService.DefaultLaserPrinter, 1, false, false,isAdhocRequest);
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = string.Format("There has been an error printing checklist{0} - {1}", Environment.NewLine,
                        ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }

        /// <summary>
        /// Uses the default label printer and its screen setting, and prints a single copy when
        /// printing directly.
        /// </summary>
        public void PrintMainLabel(Guid packId)
        {
            try
            {
                var data = GetMainLabelPrintData(packId);
                if (PrinterService.IsDefaultLabelToScreen())
                {
                    var targetRegion = "PopupRegion";
                    var targetViewPath = "DisplayMainLabelView";
                    var navigationParams = new UriQuery {{"DataInContext", true.ToString()}};

                    NavigateToView(targetRegion, targetViewPath, navigationParams, data);
                }
                else
                {
                    DirectPrintService.PrintMainLabel(data, PrinterService.DefaultLabelPrinter, 1);
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = string.Format("There has been an error printing label{0} - {1}", Environment.NewLine,
                        ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }

        /// <summary>
        /// The request carries a list with only this pack id. The result is handled in the
        /// callback, and a response that is not successful is dropped without any message.
        /// </summary>
        public void PrintTrayTagLabel(Guid packId, SelectPrintOptionParams printerSetting)
        {
            try
            {
                DataService.DispatchRequest<GetPackTagLabelRequest, PackTagLabelResponse>(
                    new GetPackTagLabelRequest() {PackIds = new List<Guid>() {packId}},
                    response =>
                    {
                        if (response.IsSuccess)
                        {
                            if (PrinterService.IsPrintToScreen(printerSetting.SelectedPrinter))
                            {
                                var targetRegion = "PopupRegion";
                                var targetViewPath = "DisplayTrayTagView";
                                var navigationParams = new UriQuery {{"DataInContext", true.ToString()}};

                                NavigateToView(targetRegion, targetViewPath, navigationParams, response.Entities);
                            }
                            else
                            {
                                DirectPrintService.PrintTrayTagLabels(response.Entities, printerSetting.SelectedPrinter,
                                    printerSetting.Copies ?? 1, false);
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = string.Format("There has been an error printing tray tag{0} - {1}", Environment.NewLine,
                        ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }

        /// <summary>
        /// Takes no data from DataService; the location passed in is printed as it is. ScannedArea
        /// is added to the query even when it is null.
        /// </summary>
        public void PrintLocationDocument(LocatePackResultDTO location, string scannedArea = null)
        {
            try
            {
                if (PrinterService.IsDefaultLaserToScreen())
                {
                    var targetRegion = "PopupRegion";
                    var targetViewPath = "DisplayLocationDocumentView";
                    var navigationParams = new UriQuery { { "DataInContext", true.ToString() }, { "ScannedArea", scannedArea } };
                    NavigateToView(targetRegion, targetViewPath, navigationParams, location);
                }
                else
                {
                    // The last argument is true only for a pack requisition record when the active
                    // module is Ebis or ComponentTracking, or the scanned area string matches
                    // BayOverview or TraceabilityOverview. For example, a pack requisition scanned
                    // from "BayOverview" under another module gives true; a record of any other
                    // type always gives false.
                    DirectPrintService.PrintLocationDocument(location, PrinterService.DefaultLaserPrinter, 1, 
                        (AuthorizationService.ActiveModule==ModuleEnum.Ebis|| 
                         AuthorizationService.ActiveModule== ModuleEnum.ComponentTracking||
                        scannedArea == ScannedAreaEnum.BayOverview.ToString() || scannedArea == ScannedAreaEnum.TraceabilityOverview.ToString())
                        &&location.RecordType==LocateResultTypeEnum.PackRequisition);
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = string.Format("There has been an error printing document{0} - {1}", Environment.NewLine,
                        ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }

        /// <summary>
        /// Fetches the cover sheet data, then chooses screen or direct printing from the printer
        /// selected by the caller. A null Copies value prints one copy.
        /// </summary>
        public void PrintNonConformanceCoverSheet(Guid nonConformanceId, SelectPrintOptionParams printerSetting)
        {
            try
            {
                var data = GetNonConformancePrintData(nonConformanceId);
                if (PrinterService.IsPrintToScreen(printerSetting.SelectedPrinter))
                {
                    var targetRegion = "PopupRegion";
                    var targetViewPath = "DisplayNonConformanceCoverSheetView";
                    var navigationParams = new UriQuery {{"DataInContext", true.ToString()}};

                    NavigateToView(targetRegion, targetViewPath, navigationParams, data);
                }
                else
                {
                    DirectPrintService.PrintNonConformanceCoverSheet(data, printerSetting.SelectedPrinter, printerSetting.Copies ?? 1);
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = string.Format("There has been an error printing document{0} - {1}", Environment.NewLine,
                        ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }

        /// <summary>
        /// Uses the default label printer and its screen setting, and prints a single copy when
        /// printing directly.
        /// </summary>
        public void PrintItemActionLabel(Guid itemActionId)
        {
            try
            {
                var data = GetItemActionLabelData(itemActionId);
                if (PrinterService.IsDefaultLabelToScreen())
                {
                    var targetRegion = "PopupRegion";
                    var targetViewPath = "DisplayItemActionLabelView";
                    var navigationParams = new UriQuery { { "DataInContext", true.ToString() } };

                    NavigateToView(targetRegion, targetViewPath, navigationParams, data);
                }
                else
                {
                    DirectPrintService.PrintItemActionLabel(data, PrinterService.DefaultLabelPrinter, 1);
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content =
                        string.Format("There has been an error printing label{0} - {1}", Environment.NewLine, ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }

        /// <summary>
        /// Calls DataService synchronously and returns the entity only when IsSuccess is true, or
        /// null otherwise. The other fetch helpers below follow the same pattern.
        /// </summary>
        private MainLabelDataSourceDTO GetMainLabelPrintData(Guid packId)
        {
            var mainLabelDataResponse = DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(
                new GetMainLabelDataRequest()
                {
                    EntityId = packId
                }
            );

            if (mainLabelDataResponse.IsSuccess)
            {
                return mainLabelDataResponse.Entity;
            }

            return null;
        }

        /// <summary>
        /// Same success-or-null pattern as GetMainLabelPrintData, for a decontamination record.
        /// </summary>
        private PrintDecontaminationFullDTO GetDecontaminationCertPrintData(Guid decontaminationId)
        {
            var decontaminationResponse =
                DataService
                    .DispatchRequest<GetPrintDecontaminationRequest, PrintDecontaminationResponse>(
                        new GetPrintDecontaminationRequest
                        {
                            EntityId = decontaminationId
                        });

            if (decontaminationResponse.IsSuccess)
            {
                return decontaminationResponse.Entity;
            }

            return null;
        }

        /// <summary>
        /// Same success-or-null pattern as GetMainLabelPrintData, for a non-conformance record.
        /// </summary>
        private NonConformancePrintDTO GetNonConformancePrintData(Guid nonConformanceId)
        {
            var nonConformancePrintResponse =
                DataService.DispatchRequest<GetNonConformancePrintRequest, NonConformancePrintResponse>(
                    new GetNonConformancePrintRequest
                    {
                        EntityId = nonConformanceId
                    });

            if (nonConformancePrintResponse.IsSuccess)
            {
                return nonConformancePrintResponse.Entity;
            }

            return null;
        }

        /// <summary>
        /// Same success-or-null pattern as GetMainLabelPrintData, for an item action label.
        /// </summary>
        private ItemActionLabelDTO GetItemActionLabelData(Guid itemActionId)
        {
            var response = DataService
                .DispatchRequest<GetItemActionLabelDataRequest, ItemActionLabelDataResponse>(
                    new GetItemActionLabelDataRequest
                    {
                        EntityId = itemActionId
                    });

            if (response.IsSuccess)
            {
                return response.Entity;
            }

            return null;
        }
    }

    /// <summary>
    /// Holds the printer choice for decontamination certificates. SelectedPrinter is checked with
    /// IsPrintToScreen, and a null Copies value means one copy.
    /// </summary>
    public sealed class DeconPrintOptionViewModel
    {
        public IEnumerable<string> Printers { get; set; }
        public string SelectedPrinter { get; set; }
        public int? Copies { get; set; }
    }
}
