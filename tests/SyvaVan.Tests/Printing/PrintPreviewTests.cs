using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.DisplayViewModels;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.PrintingModule
{
    /// <summary>
    /// The print previews (Display*ViewModels) other modules navigate to by view name, composed by
    /// MEF from the real parts with the server stand-in. A preview that finds its data builds a
    /// WinForms ReportViewer, which Mono cannot make without a display, so these stop short of it.
    /// </summary>
    public sealed class PrintPreviewTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();

        public PrintPreviewTests()
        {
            StandInServer.Reset();
            _parts = new ClientParts(new[]
            {
                typeof(EmbeddedPrintService), typeof(EmbeddedPrintDisplayService), typeof(LocalReportDataService), typeof(BarcodeService),
                // The main label preview is internal to the module.
                typeof(IDisplayMainLabelViewModel).Assembly.GetType("SyvaVan.Client.Modules.Printing.DisplayViewModels.DisplayMainLabelViewModel"),
                typeof(DisplayBookingPickListViewModel)
            }, "PopupRegion");
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void MainLabelPreviewAsksTheServerForTheLabelAndSaysSoWhenItIsNotFound()
        {
            var pack = Guid.NewGuid();
            StandInServer.SetAnswer<GetMainLabelDataRequest>(new MainLabelDataResponse { IsSuccess = false });
            _parts.AddView("DisplayMainLabelView", _parts.Get<IDisplayMainLabelViewModel>());

            _parts.Navigate("PopupRegion", "DisplayMainLabelView" + new UriQuery { { "id", pack.ToString() } });

            Assert.Equal(pack, StandInServer.ReceivedRequests.OfType<GetMainLabelDataRequest>().Single().EntityId);
            var notice = Assert.Single(_notices);
            Assert.Equal("Unable To Display", notice.Title);
            Assert.Equal("Main Label details not found.", notice.Content);
        }

        [Fact]
        public void BookingPickListPreviewWithNoListInItsContextCannotPrint()
        {
            _parts.AddView("DisplayBookingPickListView", _parts.Get<IDisplayBookingPickListViewModel>());

            _parts.Navigate("PopupRegion", "DisplayBookingPickListView");

            Assert.Equal("Details not found to print Pick List", Assert.Single(_notices).Content);
            Assert.Empty(StandInServer.ReceivedRequests);
        }
    }
}
