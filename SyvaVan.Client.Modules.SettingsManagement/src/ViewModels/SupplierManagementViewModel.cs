/*
 * Drives the supplier list screen. It searches supplier headers with the current filter. It also
 * opens the filter and add/edit views in the "PopupRegion", and deactivates or reactivates the
 * selected supplier. The add, edit, deactivate and activate actions are each gated by a permission
 * from AuthorizationService; edit, deactivate and activate also depend on the selected supplier's
 * state. The "FromFunction" value read on arrival decides whether the filter is cleared.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using System.Windows.Input;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// MEF export under its interface; KeepAlive = false has Prism discard the view when navigated
    /// away from.
    /// </summary>
    [Export(typeof(ISupplierManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SupplierManagementViewModel : SearchResultsViewModel<SupplierFilterDTO, SupplierHeaderDTO>,
                                               ISupplierManagementViewModel
    {
        #region Fields

        private DelegateCommand _filterSupplierCommand;
        private DelegateCommand _addSupplierCommand;
        private DelegateCommand _editSupplierCommand;
        /// <summary>
        /// Set from the "FromFunction" navigation value in OnNavigatedToView and read by
        /// ClearFilterOnNavigateToView.
        /// </summary>
        private string _fromFunction;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public SupplierManagementViewModel()
        {
            _filterSupplierCommand = new DelegateCommand(FilterSupplier);
            // Add and edit get can-execute predicates; the filter command has none, so it is
            // always enabled.
            _addSupplierCommand = new DelegateCommand(AddSupplier, CanAddSupplier);
            _editSupplierCommand = new DelegateCommand(EditSupplier, CanEditSupplier);
        }

        #endregion

        #region Commands

        public override string Title
        {
            get { return "Supplier Management"; }
        }

        public ICommand FilterSupplierCommand
        {
            get { return _filterSupplierCommand; }
        }

        public ICommand AddSupplierCommand
        {
            get { return _addSupplierCommand; }
        }

        public ICommand EditSupplierCommand
        {
            get { return _editSupplierCommand; }
        }
        #endregion

        #region Methods

        private void FilterSupplier()
        {
            // Opens the filter view with no query parameters, handing it the current Filter
            // object.
            NavigateToView("PopupRegion", "SupplierFilterView", null, Filter);
        }

        private bool CanAddSupplier()
        {
            return AuthorizationService.HasPermission(PermissionEnum.SupplierAdd);
        }
        private void AddSupplier()
        {
            // Repeats the can-execute check so that executing the command directly without
            // permission throws rather than opening the view.
            if (!CanAddSupplier())
                throw new InvalidOperationException();

            // No parameters are passed here, unlike EditSupplier, which adds the selected
            // supplier's id.
            NavigateToView("PopupRegion", "SupplierAddEditView", null, null);
        }

        private bool CanEditSupplier()
        {
            // Editing needs a selected supplier that is active plus SupplierEdit permission; a
            // null selection disables the command.
            return SelectedResult != null && SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.SupplierEdit);
        }
        private void EditSupplier()
        {
            if (!CanEditSupplier())
                throw new InvalidOperationException();

            // Navigate to the add/edit view with the appropriate parameters to signify
            // that we are performing an edit operation
            var parameters = new UriQuery();
            // The id travels as a string under the "id" query key.
            parameters.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "SupplierAddEditView", parameters, null);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Captured before the base call, so ClearFilterOnNavigateToView already reflects this
            // navigation if the base reads it during its handling.
            _fromFunction = GetValueFromContext("FromFunction");
            base.OnNavigatedToView(navigationContext, callback);
        }

        public override bool ClearFilterOnNavigateToView
        {
            get
            {
                // For example, FromFunction = "StockManagement" forces the filter to clear; any
                // other value, or none, falls back to the base behaviour.
                if (_fromFunction == "StockManagement")
                {
                    return true;
                }
                else
                {
                    return base.ClearFilterOnNavigateToView;
                }
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<SupplierHeaderDTO>> callback)
        {
            // The response is passed straight to callback, so SupplierSearchResponse must be
            // usable as a SearchEntityResponse of supplier headers.
            DataService.DispatchRequest<SearchSupplierRequest, SupplierSearchResponse>(new SearchSupplierRequest { EntityFilter = Filter }, response => callback(response));
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Only the edit command is refreshed here because its predicate reads SelectedResult;
            // the add predicate depends on permission alone.
            _editSupplierCommand.RaiseCanExecuteChanged();
        }

        protected override bool CanDeactivate()
        {
            // Deactivation needs an active supplier that is not in use, plus SupplierDelete
            // permission.
            return SelectedResult != null && SelectedResult.IsActive && !SelectedResult.SupplierInUse && AuthorizationService.HasPermission(PermissionEnum.SupplierDelete);
        }

        protected override bool CanActivate()
        {
            // Reactivation needs an inactive supplier and is gated by SupplierAdd, not by a
            // separate permission.
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.SupplierAdd);
        }

        protected override void DispatchDeactivateRequest()
        {

            // Deactivation is sent as a RemoveSupplierRequest for the selected id, and the empty
            // response goes to OnDispatchedDeactivateRequest.
            DataService.DispatchRequest<RemoveSupplierRequest, EmptyResponse>(new RemoveSupplierRequest { EntityId = SelectedResult.Id }, response => OnDispatchedDeactivateRequest(response));
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService.DispatchRequest<RecoverSupplierRequest, EmptyResponse>(new RecoverSupplierRequest { EntityId = SelectedResult.Id }, response => callback(response));
        }
        #endregion
    }
}
