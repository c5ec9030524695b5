/*
 * Opens each cross-module panel through CrossModuleScreens for a station prepared by Station.
 * Tests check the filter of the search request the panel sent and that events or summaries trigger
 * further requests. CrossModuleScreens.Sent returns a sent request of the given type, and counts
 * of received requests show a search running again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// The panels module screens show beside their own: packs in the area, the priority board,
    /// booked-pack priorities with their summary, and a pack's booking schedule. Each panel reads
    /// its refresh rate (here an hour) for the module the station runs.
    /// </summary>
    public sealed class AreaPanelsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test composes these five
        /// panel view models afresh and Dispose releases them.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(
            typeof(ModulePacksInAreaViewModel), typeof(ModulePackPriorityViewModel), typeof(BookedPackPriorityViewModel),
            typeof(BookedPackPrioritySummaryViewModel), typeof(BookingPackScheduleViewModel));

        public void Dispose()
        {
            _screens.Dispose();
        }

        /// <summary>
        /// Sets the given refresh-rate system setting to 3600 seconds and turns on each switchedOn
        /// flag. It then marks module as loaded in Authorization.
        /// </summary>
        private void Station(ModuleEnum module, SystemSettingEnum refreshRate, params SettingEnum[] switchedOn)
        {
            _screens.Settings(new Dictionary<SystemSettingEnum, string> { { refreshRate, "3600" } }, switchedOn);
            _screens.Parts.Authorization.OnModuleLoaded(module);
        }

        [Fact]
        public void TheWashRoomsPacksInAreaAreSearchedForItsModuleAndSearchedAgainWhenPacksChange()
        {
            Station(ModuleEnum.WashRoom, SystemSettingEnum.SetONScreenGridRefresh, SettingEnum.ExcludeLockedPacks);
            // One row is answered so that Results can be checked.
            StandInServer.SetAnswer<SearchPacksInAreaGridViewRequest>(new PacksInAreaGridSearchResponse { Entities = new List<PacksInAreaGridDTO> { new PacksInAreaGridDTO() } });

            var panel = _screens.Open<IModulePacksInAreaViewModel>("ModulePacksInAreaView", region: "PriorityDisplayRegion");

            var filter = CrossModuleScreens.Sent<SearchPacksInAreaGridViewRequest>().EntityFilter;
            Assert.Equal(ModuleEnum.WashRoom, filter.Module);
            // ExcludeLockedPacks comes from the flag switched on by Station, and the wash room
            // search carries no site location.
            Assert.True(filter.ExcludeLockedPacks);
            Assert.Null(filter.SiteLocationId);
            Assert.Equal("Wash Area Priorities", ((ModulePacksInAreaViewModel)panel).Title);
            Assert.Single(((ModulePacksInAreaViewModel)panel).Results);

            // Publishing a pack change makes the panel search again, for two searches in all.
            _screens.Parts.Events.GetEvent<PackChangedEvent>().Publish(new[] { Guid.NewGuid() });
            Assert.Equal(2, StandInServer.ReceivedRequests.OfType<SearchPacksInAreaGridViewRequest>().Count());
        }

        [Fact]
        public void TheStorageCabinetPriorityBoardAsksForPrioritisedPacksOfTheSite()
        {
            Station(ModuleEnum.StorageCabinet, SystemSettingEnum.PriorityBoardIAPRefreshRate);

            var panel = (ModulePackPriorityViewModel)_screens.Open<IModulePackPriorityViewModel>("ModulePackPriorityView", region: "PriorityDisplayRegion");

            var filter = CrossModuleScreens.Sent<SearchPriorityGridViewRequest>().EntityFilter;
            Assert.Equal(ModuleEnum.StorageCabinet, filter.Module);
            // The priority board narrows the search to packs that have a priority and to the
            // station's default site location.
            Assert.Equal(PackPriorityFilterDTO.PriorityNotNone, filter.PackPriority);
            Assert.Equal(_screens.Parts.Authorization.DefaultSiteLocationId, filter.SiteLocationId);
            Assert.Equal("Storage Cabinet Priorities", panel.Title);

            // Starting the refresh timer runs a second search.
            _screens.Parts.Events.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
            Assert.Equal(2, StandInServer.ReceivedRequests.OfType<SearchPriorityGridViewRequest>().Count());
        }

        [Fact]
        public void DespatchBookedPacksAreSearchedForTheDespatchAreaAndTheSummaryFollowsEachSearch()
        {
            Station(ModuleEnum.Despatch, SystemSettingEnum.DispatchBookedPackPriorityRefreshInterval);
            StandInServer.SetAnswer<GetBookedPackPrioritySummaryRequest>(new BookedPackPrioritySummaryResponse
            {
                IsSuccess = true,
                BookedPackPrioritySummary = new BookedPackPrioritySummaryDTO { NumberOfItemsOverdue = 2, NumberOfItemsInJeopardy = 5 }
            });
            // The summary is opened first and takes its counts of 2 and 5 from this answer. Reset
            // then clears the received requests, so the Sent calls below see only what opening the
            // booked-pack panel caused.
            var summary = (BookedPackPrioritySummaryViewModel)_screens.Open<IBookedPackPrioritySummaryViewModel>("BookedPackPrioritySummaryView", region: "PrioritySummaryDisplayRegion");
            StandInServer.Reset();

            _screens.Open<IBookedPackPriorityViewModel>("BookedPackPriorityView", region: "PriorityDisplayRegion");

            Assert.Equal(TrackedStatusAreaEnum.Dispatch, CrossModuleScreens.Sent<SearchBookedPackPriorityRequest>().EntityFilter.StatusArea);
            // A summary request follows the booked-pack search, filtered to the same Dispatch
            // area.
            Assert.Equal(TrackedStatusAreaEnum.Dispatch, CrossModuleScreens.Sent<GetBookedPackPrioritySummaryRequest>().Filter.StatusArea);
            Assert.Equal(2, summary.NumberOfItemsOverdue);
            Assert.Equal(5, summary.NumberOfItemsInJeopardy);
        }

        [Fact]
        public void APackWithoutBookingsSaysSoInItsSchedule()
        {
            var packId = Guid.NewGuid();
            // An entry flagged IsDummyResponse yields the no-bookings message, while its
            // description and code still show.
            StandInServer.SetAnswer<GetBookingsPackScheduleRequest>(new GetBookingPackScheduleResponse
            {
                Entities = new List<BookingPackScheduleDTO> { new BookingPackScheduleDTO { IsDummyResponse = true, Description = "Ortho Tray", UniqueCode = "TRAY0001" } }
            });

            // The pack id is passed as the id navigation parameter and comes back as the schedule
            // filter's PackId.
            var schedule = (BookingPackScheduleViewModel)_screens.Open<IBookingPackScheduleViewModel>("BookingPackScheduleView", new UriQuery { { "id", packId.ToString() } });

            Assert.Equal(packId, CrossModuleScreens.Sent<GetBookingsPackScheduleRequest>().EntityFilter.PackId);
            Assert.Equal("Ortho Tray", schedule.Description);
            Assert.Equal("TRAY0001", schedule.UniqueCode);
            Assert.Equal("No Future Bookings Identified For This Item", schedule.SearchResultMessage);
        }
    }
}
