/*
 * Backs a priority grid for the active module that refreshes itself on a timer and whenever packs
 * change. Navigation reads the exclude-locked-packs setting and picks a refresh rate and title by
 * module. Each search dispatch rewrites the filter and stops the timer while the request is
 * outstanding. The reply restarts the timer only if the view is still active. Activation
 * subscribes to the pack-change and timer-control events and starts the timer; deactivation
 * unsubscribes and stops it.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Inventory;
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IModulePackPriorityViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ModulePackPriorityViewModel: SearchResultsViewModel<PackPriorityFilterDTO, PriorityGridDTO>, IModulePackPriorityViewModel
    {
        private TimerInstance _refreshTimer;
        private int _priorityGridRefreshRate;
        private string _title;
        private bool _excludeLockedPacks;
        private bool _viewActive;

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            ModuleEnum? module = AuthorizationService.ActiveModule;

            _excludeLockedPacks = SettingService.GetBooleanSetting(SettingEnum.ExcludeLockedPackFromPriority);
        
            _title = "Priorities";

            // With no active module, or one not listed below, the title stays "Priorities". The
            // refresh rate is then not assigned here and keeps its earlier value, which is zero on
            // a new instance.
            if (module.HasValue)
            {
                // Each case pairs a module with its own refresh-rate setting and board title; a
                // Prep module, for example, gets the wash-area rate and "Wash Area Priorities".
                switch (module.Value)
                {
                    case ModuleEnum.Prep:

                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.PriorityBoardWashAreaRefreshRate);
                        _title = "Wash Area Priorities";
                        break;

                    case ModuleEnum.Washer:

                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.PriorityBoardAutoclaveRefreshRate);
                        _title = "Autoclave Priorities";
                        break;

                    case ModuleEnum.Autoclave:

                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.PriorityBoardDispatchRefreshRate);
                        _title = "Despatch Priorities";
                        break;

                    case ModuleEnum.IAP:

                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.PriorityBoardIAPRefreshRate);
                        _title = "IAP Priorities";
                        break;

                    // Storage cabinets reuse the IAP refresh-rate setting.
                    case ModuleEnum.StorageCabinet:

                        _priorityGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.PriorityBoardIAPRefreshRate);
                        _title = "Storage Cabinet Priorities";
                        break;
                        
                }
                


               
            }

            // Base navigation runs last, so the title and rate fields are already set when it
            // runs.
            base.OnNavigatedToView(navigationContext, callback);
        }



        public override string Title
        {
            get { return _title; }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PriorityGridDTO>> callback)
        {
            // The filter is overwritten on every dispatch, so the priority, site, locked-pack and
            // module criteria come from current state rather than from an earlier search.
            Filter.PackPriority = PackPriorityFilterDTO.PriorityNotNone;
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            Filter.ExcludeLockedPacks = _excludeLockedPacks;

            Filter.Module = AuthorizationService.ActiveModule;

            RefreshTimerStop();
            var request = new SearchPriorityGridViewRequest { EntityFilter = Filter };

            DataService.DispatchRequest(true, request,
                
                (PriorityGridSearchResponse response) =>
                {
                    // A reply can arrive after the view was deactivated; the flag check keeps it
                    // from restarting the timer for a hidden view.
                    if (_viewActive)
                    {
                        RefreshTimerStart();
                    }
                    callback(response);
                });
        }

        
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<PackChangedEvent>().Subscribe(OnPacksChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Subscribe(RefreshTimerControl);
           
            _viewActive = true;
            RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            EventAggregator.GetEvent<PackChangedEvent>().Unsubscribe(OnPacksChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Unsubscribe(RefreshTimerControl);

            _viewActive = false;
            RefreshTimerStop();
        }

        private void RefreshPriorityGrid()
        {
            Search();
        }
        
        private void OnPacksChanged(IEnumerable<Guid> packs)
        {
            Search();
        }

        private void RefreshTimerStart()
        {
            // The timer is created on first start only, so it keeps the interval read at that
            // time. The rate setting is multiplied by 1000, so 30 gives 30000.
            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create(_priorityGridRefreshRate*1000,
                                                    RefreshPriorityGrid);
            }

            // Start is reached from activation, search replies and control events, so this guard
            // avoids calling it on a timer that is already running.
            if (!_refreshTimer.IsRunning())
            {
                _refreshTimer.Start();
            }
        }

        private void RefreshTimerStop()
        {
            // The timer is null until it has first been started, so stopping before then does
            // nothing.
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();
            }
        }

        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            // Any value other than Stop restarts the timer and refreshes at once instead of
            // waiting a full interval.
            if (type == RefreshTimerControlEnum.Stop)
            {
                RefreshTimerStop();
                return;
            }

            RefreshTimerStart();
            RefreshPriorityGrid();
        }
    }
}
