/*
 * Sends barcode labels either to an on-screen popup or straight to the default tag printer, chosen
 * by the printer service's tag-to-screen setting. Any failure is reported through an error event
 * rather than passed back to the caller.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Infrastructure.ViewModels;
    using Modules.Printing.DataServices;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.Events;

    [Export(typeof(ISettingManagementPrintService))]
    public sealed class SettingManagementPrintService : NavigationAwareViewModel, ISettingManagementPrintService
    {
        #region Services

        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        #endregion
        #region Methods

        public void PrintBarcode(IEnumerable<PrintBarcodeDTO> barcodeList)
        {
            try
            {
                // When tag-to-screen is set, no printing happens here: the barcode list is handed
                // to DisplayBarcodeView in PopupRegion.
                if (PrinterService.IsDefaultTagToScreen())
                {
                    base.NavigateToView("PopupRegion", "DisplayBarcodeView", null, barcodeList);
                }
                else
                {
                    DirectPrintService.PrintBarcodeLabels(barcodeList, PrinterService.DefaultTagPrinter, false);
                }
            }
            catch (Exception exp)
            {
                // An exception from either path is caught and published as a request error. The
                // short message is shown, the full exception text goes in FullMessage, and nothing
                // is rethrown.
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs()
                {
                    Title = "Print Error",
                    Content = $"There has been an error printing barcode{Environment.NewLine} - {exp.Message}",
                    FullMessage = exp.ToString(),
                    VersionError = false
                });
            }
        }
        #endregion
    }
}
