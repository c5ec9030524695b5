using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.WashRoom
{
    /// <summary>
    /// The searches that start the scope check and the wash area set check: a single pack found
    /// opens its screen, none found tells the user. (The set check screen itself holds a WPF
    /// image, so under Mono the job is followed to the request that opens it.)
    /// </summary>
    public sealed class ScopeAndSetCheckSearchTests : IDisposable
    {
        private readonly ClientParts _parts;
        /// <summary>
        /// Each notification published while a test runs, kept in order so the message text can be
        /// compared.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        private readonly PackHeaderDTO _pack = new PackHeaderDTO { Id = Guid.NewGuid() };

        public ScopeAndSetCheckSearchTests()
        {
            StandInServer.Reset();
            SiteSettings.Answer();
            _parts = new ClientParts(new[] { typeof(ScopeCheckSearchViewModel), typeof(ScopeCheckViewModel), typeof(SetCheckingSearchResultViewModel), typeof(LookupsDataService) }, "PopupRegion");
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        private static IList<T> Sent<T>()
        {
            // Gives the requests of one type the server received since the last reset, in arrival
            // order, or an empty list.
            return StandInServer.ReceivedRequests.OfType<T>().ToList();
        }

        private ScopeCheckSearchViewModel OpenScopeSearch(params PackHeaderDTO[] found)
        {
            // Called with no packs, this makes the search answer an empty list, which drives the
            // "nothing found" path.
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = found.ToList() });
            var search = (ScopeCheckSearchViewModel)_parts.AddView("ScopeCheckSearchView", _parts.Get<IScopeCheckSearchViewModel>());
            _parts.Navigate("PopupRegion", "ScopeCheckSearchView");
            return search;
        }

        [Fact]
        public void AScopeFoundByItsCodeOpensTheScopeCheckWhichLoadsIt()
        {
            StandInServer.SetAnswer<GetScopeCheckRequest>(new ScopeCheckResponse { Entity = new WashAreaScopeCheckDTO { Id = _pack.Id } });
            var search = OpenScopeSearch(_pack);
            // The scope check view is registered before the search runs, so a single hit has a
            // view to navigate to.
            var check = (ScopeCheckViewModel)_parts.AddView("ScopeCheckView", _parts.Get<IScopeCheckViewModel>());
            search.Filter.QuickFind = "SCOPE1";

            search.LocateRecordCommand.Execute(null);

            Assert.Equal("SCOPE1", Sent<SearchPackRequest>().Single().EntityFilter.QuickFind);
            // One pack found means no choice is offered: the scope check is fetched at once by
            // that pack's id.
            Assert.Equal(_pack.Id, Sent<GetScopeCheckRequest>().Single().EntityId);
            Assert.Equal(_pack.Id, check.Model.Id);
            Assert.Contains(check, _parts.ViewsIn("PopupRegion"));
            // The scope check replaces the search in the popup region rather than opening beside
            // it.
            Assert.DoesNotContain(search, _parts.ViewsIn("PopupRegion"));
        }

        /// <summary>
        /// A scope check opened with results already recorded shows them, and ticking one more
        /// result keeps the recorded ones for the save.
        /// </summary>
        [Fact]
        public void AScopeCheckShowsItsRecordedResultsAndKeepsThemWhenAnotherIsTicked()
        {
            StandInServer.SetAnswer<GetScopeCheckRequest>(new ScopeCheckResponse
            {
                Entity = new WashAreaScopeCheckDTO { Id = _pack.Id, ValveSeperationResult = true, LeakTestResult = false }
            });
            var search = OpenScopeSearch(_pack);
            var check = (ScopeCheckViewModel)_parts.AddView("ScopeCheckView", _parts.Get<IScopeCheckViewModel>());
            search.Filter.QuickFind = "SCOPE1";
            search.LocateRecordCommand.Execute(null);

            // A recorded true result shows as a pass, and a recorded false as a fail, so
            // `LeakTestFail` is true here.
            Assert.True(check.ValveSeperationPass);
            Assert.True(check.LeakTestFail);
            // Ticking a pass writes true into the model's matching result, while the two results
            // loaded from the server stay as they were.
            check.VisualInspectionPass = true;

            Assert.Equal((bool?)true, check.Model.ValveSeperationResult);
            Assert.Equal((bool?)false, check.Model.LeakTestResult);
            Assert.Equal((bool?)true, check.Model.VisualInspectionResult);
        }

        [Fact]
        public void AScopeSearchNeedsTwoCharactersAndTellsTheUserWhenNothingIsFound()
        {
            var search = OpenScopeSearch();
            // With one character the command cannot run, so no search is sent.
            search.Filter.QuickFind = "S";
            Assert.False(search.LocateRecordCommand.CanExecute(null));

            search.Filter.QuickFind = "SX";
            // With two characters the search runs; the server answers with no packs.
            search.LocateRecordCommand.Execute(null);

            Assert.Equal("The search of 'SX' could not find any scopes at the correct position", _notices.Single().Content);
            // Nothing was found, so no scope check is fetched.
            Assert.Empty(Sent<GetScopeCheckRequest>());
        }

        [Fact]
        public void ASinglePackFoundForSetCheckingIsFetchedForTheSetCheckScreen()
        {
            // The set checking search uses its own request type, with one pack in the answer.
            StandInServer.SetAnswer<SearchSetCheckingPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { _pack } });
            var search = (SetCheckingSearchResultViewModel)_parts.AddView("SetCheckingSearchResultView", _parts.Get<ISetCheckingSearchResultViewModel>());
            _parts.Navigate("PopupRegion", "SetCheckingSearchResultView");
            search.Filter.QuickFind = "TRAY9";

            search.LocateRecordCommand.Execute(null);

            Assert.Equal("TRAY9", Sent<SearchSetCheckingPackRequest>().Single().EntityFilter.QuickFind);
            // No answer is set for `GetPackForSetCheckingRequest`, so the test only checks that
            // the single pack was asked for by id.
            Assert.Equal(_pack.Id, Sent<GetPackForSetCheckingRequest>().Single().EntityId);
        }

        /// <summary>
        /// A double click on a results grid with no row chosen does nothing.
        /// </summary>
        [Fact]
        public void ADoubleClickOnAGridWithNoRowChosenDoesNothing()
        {
            var scopes = OpenScopeSearch();
            // The scope results grid's double click cannot run while no row is chosen.
            Assert.False(scopes.DoubleClickCommand.CanExecute(null));

            var packs = (SetCheckingSearchResultViewModel)_parts.AddView("SetCheckingSearchResultView", _parts.Get<ISetCheckingSearchResultViewModel>());
            _parts.Navigate("PopupRegion", "SetCheckingSearchResultView");
            // On the set checking grid the select command runs, yet with no row chosen it fetches
            // nothing.
            packs.GridSelectCommand.Execute(null);

            Assert.Empty(Sent<GetPackForSetCheckingRequest>());
        }

        [Fact]
        public void NoPackFoundForSetCheckingTellsTheUserAndFetchesNothing()
        {
            StandInServer.SetAnswer<SearchSetCheckingPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO>() });
            var search = (SetCheckingSearchResultViewModel)_parts.AddView("SetCheckingSearchResultView", _parts.Get<ISetCheckingSearchResultViewModel>());
            _parts.Navigate("PopupRegion", "SetCheckingSearchResultView");
            search.Filter.QuickFind = "TRAY0";

            search.LocateRecordCommand.Execute(null);

            // The set checking message speaks of "items", where the scope search's message speaks
            // of "scopes".
            Assert.Equal("The search of 'TRAY0' could not find any items at the correct position", _notices.Single().Content);
            Assert.Empty(Sent<GetPackForSetCheckingRequest>());
        }
    }
}
