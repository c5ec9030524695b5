/*
 * Lists autoclave cycles through the inherited search-results machinery and opens a selected cycle
 * for verification in a popup. Each search sets the filter to include inactive cycles and to use
 * the user's default site location before the request is dispatched. Two commands share one
 * action. The button command is gated by CanVerifyCycle, while the double-click command has no
 * gate of its own and relies on VerifyCycle's own check, which returns quietly instead of
 * throwing. Both commands are re-queried when the selection changes.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Inventory;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IAutoclaveCycleManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveCycleManagementViewModel : SearchResultsViewModel<AutoclaveFilterDTO, AutoclaveHeaderDTO>, IAutoclaveCycleManagementViewModel
    {
        #region Fields

        private DelegateCommand _verifyCycleCommand;
        private DelegateCommand _verifyCycleDoubleClickCommand;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public AutoclaveCycleManagementViewModel()
        {
            // Enabled only for an active selected cycle and a user holding the manual-cycle edit
            // permission; inactive cycles still appear in the results because the search includes
            // them.
            _verifyCycleCommand = new DelegateCommand(VerifyCycle, CanVerifyCycle);
            // No CanExecute predicate, so this command always reports itself executable and leaves
            // the checking to VerifyCycle.
            _verifyCycleDoubleClickCommand = new DelegateCommand(VerifyCycle); 
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Cycles"; }
        }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand VerifyCycleCommand
        {
            get { return _verifyCycleCommand; }
        }

        public System.Windows.Input.ICommand VerifyCycleDoubleClickCommand
        {
            get { return _verifyCycleDoubleClickCommand; }
        }

        private Boolean CanVerifyCycle()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.InstrumentTrackingAssEditManualCycle);
        }

        private void VerifyCycle()
        {
            // Returns quietly rather than throwing, because the ungated double-click path can
            // reach here with an inactive or missing selection.
            if (CanVerifyCycle() == false)
                return;

            var uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "AutoclaveCycleEditView", uriQuery);
        }

        #endregion

        #region Overrides

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _verifyCycleCommand.RaiseCanExecuteChanged();
            _verifyCycleDoubleClickCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<AutoclaveHeaderDTO>> callback)
        {
            // These filter values are overwritten on every search, so any site or inactive setting
            // chosen elsewhere is replaced before the request goes out.
            Filter.IncludeInactive = true;
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            DataService.DispatchRequest<SearchAutoclaveRequest, AutoclaveSearchResponse>(
                (new SearchAutoclaveRequest() { EntityFilter = this.Filter }),
                response => { callback(response); }
            );
        }
        #endregion

    }
}
