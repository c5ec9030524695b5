/*
 * Drives real selection and theatre view models through ClientParts navigation and checks what
 * they read from the query string and from the region context. Each test starts from a reset
 * StandInServer that answers the stock area location request with the single _store record. Each
 * test then inspects the events, views and requests that follow. The selection view is registered
 * in the constructor, so any test can navigate the popup region to it by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Theatre.ViewModels;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Infrastructure
{
    /// <summary>
    /// Navigation parameters (the Uri query and the region context) carried by the Prism stub's
    /// RegionManager to real view models and read with NavigationAwareViewModel's GetIdFromContext,
    /// GetValueFromContext and GetDataFromRegionContext.
    /// </summary>
    public sealed class NavigationParameterTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly SelectIssueLocationViewModel _selectLocation;
        /// <summary>
        /// This is the one record the location lookup returns. Its name holds an ampersand and
        /// spaces, which the unescaping test relies on.
        /// </summary>
        private readonly StockAreaLocationHeaderDTO _store = new StockAreaLocationHeaderDTO { Id = Guid.NewGuid(), LocationName = "Sterile Store & Co" };

        public NavigationParameterTests()
        {
            // StandInServer is static, so its answers and received requests are reset here and in
            // Dispose. xUnit builds a fresh instance per test, so one test's requests stay out of
            // the next.
            StandInServer.Reset();
            _parts = new ClientParts(new[] { typeof(LookupsDataService), typeof(SelectIssueLocationViewModel), typeof(TheatrePostSignOffTransferItemViewModel) }, "MainRegion", "PopupRegion");
            _selectLocation = _parts.AddView("SelectIssueLocationView", (SelectIssueLocationViewModel)_parts.Get<ISelectIssueLocationViewModel>());
            StandInServer.SetAnswer<GetStockAreaLocationsRequest>(new StockAreaLocationListResponse { Entities = new[] { _store } });
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void AnIdParameterSelectsThatRecordAndOkHandsItBackToTheCaller()
        {
            StockAreaLocationHeaderDTO chosen = null;
            // The chosen location comes back only as a published event, so the subscription must
            // be in place before OK runs.
            _parts.Events.GetEvent<CompositePresentationEvent<StockAreaLocationHeaderDTO>>().Subscribe(l => chosen = l);

            _parts.Navigate("PopupRegion", "SelectIssueLocationView" + new UriQuery { { "id", _store.Id.ToString() } });
            Assert.Equal(_store.Id, _selectLocation.StockAreaLocationId);

            _selectLocation.OKCommand.Execute(null);

            Assert.Same(_store, chosen);
            Assert.Empty(_parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void AnIdThatIsNotAGuidCountsAsNoId()
        {
            // "store" does not parse as a Guid, so the id stays Guid.Empty and OK cannot run.
            _parts.Navigate("PopupRegion", "SelectIssueLocationView?id=store");

            Assert.Equal(Guid.Empty, _selectLocation.StockAreaLocationId);
            Assert.False(_selectLocation.OKCommand.CanExecute(null));
        }

        [Fact]
        public void ValueParametersChooseTheNextViewAndQueryValuesArriveThereUnescaped()
        {
            var quickIssue = _parts.AddView("StockQuickIssueView");
            _parts.Navigate("PopupRegion", "SelectIssueLocationView?IsQuickIssue=True");
            _selectLocation.StockAreaLocationId = _store.Id;

            _selectLocation.OKCommand.Execute(null);

            // IsQuickIssue=True makes OK navigate on to the quick issue view instead of publishing
            // the location. The name and id reach that view as query values.
            var parameters = quickIssue.NavigatedTo.Single().Parameters;
            // Equality with the raw name, ampersand and spaces included, shows these characters
            // survive the trip through the query.
            Assert.Equal(_store.LocationName, parameters["LocationName"]);
            Assert.Equal(_store.Id.ToString(), parameters["id"]);
            // The popup region then holds only the quick issue view, so the selection view has
            // left it.
            Assert.Same(quickIssue, _parts.ViewsIn("PopupRegion").Single());
        }

        [Fact]
        public void DataPutInTheRegionContextReachesTheViewNavigatedTo()
        {
            var theatres = new List<TheatreHeaderDTO> { new TheatreHeaderDTO { Id = Guid.NewGuid() } };
            _parts.AddView("TheatrePostSignOffTransferItemView", _parts.Get<ITheatrePostSignOffTransferItemViewModel>());
            // The list is set as the main region's context before navigating, because the view
            // model reads it while being navigated to.
            _parts.Regions.Regions["MainRegion"].Context = theatres;

            _parts.Navigate("MainRegion", "TheatrePostSignOffTransferItemView");

            // Navigation sends one patient record search. Its filter carries the theatre ids from
            // the context and is limited to signed-off records.
            var filter = StandInServer.ReceivedRequests.OfType<SearchPatientRecordRequest>().Single().EntityFilter;
            Assert.Equal(new[] { theatres[0].Id }, filter.TheatreList);
            Assert.True(filter.SignedOffOnly);
        }
    }
}
