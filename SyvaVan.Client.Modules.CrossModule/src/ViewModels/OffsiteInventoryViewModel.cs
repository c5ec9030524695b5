/*
 * Search screen listing trackable inventory items for the transfer location of the current
 * workstation. When the view is opened, the workstation is fetched and the window title is built
 * from its transfer point and display level. Each search that has no default transfer point ids
 * fills them from a cached list of transfer points. It clears them again when the response
 * arrives, so the filter only carries them for that request. The cache is dropped when the view is
 * deactivated. A filter command opens a popup, and a version command is enabled only for a
 * selected row with the right permission.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IOffsiteInventoryViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
    public sealed class OffsiteInventoryViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IOffsiteInventoryViewModel
    {
        private readonly ISyncLookupsDataService _dataServiceSync;
        private readonly ICrossModuleDataService _dataService;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _versionsCommand;
        /// <summary>
        /// Cache filled lazily in DispatchSearchRequest; a null or empty list is fetched again, and
        /// OnViewDeactivated resets it to null.
        /// </summary>
        private List<ForeignKeyItem> _transferPointList;
        /// <summary>
        /// Stays null until the workstation callback in OnNavigatedToView calls SetScreenTitle.
        /// </summary>
        private string _title;

        [ImportingConstructor]
        public OffsiteInventoryViewModel(
            ISettingsService settingsService,
            ISyncLookupsDataService dataServiceSync,
            ICrossModuleDataService dataService)
        {
            _dataServiceSync = dataServiceSync;
            _dataService = dataService;
            _filterCommand = new DelegateCommand(FilterItem);
            _versionsCommand = new DelegateCommand(VersionsControl, CanVersionControl);
            // The converters are used through their shared Instance objects, so the settings
            // service assigned here is the one they use wherever they are bound.
            PackItemTypeToBackgroundConverter.Instance.SettingsService = settingsService;
            PackItemTypeToForegroundConverter.Instance.SettingsService = settingsService;
        }

        public ICommand FilterCommand => _filterCommand;

        public ICommand VersionsCommand => _versionsCommand;

        public bool IsMultiSite => AuthorizationService.IsMultiSite;

        private void FilterItem()
        {
            // Opens the filter view in the popup region, passing the current Filter as the
            // navigation argument.
            NavigateToView("PopupRegion", "OffsiteInventoryFilterView", null, Filter);
        }

        private bool CanVersionControl()
        {
            // Permission is only re-checked when CanExecute is re-evaluated, which happens on
            // selection change via OnSelectedResultChanged.
            return SelectedResult != null &&
                   AuthorizationService.HasPermission(PermissionEnum.ManageOffsiteInvVersionControl);
        }

        private void VersionsControl()
        {
            // Guards direct Execute calls that bypass the command's CanExecute check.
            if (!CanVersionControl())
                throw new InvalidOperationException();

            // The target view gets the selected row's id plus a marker naming this screen as the
            // caller.
            var parameters = new UriQuery
            {
                {"id", SelectedResult.Id.ToString()},
                {"FromFunction", "OffsiteInventory"}
            };

            NavigateToView("PopupRegion", "VersionManagementView", parameters, null);
        }

        private void SetScreenTitle(TransferWorkstationDTO workstation)
        {
            // Example: TransferPointName "North" with DisplayLevel Level1 and Level1Name "Ward A"
            // gives "Items For Transfer Location: North & Level 1: Ward A"; a blank level name or
            // a null DisplayLevel leaves just the location part.
            _title = "Items For Transfer Location";
            if (workstation != null)
            {
                _title = "Items For Transfer Location: " + workstation.TransferPointName;
                if (workstation.DisplayLevel != null)
                {
                    switch (workstation.DisplayLevel.Value)
                    {
                        case TransferPointLevelEnum.CostCentre:
                            if (!string.IsNullOrWhiteSpace(workstation.CostCentreName))
                            {
                                _title += " & Cost Centre: " + workstation.CostCentreName;
                            }

                            break;
                        case TransferPointLevelEnum.Level1:
                            if (!string.IsNullOrWhiteSpace(workstation.Level1Name))
                            {
                                _title += " & Level 1: " + workstation.Level1Name;
                            }

                            break;
                        case TransferPointLevelEnum.Level2:
                            if (!string.IsNullOrWhiteSpace(workstation.Level2Name))
                            {
                                _title += " & Level 2: " + workstation.Level2Name;
                            }

                            break;
                        case TransferPointLevelEnum.BudgetHolder:
                            if (!string.IsNullOrWhiteSpace(workstation.BudgetHolderName))
                            {
                                _title += " & Budget Holder: " + workstation.BudgetHolderName;
                            }

                            break;
                    }
                }
            }

            // Title has no setter, so the change must be raised by hand after _title is rebuilt.
            RaisePropertyChanged(() => Title);
        }

        public override string Title => _title;

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<InventoryGridDTO>> callback)
        {
            // Records whether this call injected the ids, so only injected ids are removed
            // afterwards and ids chosen by the user stay in the filter.
            var defaultTPAppliedForSearch = false;
            if (Filter.DefaultTransferPointIds == null || Filter.DefaultTransferPointIds.Count == 0)
            {
                if (_transferPointList == null || !_transferPointList.Any())
                {
                    // Synchronous lookup on the first search, or after the cache was reset or came
                    // back empty.
                    _transferPointList = _dataServiceSync
                        .GetAllTransferPointsAssocatedToWorkstationDisplayLevel(false).ToList();
                }

                Filter.DefaultTransferPointIds = _transferPointList.Select(tp => tp.Id).ToList();
                defaultTPAppliedForSearch = true;
            }

            DataService.DispatchRequest(new SearchInventoryGridViewRequest {EntityFilter = Filter},
                (InventoryGridSearchResponse response) =>
                {
                    if (defaultTPAppliedForSearch)
                    {
                        // Cleared before the base callback runs, so the Filter the base sees after
                        // the search holds only what the user set.
                        Filter.DefaultTransferPointIds = null;
                    }

                    callback.Invoke(response);
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Asynchronous; the base navigation below continues without waiting, and the title
            // appears when the workstation arrives.
            _dataService.GetTransferWorkstation(response =>
            {
                SetScreenTitle(response);
            });
          
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultFilter(Action<PackFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            // Applied after the base call, so it relies on Filter being assigned by the time the
            // base returns; every default search is limited to trackable items.
            Filter.IsTrackable = true;
        }

        public override void OnFilterChanged(PackFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // Any change to the filter runs a new search at once.
            Search();
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Re-evaluates whether the version command can run, since it depends on a row being
            // selected.
            _versionsCommand.RaiseCanExecuteChanged();
        }

        public override bool RefreshWhenNavigatedBackToView => false;

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Forces the transfer points to be fetched again the next time this view searches.
            _transferPointList = null;
        }
    }
}
