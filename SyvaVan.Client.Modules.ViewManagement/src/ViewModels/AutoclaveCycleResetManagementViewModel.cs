/*
 * Lists autoclaves that can have their cycle reset and opens the reset popup for the selected one.
 * Each search writes AllowCycleReset and the user's default site into the filter.
 * ResetCycleCommand is enabled only when the selected row's status is AvailableForUse or
 * IndicatorFailed and the user holds the autoclave-settings permission. Changing the selection
 * re-evaluates that check. Running the command navigates the PopupRegion to
 * AutoclaveCycleResetEditView, passing the selected autoclave's id.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof (IAutoclaveCycleResetManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveCycleResetManagementViewModel
        : SearchResultsViewModel<AutoclaveFilterDTO, AutoclaveHeaderDTO>, IAutoclaveCycleResetManagementViewModel
    {
        private DelegateCommand _resetCycleCommand;

        [ImportingConstructor]
        public AutoclaveCycleResetManagementViewModel()
        {
            // Prism's DelegateCommand re-queries CanResetCycle only when RaiseCanExecuteChanged is
            // called, which happens on selection change.
            _resetCycleCommand = new DelegateCommand(ResetCycle, CanResetCycle);
        }

        public override string Title
        {
            get { return "Autoclave Cycle Reset Management"; }
        }

        public ICommand ResetCycleCommand
        {
            get { return _resetCycleCommand; }
        }


        private bool CanResetCycle()
        {
            if (SelectedResult != null)
            {
                // A selected row with any other status disables the command, whatever permissions
                // the user has.
                if (SelectedResult.Status == TrackedEntityStatusEnum.AvailableForUse || SelectedResult.Status == TrackedEntityStatusEnum.IndicatorFailed)
                {
                    return AuthorizationService.HasPermission(PermissionEnum.UpdateAutoclaveCycleAutoclaveSettings);
                }
            }

            return false;
        }

        private void ResetCycle()
        {
            // The check is repeated so that a call that bypasses CanExecute throws instead of
            // opening the popup for an ineligible row.
            if (!CanResetCycle())
            {
                throw new InvalidOperationException();
            }

            var query = new UriQuery();
            // The id is passed in its string form under the key "id".
            query.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "AutoclaveCycleResetEditView", query, null);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this call the button would keep the enabled state it had for the previously
            // selected row.
            _resetCycleCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<AutoclaveHeaderDTO>> callback)
        {
            // Both values are overwritten on every search, so no filter edit can widen the results
            // beyond resettable autoclaves at the user's site.
            Filter.AllowCycleReset = true;
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            DataService.DispatchRequest<SearchAutoclaveRequest, AutoclaveSearchResponse>
                (new SearchAutoclaveRequest { EntityFilter = Filter },
                 response =>
                 {
                     callback(response);
                 });
        }
    }
}
