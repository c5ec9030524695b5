/*
 * Shows the packs in the active module's work area and refreshes the grid on a timer and whenever
 * a PackChangedEvent arrives. On navigation it captures the active module, the default site when
 * multi-site, and the exclude-locked setting, and it picks a title and a refresh-rate setting for
 * each module. Every search copies those captured values into the filter. It stops the timer while
 * the request is outstanding and restarts it on the response only if the view is still active.
 * Activation subscribes to the pack-change and timer-control events and starts the timer;
 * deactivation unsubscribes both and stops it.
 */
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IModulePacksInAreaViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ModulePacksInAreaViewModel : SearchResultsViewModel<PacksInAreaGridFilterDTO, PacksInAreaGridDTO>,
        IModulePacksInAreaViewModel, INavigationAware
    {
        /// <summary>
        /// Created on the first start and reused afterwards; its interval is fixed at creation, so
        /// a later change to _priorityGridRefreshRate does not reach an existing timer.
        /// </summary>
        private TimerInstance _refreshTimer;
        private int _priorityGridRefreshRate;
        private bool _excludeLockedPacks;
        private ModuleEnum _currentModule;
        private Guid? _currentSiteLocationId;
        private string _title;
        /// <summary>
        /// Tracked so that a search response arriving after deactivation does not restart the
        /// timer.
        /// </summary>
        private bool _isViewActive;

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _currentModule = AuthorizationService.ActiveModule.Value;
            // Null when the installation is not multi-site, so every search then sends a null site
            // in the filter.
            _currentSiteLocationId = AuthorizationService.IsMultiSite ? AuthorizationService.DefaultSiteLocationId : (Guid?)null;
            _excludeLockedPacks = SettingService.GetBooleanSetting(SettingEnum.ExcludeLockedPacks);
            _title = "Items In Area";

            // Modules not listed keep the "Items In Area" title and whatever refresh rate the
            // field already holds, which is 0 on a fresh instance.
            switch (_currentModule)
            {
                case ModuleEnum.WashRoom:
                    _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.SetONScreenGridRefresh);
                    _title = "Wash Area Priorities";
                    break;
                case ModuleEnum.Autoclave:
                    _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.SetStorageOptionGridRefresh);
                    _title = "Autoclave Priorities";
                    break;
                case ModuleEnum.IAP:
                    _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.IAPReturnOptionGridRefresh);
                    _title = "IAP Priorities";
                    break;
                case ModuleEnum.StorageCabinet:
                    // Storage cabinets read the same refresh setting as IAP.
                    _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.IAPReturnOptionGridRefresh);
                    _title = "Storage Cabinet Priorities";
                    break;
            }

            base.OnNavigatedToView(navigationContext, callback);
        }

        public override string Title
        {
            get { return _title; }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PacksInAreaGridDTO>> callback)
        {
            Filter.SiteLocationId = _currentSiteLocationId;
            Filter.Module = _currentModule;
            Filter.ExcludeLockedPacks = _excludeLockedPacks;

            // Stopped so the timer cannot start another search while this one is pending.
            RefreshTimerStop();

            var request = new SearchPacksInAreaGridViewRequest { EntityFilter = Filter };
            DataService.DispatchRequest(true, request, (PacksInAreaGridSearchResponse response) =>
            {
                // Restarted, while the view is active, before handing results on, so refreshing
                // continues even if the callback throws.
                if (_isViewActive)
                {
                    RefreshTimerStart();
                }
                callback(response);
            });
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            _isViewActive = true;

            EventAggregator.GetEvent<PackChangedEvent>().Subscribe(OnPacksChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Subscribe(RefreshTimerControl);

            RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            _isViewActive = false;

            EventAggregator.GetEvent<PackChangedEvent>().Unsubscribe(OnPacksChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Unsubscribe(RefreshTimerControl);

            RefreshTimerStop();
        }

        private void RefreshPacksInAreaGrid()
        {
            Search();
        }

        private void OnPacksChanged(IEnumerable<Guid> packs)
        {
            Search();
        }

        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
            {
                // The setting is multiplied by 1000, so a setting of 30 gives TimerService an
                // interval of 30000.
                _refreshTimer = TimerService.Create(_priorityGridRefreshRate * 1000, RefreshPacksInAreaGrid);
            }

            // Calls from activation, search responses and timer-control events all arrive here,
            // and Start is skipped when the timer is already running.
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

        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            // Any value other than Stop restarts the timer and also refreshes the grid at once,
            // without waiting for the next tick.
            if (type == RefreshTimerControlEnum.Stop)
            {
                RefreshTimerStop();
                return;
            }

            RefreshTimerStart();
            RefreshPacksInAreaGrid();
        }
    }
}
