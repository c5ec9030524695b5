/*
 * Keeps three counters for booked packs (overdue, in jeopardy and ValneNix) for the active
 * module's tracked status area, and reloads them on a timer and whenever
 * BookedPackPriorityViewModel announces a grid search. On navigation, the active module picks the
 * status area and the refresh interval setting. Each search stamps these and the default site
 * location onto the filter, stops the timer, and sends a GetBookedPackPrioritySummaryRequest; on
 * success it copies the response counts into the bound properties. Activation starts the timer and
 * subscribes to RefreshedComponentEvent, while deactivation clears _isViewActive, stops the timer
 * and unsubscribes, so neither a pending response nor the event restarts refreshing while the view
 * is inactive.
 */
using System;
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
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IBookedPackPrioritySummaryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BookedPackPrioritySummaryViewModel :
        SearchResultsViewModel<BookedPackPriorityFilterDTO, BookedPackPrioritySummaryDTO>, IBookedPackPrioritySummaryViewModel
    {
        /// <summary>
        /// Created lazily on the first start and then reused, so its interval is fixed when it is
        /// created.
        /// </summary>
        private TimerInstance _refreshTimer;
        /// <summary>
        /// Set in OnNavigatedToView from the active module and written into the filter by every
        /// search.
        /// </summary>
        private TrackedStatusAreaEnum _area;
        /// <summary>
        /// A number of seconds taken from the module's system setting; RefreshTimerStart multiplies
        /// it by 1000 when it creates the timer.
        /// </summary>
        private int _prioritySummaryStatusesRefreshRate;
        private int _numberOfItemsOverdue;
        private int _numberOfItemsInJeopardy;
        private int _numberOfItemsValneNix;
        /// <summary>
        /// True between OnViewActivated and OnViewDeactivated; a response that arrives after
        /// deactivation checks it and does not restart the timer.
        /// </summary>
        private bool _isViewActive;

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // A null ActiveModule skips the switch, so _area and the refresh rate keep their
            // current values, which on a fresh instance are the enum default and 0.
            var module = AuthorizationService.ActiveModule;

            if (module.HasValue)
            {
                switch (module.Value)
                {
                    // Admin and TraumaGeneral set nothing, so they behave the same as having no
                    // active module.
                    case ModuleEnum.Admin:
                    case ModuleEnum.TraumaGeneral:
                        break;
                    case ModuleEnum.Production:
                        _prioritySummaryStatusesRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.ProductionBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Production;
                        break;
                    case ModuleEnum.Sterilisation:
                        _prioritySummaryStatusesRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.SterilisationBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Sterilisation;
                        break;
                    // The Despatch module maps to the Dispatch-named setting and status area.
                    case ModuleEnum.Despatch:
                        _prioritySummaryStatusesRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.DispatchBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Dispatch;
                        break;
                    case ModuleEnum.Returns:
                        _prioritySummaryStatusesRefreshRate = SettingService.GetSystemSettingInteger(
                            SystemSettingEnum.ReturnsBookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.Returns;
                        break;
                    case ModuleEnum.SLA:
                        _prioritySummaryStatusesRefreshRate = SettingService.GetSystemSettingInteger(
                             SystemSettingEnum.SLABookedPackPriorityRefreshInterval);
                        _area = TrackedStatusAreaEnum.SLA;
                        break;
                }
            }

            // The base navigation is called only after the fields are set, so anything it starts
            // already sees this module's area and rate.
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Handler for RefreshedComponentEvent. Only the payload "BookedPackPriorityView",
        /// published by BookedPackPriorityViewModel.Search, triggers a reload; every other payload
        /// is ignored.
        /// </summary>
        private void Refresh(string value)
        {
            if (value == "BookedPackPriorityView")
                RefreshBookedPackPrioritySummary();
        }

        #region Properties

        /// <summary>
        /// The setter raises PropertyChanged only when the value differs, so a refresh that returns
        /// the same count does not notify the view; the other two counters work the same way.
        /// </summary>
        public int NumberOfItemsOverdue
        {
            get { return _numberOfItemsOverdue; }
            set
            {
                if (_numberOfItemsOverdue != value)
                {
                    _numberOfItemsOverdue = value;
                    RaisePropertyChanged(() => NumberOfItemsOverdue);
                }
            }
        }

        public int NumberOfItemsInJeopardy
        {
            get { return _numberOfItemsInJeopardy; }
            set
            {
                if (_numberOfItemsInJeopardy != value)
                {
                    _numberOfItemsInJeopardy = value;
                    RaisePropertyChanged(() => NumberOfItemsInJeopardy);
                }
            }
        }

        public int NumberOfItemsValneNix
        {
            get { return _numberOfItemsValneNix; }
            set
            {
                if (_numberOfItemsValneNix != value)
                {
                    _numberOfItemsValneNix = value;
                    RaisePropertyChanged(() => NumberOfItemsValneNix);
                }
            }
        }

        public override string Title
        {
            get { return "Booked Pack Priority Summary"; }
        }
        #endregion

        #region Methods

        #region Overrides

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<BookedPackPrioritySummaryDTO>> callback)
        {
            // Area and site are written onto the shared Filter on every call, so each request
            // reflects the module chosen at the last navigation.
            Filter.StatusArea = _area;
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            // Stopping first means a tick cannot start another summary request while this one is
            // pending; the response handler restarts the timer.
            RefreshTimerStop();

            DataService.DispatchRequest(true,
                new GetBookedPackPrioritySummaryRequest { Filter = Filter }, (BookedPackPrioritySummaryResponse response) =>
                    {
                        // On a failed response the previous counts stay on screen, but the timer
                        // is still restarted if the view is active.
                        if (response.IsSuccess)
                        {
                            UpdateStatusBoxes(response.BookedPackPrioritySummary);     
                        }

                        if (_isViewActive)
                            RefreshTimerStart();
                    });
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            _isViewActive = true;

            // Starts the timer before subscribing, so refreshing is driven both by the interval
            // and by grid searches in BookedPackPriorityViewModel.
            RefreshTimerStart();

            EventAggregator.GetEvent<RefreshedComponentEvent>().Subscribe(Refresh);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            _isViewActive = false;

            RefreshTimerStop();

            EventAggregator.GetEvent<RefreshedComponentEvent>().Unsubscribe(Refresh);
        }
        #endregion

        /// <summary>
        /// Shared target of the timer callback and of the Refresh event handler.
        /// </summary>
        private void RefreshBookedPackPrioritySummary()
        {
            Search();
        }

        /// <summary>
        /// The period is computed only when the timer is first created; for example, a setting of
        /// 30 gives 30000. Later changes to the rate do not affect an existing timer, and IsRunning
        /// keeps a running timer from being started again.
        /// </summary>
        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create(_prioritySummaryStatusesRefreshRate * 1000, RefreshBookedPackPrioritySummary);
            }

            if (!_refreshTimer.IsRunning())
                _refreshTimer.Start();
        }
        /// <summary>
        /// Does nothing when no timer has been created yet, as happens for a search that runs
        /// before the first activation.
        /// </summary>
        private void RefreshTimerStop()
        {
            if (_refreshTimer != null)
                _refreshTimer.Stop();
        }

        /// <summary>
        /// Each value goes through its property setter, so the view is notified only for the counts
        /// that changed.
        /// </summary>
        private void UpdateStatusBoxes(BookedPackPrioritySummaryDTO summary)
        {
            NumberOfItemsOverdue = summary.NumberOfItemsOverdue;
            NumberOfItemsInJeopardy = summary.NumberOfItemsInJeopardy;
            NumberOfItemsValneNix = summary.NumberOfItemsValneNix;
        }
        #endregion
    }
}
