/*
 * Shows the booked-packs grid for the active module's tracked status area, and reloads it on a
 * timer, on a BookedPackPriorityDTO scan event and on PackChangedEvent. OnNavigatedToView picks
 * the area, the refresh interval setting and the SLA flag from the active module.
 * DispatchSearchRequest stamps the area and default site onto the filter and sends a
 * SearchBookedPackPriorityRequest, pausing the timer while the request is pending. Every Search
 * also publishes RefreshedComponentEvent with "BookedPackPriorityView", which
 * BookedPackPrioritySummaryViewModel.Refresh uses to reload its counters, and the event
 * subscriptions and the timer follow view activation and deactivation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IBookedPackPriorityViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BookedPackPriorityViewModel : SearchResultsViewModel<
        BookedPackPriorityFilterDTO, BookedPackPriorityDTO>, IBookedPackPriorityViewModel
    {
        private TimerInstance _refreshTimer;
        private TrackedStatusAreaEnum _area;
        /// <summary>
        /// True only after a navigation made under the SLA module; the view reads it through IsSLA.
        /// </summary>
        private bool _isSLA;
        private int _priorityGridRefreshRate;
        private bool _isViewActive;

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            var module = AuthorizationService.ActiveModule;

            // Reset before the switch, so a later navigation under any other module, or with no
            // module, leaves the flag false.
            _isSLA = false;

            if (module.HasValue)
            {
                switch (module.Value)
                {
                    case ModuleEnum.Admin:
                    case ModuleEnum.TraumaGeneral:
                        break;
                    case ModuleEnum.Production:
                        // The module's setting is read as a number of seconds; RefreshTimerStart
                        // multiplies it by 1000.
                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.ProductionBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Production;
                        break;
                    case ModuleEnum.Sterilisation:
                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.SterilisationBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Sterilisation;
                        break;
                    // The Despatch module maps to the Dispatch-named setting and status area.
                    case ModuleEnum.Despatch:
                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.DispatchBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Dispatch;
                        break;
                    case ModuleEnum.Returns:
                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.ReturnsBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Returns;
                        break;
                    case ModuleEnum.SLA:
                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.SLABookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.SLA;
                        _isSLA = true;
                        break;
                }
            }
           
            // The switch writes _isSLA directly and bypasses the setter, so the notification is
            // raised here on every navigation.
            RaisePropertyChanged(() => IsSLA);
            base.OnNavigatedToView(navigationContext, callback);
        }

        public bool IsSLA
        {
            get { return _isSLA; }
            set
            {
                if (_isSLA != value)
                {
                    _isSLA = value;
                    RaisePropertyChanged(() => IsSLA);
                }
            }
        }

        public override string Title
        {
            get { return "Booked Items"; }
        }


        /// <summary>
        /// The scanned DTO is not used; any publish on this event reruns the whole search.
        /// </summary>
        private void OnPackScan(BookedPackPriorityDTO dto)
        {
            Search();
        }

        /// <summary>
        /// Every trigger (timer tick, scan or pack change) goes through this override, so the
        /// summary counters reload each time the grid does.
        /// </summary>
        protected override void Search()
        {
            base.Search();

            // Need to reload the BookedPackPrioritySummary.  This is not as elegant but it's less messy than
            // messing around with DelegateCommands and their CanExecutes.
            EventAggregator.GetEvent<RefreshedComponentEvent>().Publish("BookedPackPriorityView");
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<BookedPackPriorityDTO>> callback)
        {
            Filter.StatusArea = _area;
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            // The timer is paused while a request is in flight so a slow response cannot overlap
            // with a timed reload; it restarts once the response arrives if the view is still active.
            RefreshTimerStop();

            // The timer is restarted before the callback runs, and the callback receives the
            // response whether or not it succeeded.
            DataService.DispatchRequest(true, new SearchBookedPackPriorityRequest { EntityFilter = Filter },
            (BookedPackPrioritySearchResponse response) =>
            {
                if (_isViewActive)
                    RefreshTimerStart();
                callback(response);
            });
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Subscribed on activation and removed on deactivation with the same method groups, so
            // a hidden view does not react to scans or pack changes.
            EventAggregator.GetEvent<CompositePresentationEvent<BookedPackPriorityDTO>>().Subscribe(OnPackScan);
            EventAggregator.GetEvent<PackChangedEvent>().Subscribe(OnPacksChanged);
            _isViewActive = true;
            RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            EventAggregator.GetEvent<CompositePresentationEvent<BookedPackPriorityDTO>>().Unsubscribe(OnPackScan);
            EventAggregator.GetEvent<PackChangedEvent>().Unsubscribe(OnPacksChanged);
            _isViewActive = false;
            RefreshTimerStop();
        }

        private void RefreshPriorityGrid()
        {
            Search();
        }

        /// <summary>
        /// The changed pack ids are ignored; any change reruns the full search.
        /// </summary>
        private void OnPacksChanged(IEnumerable<Guid> packs)
        {
            Search();
        }

        /// <summary>
        /// The period is _priorityGridRefreshRate * 1000 and is fixed when the timer is first
        /// created; for example, a setting of 60 gives 60000.
        /// </summary>
        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create(_priorityGridRefreshRate * 1000, RefreshPriorityGrid);
            }

            if (!_refreshTimer.IsRunning())
                _refreshTimer.Start();
        }
        /// <summary>
        /// Does nothing when no timer exists yet, as happens for a search run before the first
        /// activation.
        /// </summary>
        private void RefreshTimerStop()
        {
            if (_refreshTimer != null)
                _refreshTimer.Stop();
        }
    }
}
