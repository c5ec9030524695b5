/*
 * Prints pack checklists and pack images on the default laser printer, or shows them in a popup
 * view when that printer is set to screen. PrintChecklist first fetches label data for the pack
 * through the data service and acts only in its callback. PrintPackImage and
 * PrintAlternativeChecklist work on data the caller already holds. In the checklist and image
 * paths, exceptions from printing or navigation are published as a print error event rather than
 * rethrown.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Services
{
	public interface IImageDocumentsPrintService
	{
		void PrintChecklist(Guid packId);
		void PrintAlternativeChecklist(MediaFileDTO data);
		void PrintPackImage(PackImagePrintDTO data);
	}

	[Export(typeof(IImageDocumentsPrintService))]
	public sealed class ImageDocumentsPrintService : NavigationAwareViewModel, IImageDocumentsPrintService
	{
		#region IMPORTS
		[Import]
		public IDirectPrintService DirectPrintService { get; set; }
		#endregion
		[ImportingConstructor]
		public ImageDocumentsPrintService() { }

		public void PrintChecklist(Guid packId)
		{
			// The request is dispatched with a callback, so printing or navigation happens in that
			// callback rather than before this method returns.
			DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(new GetMainLabelDataRequest
			{
				EntityId = packId
			}, (response) =>
			{
				// A failed response is dropped here without raising any error event.
				if (response.IsSuccess)
				{
					try
					{
						// In screen mode, the fetched entity goes to the popup view as navigation
						// data instead of to the printer.
						if (PrinterService.IsDefaultLaserToScreen())
						{
							var dataInContext = new UriQuery();
							dataInContext.Add("DataInContext", true.ToString());
							dataInContext.Add("RequestedBy", "AdHocRequest");
							// The query flags travel with the navigation so the popup view can
							// read them alongside the entity.
							NavigateToView("PopupRegion", "DisplayChecklistView", dataInContext, response.Entity);
						}
						else
							DirectPrintService.PrintChecklist(response.Entity,
								PrinterService.DefaultLaserPrinter, 1, false, false, true);
					}
					catch (Exception ex)
					{
						EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs()
						{
							Title = "Print Error",
							Content = string.Format("There has been an error printing checklist{0} - {1}", Environment.NewLine,  ex.Message),
							FullMessage = ex.ToString(),
							VersionError = false
						});
					}
				}
			});
		}

		/// <summary>
		/// There is no try/catch here, so unlike the other two methods, print exceptions reach the
		/// caller.
		/// </summary>
		public void PrintAlternativeChecklist(MediaFileDTO data)
			=> DirectPrintService.PrintMediaFile(
				data, PrinterService.DefaultLaserPrinter, 1);

		public void PrintPackImage(PackImagePrintDTO data)
		{
			try
			{
				// This uses the same screen-or-printer choice as PrintChecklist but skips the data
				// fetch, since the caller supplies the image data.
				if (PrinterService.IsDefaultLaserToScreen())
				{
					var dataInContext = new UriQuery();
					dataInContext.Add("DataInContext", true.ToString());
					NavigateToView("PopupRegion", "DisplayPackImageView", dataInContext, data);
				}
				else
					DirectPrintService.PrintPackImage(data,
						PrinterService.DefaultLaserPrinter, 1, false);
			}
			catch (Exception ex)
			{
				EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs()
				{
					Title = "Print Error",
					Content = string.Format("There has been an error printing image{0} - {1}", Environment.NewLine, ex.Message),
					FullMessage = ex.ToString(),
					VersionError = false
				});
			}
		}
	}
}
