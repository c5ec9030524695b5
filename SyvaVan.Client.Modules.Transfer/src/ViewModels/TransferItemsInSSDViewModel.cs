/*
 * Shows search results for packs held in SSD and keeps them current by polling. Navigation reads
 * the refresh rate setting. Activation subscribes to RefreshTimerControlEvent and starts a timer,
 * and deactivation unsubscribes and stops it. Each tick runs Search as a background search.
 * DispatchSearchRequest stops the timer while the request runs, and the response callback restarts
 * it if the view is still active, so polls run one after another. Other code can stop polling, or
 * resume it with an immediate refresh, by publishing RefreshTimerControlEvent.
 */
#region

using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

#endregion

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof (ITransferItemsInSSDViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TransferItemsInSSDViewModel : SearchResultsViewModel<OffsiteReceivedFilterDTO, SSDPackHeaderDTO>, ITransferItemsInSSDViewModel
    {
        #region fields
        /// <summary>
        /// Set to true only by RefreshPacks and passed to DispatchRequest, then cleared when the
        /// response arrives, so a search started any other way goes out with false.
        /// </summary>
        private bool _backgroundSearch;

        /// <summary>
        /// Created on the first start and then reused; stopping leaves the instance in place so a
        /// later start resumes the same timer.
        /// </summary>
        private TimerInstance _refreshTimer;

        /// <summary>
        /// Read from the system setting on each navigation and multiplied by 1000 when the timer is
        /// created, so a setting of 15 passes 15000 to TimerService.Create. Once the timer exists
        /// it keeps the rate it was built with.
        /// </summary>
        private int _transferGridRefreshRate;
        #endregion

        #region constructor

        [ImportingConstructor]
        public TransferItemsInSSDViewModel()
        {
        }

        #endregion

        #region properties

        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        public override string Title
        {
            get { return "Items In SSD"; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Timer and event callback: it marks the coming search as background before starting it.
        /// </summary>
        private void RefreshPacks()
        {
            _backgroundSearch = true;
            Search();
        }

        /// <summary>
        /// Can be called repeatedly, because the timer is built only once and Start is skipped
        /// while it is already running.
        /// </summary>
        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create((_transferGridRefreshRate*1000), RefreshPacks);
            }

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

        /// <summary>
        /// Any value other than Stop resumes polling and also refreshes at once, instead of waiting
        /// a full interval.
        /// </summary>
        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            if (type == RefreshTimerControlEnum.Stop)
            {
                RefreshTimerStop();
            }
            else
            {
                RefreshTimerStart();
                RefreshPacks();
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<SSDPackHeaderDTO>> callback)
        {
            // The timer is stopped while a request is in flight and restarted only in the
            // callback while the view is still active, so refreshes never overlap and a closed view
            // stops polling. Without that restart, automatic refreshing would stop after the first
            // search.
            RefreshTimerStop();
            var request = new SearchTransferSSDPackRequest {EntityFilter = Filter};

            DataService.DispatchRequest<SearchTransferSSDPackRequest, TransferSSDPackSearchResponse>(
                                                                _backgroundSearch, 
                                                                request, 
                                                                response =>
                                                                {
                                                                    callback(response);
                                                                    // Cleared after the results are handed on, so a
                                                                    // later search that is not timer-driven goes out
                                                                    // with false.
                                                                    _backgroundSearch = false;
                                                                    if (IsActive)
                                                                    {
                                                                        RefreshTimerStart();
                                                                    }
                                                                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _backgroundSearch = false;
            // Read before the base navigation runs, so the rate is in place before that navigation
            // can start a search.
            _transferGridRefreshRate = SettingService.GetSystemSetting<int>(SystemSettingEnum.TRANSFER_GRID_REFRESH_RATE);

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Unsubscribing here keeps a deactivated view from restarting its timer when another
            // view publishes the control event.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Unsubscribe(RefreshTimerControl);
            RefreshTimerStop();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Subscribe(RefreshTimerControl);
            RefreshTimerStart();
        }
        #endregion
    }
}
