/*
 * Tests the transport schedule and the vehicle check screens by composing the parts with
 * ClientParts directly. The constructor resets StandInServer, clears the settings cache and primes
 * site settings holding only ScheduleRefreshSeconds "0". It also subscribes to the notification
 * and operator scan events so every notice and scan request lands in a list. Tests answer those
 * scans themselves through each recorded Callback, and navigate with UriQuery strings to pass ids
 * and options. Dispose clears the cache and resets StandInServer again, so cached settings and
 * primed answers do not reach the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Transport.CustomValidation;
using SyvaVan.Client.Modules.Transport.Events;
using SyvaVan.Client.Modules.Transport.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.Responses.Transport;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.TransportJobs
{
    /// <summary>
    /// The transport jobs through their view models, composed by MEF from the real parts with the
    /// real dispatcher and the server stand-in, which signs nobody in and grants no licence.
    /// </summary>
    public sealed class TransportTests : IDisposable
    {
        /// <summary>
        /// One composition per test, since xUnit builds a new instance for each.
        /// </summary>
        private readonly ClientParts _parts;
        /// <summary>
        /// Every notification published during the test, in order.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Every operator scan request, kept so a test can read its permissions and answer it
        /// through Callback.
        /// </summary>
        private readonly List<OperatorRequirements> _scans = new List<OperatorRequirements>();

        public TransportTests()
        {
            // Reset comes before composing, so nothing sent while the parts start up is mixed with
            // requests left from another test.
            StandInServer.Reset();
            _parts = new ClientParts(new[]
            {
                typeof(CommonViewModel), typeof(MenuItemViewModel), typeof(ScheduleViewModel), typeof(ScheduleAddEditViewModel),
                typeof(ScheduleEndDateValidator), typeof(ScheduleStartDateTimeValidator),
                typeof(VehicleCheckHistoryViewModel), typeof(VehicleCheckHistoryFilterViewModel), typeof(VehicleCheckHistoryDetailViewModel)
            }, "MainRegion", "PopupRegion");
            // The site stores only the schedule's refresh time (none): every other setting takes its default.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>(), SystemSettings = new List<SystemSettingDTO> { new SystemSettingDTO { SystemSetting = SystemSettingEnum.ScheduleRefreshSeconds, Value = "0" } } } });
            // Subscribed in the constructor, so even notices raised during navigation in each test
            // are captured.
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scans.Add(r));
        }

        public void Dispose()
        {
            _parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }

        /// <summary>
        /// Single() makes a test fail when a request of type T was sent zero times or more than
        /// once.
        /// </summary>
        private T Sent<T>()
        {
            return StandInServer.ReceivedRequests.OfType<T>().Single();
        }

        [Fact]
        public void TheMenuItemOpensTheScheduleOnlyWithTheTransportLicence()
        {
            var schedule = _parts.AddView("ScheduleView");
            var menuItem = (MenuItemViewModel)_parts.Get<IMenuItemViewModel>();

            // Without the transport licence, the menu shows a "Module Not Licensed" notice and the
            // schedule view is never navigated.
            menuItem.ShowTransportCommand.Execute(null);

            Assert.Empty(schedule.NavigatedTo);
            Assert.Equal("Module Not Licensed", Assert.Single(_notices).Title);
        }

        [Fact]
        public void TheScheduleOfTheDayIsSearchedOnlyWithTheTransferLicence()
        {
            var schedule = _parts.AddView("ScheduleView", (ScheduleViewModel)_parts.Get<IScheduleViewModel>());

            _parts.Navigate("MainRegion", "ScheduleView");
            // Navigating and then refreshing still sends no schedule search, because the transfer
            // licence is missing. The date defaults to today and the header still reads "Routes
            // Departing…".
            schedule.RefreshCommand.Execute(null);

            Assert.Equal(DateTime.Today, schedule.ScheduleDate);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetSchedulesForDateRequest>());
            Assert.Empty(schedule.Results);
            Assert.StartsWith("Routes Departing", schedule.LocationHeader);
        }

        [Fact]
        public void AddingAScheduleAsksForAnOperatorWithRouteAdd()
        {
            var addEdit = _parts.AddView("ScheduleAddEditView");
            var schedule = _parts.AddView("ScheduleView", (ScheduleViewModel)_parts.Get<IScheduleViewModel>());
            _parts.Navigate("MainRegion", "ScheduleView");

            // Adding a schedule first asks for an operator with RouteAdd.
            schedule.AddScheduleCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.RouteAdd }, Assert.Single(_scans).PermissionsRequired);
            // Refusing the scan leaves the add/edit popup unopened.
            _scans[0].Callback(false);
            Assert.Empty(addEdit.NavigatedTo);
        }

        [Fact]
        public void EditingAScheduleNeedsANotStartedRouteAndAnOperatorWithRouteEdit()
        {
            var schedule = _parts.AddView("ScheduleView", (ScheduleViewModel)_parts.Get<IScheduleViewModel>());
            _parts.Navigate("MainRegion", "ScheduleView");
            // Editing needs a selected schedule whose route is not in progress: disabled with
            // none, disabled when InProgress, enabled otherwise.
            Assert.False(schedule.EditScheduleCommand.CanExecute(null));
            schedule.SelectedResult = new ViewScheduleHeaderDTO { Id = Guid.NewGuid(), InProgress = true };
            Assert.False(schedule.EditScheduleCommand.CanExecute(null));
            schedule.SelectedResult = new ViewScheduleHeaderDTO { Id = Guid.NewGuid() };
            Assert.True(schedule.EditScheduleCommand.CanExecute(null));

            schedule.EditScheduleCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.RouteEdit }, Assert.Single(_scans).PermissionsRequired);
            // Refusing the RouteEdit scan shows "Access Denied" and the latest schedule record is
            // never requested.
            _scans[0].Callback(false);
            Assert.Equal("Access Denied", Assert.Single(_notices).Title);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetLatestScheduleRecordRequest>());
        }

        [Fact]
        public void ActiveTrolleysVehiclesAndVehicleChecksNeedTheOperatorsPermission()
        {
            var schedule = _parts.AddView("ScheduleView", (ScheduleViewModel)_parts.Get<IScheduleViewModel>());
            _parts.Navigate("MainRegion", "ScheduleView");
            // A selected route alone does not enable these four commands without the operator's
            // permission.
            schedule.SelectedResult = new ViewScheduleHeaderDTO { ScheduledRouteId = Guid.NewGuid() };

            Assert.False(schedule.ActiveTrolleysCommand.CanExecute(null));
            Assert.False(schedule.ActiveVehiclesCommand.CanExecute(null));
            Assert.False(schedule.VehicleCheckHistoryCommand.CanExecute(null));
            Assert.False(schedule.VehicleCheckForRouteCommand.CanExecute(null));
            // Running the vehicle check history command while disabled throws instead of doing
            // nothing quietly.
            Assert.Throws<InvalidOperationException>(() => schedule.VehicleCheckHistoryCommand.Execute(null));
        }

        [Fact]
        public void ANewScheduleLoadsTheSiteRoutesSavesAndTellsTheScheduleToRefresh()
        {
            var route = Guid.NewGuid();
            // The routes are answered West first, and the screen lists them by description: East,
            // then West.
            StandInServer.SetAnswer<GetRoutesForSiteRequest>(new RouteListResponse
            {
                Entities = new List<ForeignKeyItem> { new ForeignKeyItem(route, "West", true), new ForeignKeyItem(Guid.NewGuid(), "East", true) }
            });
            var saved = new ScheduleDTO { Id = Guid.NewGuid(), RouteId = route };
            StandInServer.SetAnswer<SaveScheduleRequest>(new ScheduleResponse { Entity = saved });
            ScheduleDTO published = null;
            // Captures the DTO published once the schedule is created.
            _parts.Events.GetEvent<ScheduleCreatedEvent>().Subscribe(s => published = s);
            var addEdit = _parts.AddView("ScheduleAddEditView", (ScheduleAddEditViewModel)_parts.Get<IScheduleAddEditViewModel>());

            _parts.Navigate("PopupRegion", "ScheduleAddEditView");
            Assert.Equal("Add Schedule", addEdit.Title);
            Assert.Equal(new[] { "East", "West" }, addEdit.Routes.Select(r => r.Description));
            addEdit.RouteId = route;
            addEdit.StartDate = DateTime.Today.AddDays(1);
            addEdit.StartTime = DateTime.Today.AddHours(9);
            addEdit.IsMonday = true;
            // The start date is tomorrow, the start time is 09:00 and Monday is ticked, so the
            // schedule is valid and the save goes through.
            addEdit.SaveCommand.Execute(null);

            var sent = Sent<SaveScheduleRequest>();
            Assert.Equal(route, sent.Entity.RouteId);
            Assert.True(sent.Entity.IsMonday);
            Assert.False(sent.EditAllFutureRoutes);
            // The published schedule is the very instance the save response returned.
            Assert.Same(saved, published);
            // A plain save closes the popup.
            Assert.DoesNotContain(addEdit, _parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void EditingAllFutureRoutesLoadsTheScheduleWithItsEffectiveDateAndStaysOpenOnSaveDontClose()
        {
            var id = Guid.NewGuid();
            StandInServer.SetAnswer<GetScheduleRequest>(new ScheduleResponse { Entity = new ScheduleDTO { Id = id, RouteId = Guid.NewGuid() } });
            StandInServer.SetAnswer<SaveScheduleRequest>(new ScheduleResponse { Entity = new ScheduleDTO { Id = id } });
            var addEdit = _parts.AddView("ScheduleAddEditView", (ScheduleAddEditViewModel)_parts.Get<IScheduleAddEditViewModel>());

            // The query asks for editing all future routes from an effective date. The edit loads
            // the schedule by id and uses the title "Edit Schedule".
            _parts.Navigate("PopupRegion", "ScheduleAddEditView" + new UriQuery { { "id", id.ToString() }, { "AllFutureRoutes", "True" }, { "EffectiveDate", "05/01/27" } });
            addEdit.SaveDontCloseCommand.Execute(null);

            Assert.Equal(id, Sent<GetScheduleRequest>().EntityId);
            Assert.Equal("Edit Schedule", addEdit.Title);
            var sent = Sent<SaveScheduleRequest>();
            Assert.True(sent.EditAllFutureRoutes);
            // The effective date text is read day first: its first part is the day, the second the
            // month, and the two-digit year falls in the 2000s.
            Assert.Equal(new DateTime(2027, 1, 5), sent.Entity.EffectiveDate);
            // Save-don't-close keeps the popup open after saving.
            Assert.Contains(addEdit, _parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void TheVehicleChecksOfARouteAreSearchedAndOneOpensInDetail()
        {
            var routeId = Guid.NewGuid();
            var check = new VehicleCheckHeaderDTO { Id = Guid.NewGuid(), VehicleName = "Van 1" };
            StandInServer.SetAnswer<SearchVehicleCheckHistoryRequest>(new VehicleCheckSearchResponse { Entities = new List<VehicleCheckHeaderDTO> { check }, TotalNumberOfRecords = 1 });
            var detail = _parts.AddView("VehicleCheckHistoryDetailView");
            var history = _parts.AddView("VehicleCheckHistoryView", (VehicleCheckHistoryViewModel)_parts.Get<IVehicleCheckHistoryViewModel>());

            // The route id from the query becomes the search filter's ScheduledRouteId.
            _parts.Navigate("PopupRegion", "VehicleCheckHistoryView" + new UriQuery { { "id", routeId.ToString() } });
            // Opening the detail stays disabled until a check is selected.
            Assert.False(history.ViewDetailCommand.CanExecute(null));
            history.SelectedResult = history.Results.Single();
            history.ViewDetailCommand.Execute(null);

            Assert.Equal(routeId, Sent<SearchVehicleCheckHistoryRequest>().EntityFilter.ScheduledRouteId);
            Assert.Same(check, history.SelectedResult);
            // The detail view receives the selected check's id as its "id" parameter.
            Assert.Equal(check.Id.ToString(), Assert.Single(detail.NavigatedTo).Parameters["id"]);
        }

        [Fact]
        public void AVehicleCheckIsShownWithItsItemsInOrder()
        {
            var id = Guid.NewGuid();
            StandInServer.SetAnswer<GetVehicleCheckHistoryRequest>(new VehicleCheckResponse
            {
                Entity = new VehicleCheckFullDTO
                {
                    VehicleName = "Van 2",
                    VehicleCheckItems = new List<VehicleCheckItemDTO> { new VehicleCheckItemDTO { Order = 2 }, new VehicleCheckItemDTO { Order = 1, HasImages = true } }
                }
            });
            var detail = (VehicleCheckHistoryDetailViewModel)_parts.AddView("VehicleCheckHistoryDetailView", _parts.Get<IVehicleCheckHistoryDetailViewModel>());
            var viewer = _parts.AddView("ImageViewerView");

            _parts.Navigate("PopupRegion", "VehicleCheckHistoryDetailView" + new UriQuery { { "id", id.ToString() } });
            // After sorting, the first item is the one with Order 1, so the image viewer has
            // images to show.
            detail.SelectedItem = detail.VehicleChecks.First();
            detail.ViewImageCommand.Execute(null);

            Assert.Equal(id, Sent<GetVehicleCheckHistoryRequest>().EntityId);
            Assert.Equal("Van 2", detail.VehicleName);
            // Items are shown in ascending Order, whatever order the response gave.
            Assert.Equal(new[] { 1, 2 }, detail.VehicleChecks.Select(c => c.Order));
            // The image viewer is told it was opened from "Logistics".
            Assert.Equal("Logistics", Assert.Single(viewer.NavigatedTo).Parameters["FromFunction"]);
        }

        [Fact]
        public void TheVehicleCheckFilterOffersTheSiteVehiclesAndPublishesTheChoice()
        {
            var van = Guid.NewGuid();
            StandInServer.SetAnswer<GetVehiclesForSiteRequest>(new VehicleListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(van, "Van", true) } });
            VehicleCheckFilterDTO published = null;
            // Captures the filter that the search publishes.
            _parts.Events.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<VehicleCheckFilterDTO>>().Subscribe(f => published = f);
            var filter = (VehicleCheckHistoryFilterViewModel)_parts.AddView("VehicleCheckHistoryFilterView", _parts.Get<IVehicleCheckHistoryFilterViewModel>());
            _parts.Navigate("PopupRegion", "VehicleCheckHistoryFilterView");

            filter.HasDefect = true;
            // Only the defect flag is set before searching.
            filter.SearchCommand.Execute(null);

            Assert.Single(StandInServer.ReceivedRequests.OfType<GetVehiclesForSiteRequest>());
            Assert.True(published.HasDefect);
            // The site vehicles are loaded once. Since none was picked, VehicleIds is null rather
            // than an empty list.
            Assert.Null(published.VehicleIds);
        }
    }
}
