/*
 * Outputs the booking pick list either on screen or on paper. The choice depends on whether the
 * inherited PrinterService marks the default laser printer as print-to-screen. The screen path
 * navigates "PopupRegion" to "DisplayBookingPickListView", passing the data along with a
 * DataInContext query flag. The paper path hands the data and default printer to the imported
 * IDirectPrintService. Any exception from either path is published as a
 * ShowRequestResponseErrorEvent, so the failure is shown rather than thrown to the caller.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.Services
{
    [Export(typeof(IBookingPrintService))]
    public sealed class BookingPrintService : NavigationAwareViewModel, IBookingPrintService
    {
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        [ImportingConstructor]
        public BookingPrintService()
        {
        }

        public void ProduceBookingPickList(IList<BookingPickListDTO> data)
        {
            try
            {
                if (PrinterService.IsPrintToScreen(PrinterService.DefaultLaserPrinter))
                {

                    var queryString = new UriQuery();
                    queryString.Add("DataInContext", true.ToString());

                    NavigateToView("PopupRegion", "DisplayBookingPickListView", queryString, data);
                }
                else
                {
                    DirectPrintService.PrintBookingPickList(data, PrinterService.DefaultLaserPrinter, 1);
                }

            }
            catch (Exception ex)
            {
                // FullMessage carries ex.ToString(), including the stack trace, while Content
                // shows only the exception message.
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = string.Format("There has been an error printing document{0} - {1}", Environment.NewLine, ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });

            }
        }

    }
}
