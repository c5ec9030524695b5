/*
 * Prints a decontamination certificate. It loads the certificate data by id through the data
 * service. It then either shows that data in a popup view when the selected printer means
 * print-to-screen, or sends it to the direct print service. Any exception along the way is
 * published as an error event rather than rethrown. PrintOptionViewModel carries the printer
 * choice and copy count that callers pass in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.Services
{
    [Export(typeof(IViewManagementPrintService))]
    public sealed class ViewManagementPrintService : NavigationAwareViewModel, IViewManagementPrintService
    {
        private readonly IPrinterService _printerService;
        private readonly IAuthorizationService _authorizationService;

        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        [ImportingConstructor]
        public ViewManagementPrintService(IPrinterService printerService, IAuthorizationService authorizationService)
        {
            _printerService = printerService;
            _authorizationService = authorizationService;
        }

        public void PrintDecontaminationCertificate(Guid decontaminationId, PrintOptionViewModel printerSetting)
        {
            try
            {
                var printDetails = GetDecontaminationCertPrintData(decontaminationId);

                if (PrinterService.IsPrintToScreen(printerSetting.SelectedPrinter))
                {
                    // The DataInContext flag goes into the navigation query, while printDetails is
                    // handed to the view alongside it as its data.
                    var query = new UriQuery() { { "DataInContext", true.ToString() } };

                    NavigateToView("PopupRegion", "DisplayDecontaminationView", query, printDetails);

                }
                else
                {
                    // A null Copies value prints one copy; for example, Copies null sends 1,
                    // Copies 3 sends 3.
                    DirectPrintService.PrintDecontaminationCert(printDetails, printerSetting.SelectedPrinter, printerSetting.Copies ?? 1);
                }
            }
            catch (Exception ex)
            {
                // The short Content shows only the exception message, while FullMessage keeps the
                // whole exception text including its stack trace.
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(
                    new ShowRequestResponseErrorEventArgs
                    {
                        Title = "Print Error",
                        Content = $"There has been an error printing certificate{Environment.NewLine} - {ex.Message}",
                        FullMessage = ex.ToString(),
                        VersionError = false
                    });
            }
        }

        private PrintDecontaminationFullDTO GetDecontaminationCertPrintData(Guid decontaminationId)
        {
            var request = new GetPrintDecontaminationRequest
            {
                EntityId = decontaminationId
            };

            var response = DataService.DispatchRequest<GetPrintDecontaminationRequest, PrintDecontaminationResponse>(request);

            // A failed response yields null rather than an exception, so the print data passed on
            // to the screen view or to direct printing can be null.
            return response.IsSuccess ? response.Entity : null;
            
        }
    }

    public sealed class PrintOptionViewModel
    {
        public IEnumerable<string> Printers { get; set; }

        public string SelectedPrinter { get; set; }

        public int? Copies { get; set; }
    }
}
