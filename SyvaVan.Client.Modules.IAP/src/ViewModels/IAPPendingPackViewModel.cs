/*
 * Keeps a grid of pending packs for the user's default site up to date. It reloads the grid on a
 * timer and whenever a subscribed event reports a change. Navigation reads the refresh interval
 * before anything else runs. Activation subscribes the event handlers and starts the timer, and
 * deactivation undoes both. Each search pauses the timer while its request is outstanding and
 * restarts it only if the view is still active, so a timer tick and a running search never
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IIAPPendingPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPPendingPackViewModel
        : SearchResultsViewModel<
            PackPendingFilterDTO,
            IAPPackPendingDTO>, IIAPPendingPackViewModel
    {
        /// <summary>
        /// Created lazily on the first start and then reused, so the interval it gets at creation
        /// stays fixed for the life of this instance.
        /// </summary>
        private TimerInstance _refreshTimer;
        private int _gridRefreshRate;
        private bool _isViewActive;

        //1.Trigger Navigation and config refresh rate
        
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The setting is in seconds and is multiplied by 1000 when the timer is created; for
            // example, a value of 30 gives a 30000 ms interval.
            _gridRefreshRate = SettingService.GetSystemSetting<int>(SystemSettingEnum.IAPPriorityGridRefreshRate);
            base.OnNavigatedToView(navigationContext, callback);
        }

        //2.Filter on Pack Pending per session site
        
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<IAPPackPendingDTO>> callback)
        {
            // The site is overwritten on every search, so a site set elsewhere on the filter never
            // reaches the request.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            // Pausing here stops further ticks from starting more searches while this one waits
            // for its response.
            RefreshTimerStop();
            DataService.DispatchRequest<SearchPackPendingViewRequest, PackPendingViewResponse>(true,
                new SearchPackPendingViewRequest {EntityFilter = Filter}, response =>
                {
                    // If the view was deactivated while the request was outstanding, the timer
                    // stays stopped and the late response only fills the grid.
                    if (_isViewActive)
                    {
                        RefreshTimerStart();
                    }
                    callback(response);
                }
            );
        }

        public override string Title => "IAP Pending Items";

        private void OnPackPending(PackPriorityHeaderDTO dto)
        {
            Search();
        }

        private void OnPacksChanged(IEnumerable<Guid> packs)
        {
            Search();
        }

        //3.On Event Set to Process/ Finish
        
        private void OnSetCheckingProcessing(PackFullDTO pack)
        {
            Search();
        }

        private void RefreshPriorityGrid()
        {
            Search();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // All three events lead to the same full re-search, whatever payload they carry.
            EventAggregator.GetEvent<CompositePresentationEvent<PackPriorityHeaderDTO>>().Subscribe(OnPackPending);
            EventAggregator.GetEvent<PackChangedEvent>().Subscribe(OnPacksChanged);
            EventAggregator.GetEvent<SetCheckingProcessingEvent>().Subscribe(OnSetCheckingProcessing);

            _isViewActive = true;
            RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Each subscription from activation is removed here, so a hidden view no longer
            // searches in response to events.
            EventAggregator.GetEvent<CompositePresentationEvent<PackPriorityHeaderDTO>>().Unsubscribe(OnPackPending);
            EventAggregator.GetEvent<PackChangedEvent>().Unsubscribe(OnPacksChanged);
            EventAggregator.GetEvent<SetCheckingProcessingEvent>().Unsubscribe(OnSetCheckingProcessing);
            
            // This flag is cleared before the timer stops, so a search response that is still
            // pending sees the view as inactive and does not restart the timer.
            _isViewActive = false;
            RefreshTimerStop();
        }

        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
            {
                // If the rate is still zero when this first runs, the timer is created with a zero
                // interval and keeps it.
                _refreshTimer = TimerService.Create(_gridRefreshRate * 1000, RefreshPriorityGrid);
            }
            // The check stops an already running timer from being started again when activation
            // and a search response both call this.
            if (!_refreshTimer.IsRunning())
            {
                _refreshTimer.Start();
            }
        }

        private void RefreshTimerStop()
        {
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();
            }
        }
    }
}
