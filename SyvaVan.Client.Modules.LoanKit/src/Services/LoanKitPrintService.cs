/*
 * Prints loan kit material either on screen or directly to a printer. Each method sends a report
 * request through the inherited DataService and does its work in the response callback. On success
 * it asks PrinterService whether the default tag or laser printer is set to screen. If so, it
 * opens a popup view with the data and copy count; otherwise it passes the data to the imported
 * IDirectPrintService. Failed responses are ignored.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;

namespace SyvaVan.Client.Modules.LoanKit.Services
{
    /// <summary>
    /// Exported to MEF under the interface, so consumers import ILoanKitPrintService rather than
    /// this class.
    /// </summary>
    [Export(typeof(ILoanKitPrintService))]
    public sealed class LoanKitPrintService : NavigationAwareViewModel, ILoanKitPrintService
    {
        #region Imports
        #region Services
		/// <summary>
		/// Filled by MEF composition and needed only on the direct-print paths.
		/// </summary>
		[Import]
        public IDirectPrintService DirectPrintService { get; set; }
		#endregion
        #endregion
		
        #region Methods
        public void DisplayTagLabels(System.Collections.Generic.IEnumerable<Guid> packIds, int printCopies)
        {
			// packIds is turned into a list when the request is built, before it is dispatched.
			this.DataService.DispatchRequest<GetPackTagLabelRequest, PackTagLabelResponse>(new GetPackTagLabelRequest { PackIds = packIds.ToList() }, response =>
            {
                if (response.IsSuccess)
                {
                    try
                    {
                        //If screen show Screen display
                        if (this.PrinterService.IsDefaultTagToScreen())
                        {
                            // With printCopies 3 the query carries NumberOfCopies=3 and
                            // DataInContext=True, the second value coming from true.ToString().
                            var query = new Microsoft.Practices.Prism.UriQuery();
                            query.Add("NumberOfCopies", printCopies.ToString());
                            query.Add("DataInContext", true.ToString());
                            this.NavigateToView("PopupRegion", "DisplayTrayTagView", query, response.Entities);
                        }
                        else
                        {
                           DirectPrintService.PrintTrayTagLabels(response.Entities, this.PrinterService.DefaultTagPrinter, printCopies, true);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any exception from navigation or direct printing is shown as a "Print
                        // Error", with the short message in Content and the full exception text in
                        // FullMessage.
                        this.EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                        {
                            Title = "Print Error",
                            Content = string.Format("There has been an error printing tag label{0} - {1}", Environment.NewLine, exception.Message),
                            FullMessage = exception.ToString(),
                            VersionError = false
                        });
                    }
                }
            });
        }

        public void DisplayPaperwork(Guid loanKitId, int printCopies)
        {
            // Follows the same flow as tag labels, but for a single loan kit, using the laser
            // printer setting, the DisplayLoanKitOrderView popup and response.Entity.
            this.DataService.DispatchRequest<GetLoanKitPaperworkRequest, LoanKitPaperworkResponse>(new GetLoanKitPaperworkRequest { EntityId = loanKitId }, response =>
            {
                if (response.IsSuccess)
                {
                    //If screen show Screen display
                    if (this.PrinterService.IsDefaultLaserToScreen())
                    {
                        var query = new Microsoft.Practices.Prism.UriQuery();
                        query.Add("NumberOfCopies", printCopies.ToString());
                        query.Add("DataInContext", true.ToString());
                        this.NavigateToView("PopupRegion", "DisplayLoanKitOrderView", query, response.Entity);
                    }
                    else
                    {
                        DirectPrintService.PrintLoanKitPaperwork(response.Entity, this.PrinterService.DefaultLaserPrinter, printCopies);
                    }
                }
            });
        }
        #endregion
    }
}
