/*
 * Checks how a search screen loads, selects, deactivates and refilters its results, using
 * SiteLocationManagementViewModel in the main region. Every test resets StandInServer and
 * registers the screen's view. It also sets one search answer holding one active and one inactive
 * location, two records over one page. Each test navigates to the screen, which sends the first
 * search, then reads the requests received afterwards through the Searches property.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Infrastructure
{
    /// <summary>
    /// Searching, results, selection, deactivation and the filter event of SearchResultsViewModel,
    /// through the settings module's real SiteLocationManagementViewModel in the main region.
    /// </summary>
    public sealed class SearchResultsViewModelTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly SiteLocationManagementViewModel _screen;
        private readonly SiteLocationHeaderDTO _active = new SiteLocationHeaderDTO { Id = Guid.NewGuid(), Description = "Main", IsActive = true };
        private readonly SiteLocationHeaderDTO _inactive = new SiteLocationHeaderDTO { Id = Guid.NewGuid(), Description = "Old", IsActive = false };

        public SearchResultsViewModelTests()
        {
            StandInServer.Reset();
            // The add/edit view model nested in AddEditRecordViewModelTests is registered so the
            // popup test can open it from this screen.
            _parts = new ClientParts(new[] { typeof(SiteLocationManagementViewModel), typeof(AddEditRecordViewModelTests.ReasonAddEditViewModel) }, "MainRegion", "PopupRegion");
            _screen = _parts.AddView("SiteLocationManagementView", (SiteLocationManagementViewModel)_parts.Get<ISiteLocationManagementViewModel>());
            StandInServer.SetAnswer<SearchSiteLocationRequest>(new SiteLocationSearchResponse
            {
                Entities = new[] { _active, _inactive }, TotalNumberOfRecords = 2, TotalNumberOfPages = 1
            });
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// Search requests are returned in the order received, so the count tells how many searches
        /// a test triggered.
        /// </summary>
        private SearchSiteLocationRequest[] Searches
        {
            get { return StandInServer.ReceivedRequests.OfType<SearchSiteLocationRequest>().ToArray(); }
        }

        [Fact]
        public void NavigatingSearchesWithTheDefaultFilterAndShowsTheAnswer()
        {
            _parts.Navigate("MainRegion", "SiteLocationManagementView");

            var search = Searches.Single();
            // Assert.Same shows that the screen sends its own filter object, not a copy.
            Assert.Same(_screen.Filter, search.EntityFilter);
            Assert.True(_screen.Filter.IsDefaultFilter);
            Assert.Equal(new[] { _active, _inactive }, _screen.Results);
            Assert.Equal(2, _screen.TotalNumberOfRecords);
            Assert.Equal(1, _screen.TotalNumberOfPages);
        }

        [Fact]
        public void SetSelectedResultsKeepsOnlyTheResultsOfTheSelection()
        {
            _parts.Navigate("MainRegion", "SiteLocationManagementView");

            // The string is not one of the results and is dropped, leaving the two headers in
            // their given order.
            _screen.SetSelectedResults(new object[] { _active, "header row", _inactive });

            Assert.Equal(new[] { _active, _inactive }, _screen.SelectedResults);
        }

        [Fact]
        public void ChangingTheSelectedResultReevaluatesTheDeactivateCommand()
        {
            _parts.Navigate("MainRegion", "SiteLocationManagementView");
            var raised = 0;
            _screen.DeactivateCommand.CanExecuteChanged += (s, e) => raised++;

            _screen.SelectedResult = _active;
            Assert.True(_screen.DeactivateCommand.CanExecute(null));

            // Only the active record can be deactivated. Each of the two assignments raises
            // CanExecuteChanged once, giving a count of 2.
            _screen.SelectedResult = _inactive;
            Assert.False(_screen.DeactivateCommand.CanExecute(null));
            Assert.Equal(2, raised);
        }

        [Fact]
        public void ConfirmedDeactivationRemovesTheSelectedRecordAndSearchesAgain()
        {
            // Answering yes inside the subscriber lets deactivation carry on within the same
            // Execute call.
            _parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(e => e.CallbackWithConfirmation(true));
            _parts.Navigate("MainRegion", "SiteLocationManagementView");
            _screen.SelectedResult = _active;

            _screen.DeactivateCommand.Execute(null);

            // Index 0 is the search sent on navigation, 1 is the removal of the selected record
            // and 2 is the search that follows it.
            var sent = StandInServer.ReceivedRequests;
            Assert.Equal(_active.Id, ((RemoveSiteLocationRequest)sent[1]).EntityId);
            Assert.IsType<SearchSiteLocationRequest>(sent[2]);
        }

        [Fact]
        public void ClosingAPopupOpenedFromTheScreenSearchesAgain()
        {
            _parts.Navigate("MainRegion", "SiteLocationManagementView");
            var popup = _parts.AddView("SiteLocationAddEditView", _parts.Get<AddEditRecordViewModelTests.ReasonAddEditViewModel>());

            // The add command opens the registered popup in the popup region, and its
            // GoBackCommand closes it again.
            _screen.AddSiteCommand.Execute(null);
            Assert.Contains(popup, _parts.ViewsIn("PopupRegion"));
            popup.GoBackCommand.Execute(null);

            // There is one search from navigation and one after the popup closed.
            Assert.Equal(2, Searches.Length);
        }

        [Fact]
        public void AFilterPublishedWhileTheScreenIsActiveIsTheOneTheNextSearchSends()
        {
            var filterChanged = _parts.Events.GetEvent<CompositePresentationEvent<SiteLocationFilterDTO>>();
            _parts.Navigate("MainRegion", "SiteLocationManagementView");
            var edited = new SiteLocationFilterDTO { IncludeInactive = true, HasFilterChanged = true };

            // While the screen is the active view, the published filter replaces the screen's
            // filter, so the next search sends it.
            filterChanged.Publish(edited);
            _screen.SearchCommand.Execute(null);

            Assert.Same(edited, Searches.Last().EntityFilter);

            // After navigating away, a newly published filter is ignored and the screen keeps the
            // edited one.
            _parts.AddView("OtherView");
            _parts.Navigate("MainRegion", "OtherView");
            filterChanged.Publish(new SiteLocationFilterDTO());
            Assert.Same(edited, _screen.Filter);
        }
    }
}
