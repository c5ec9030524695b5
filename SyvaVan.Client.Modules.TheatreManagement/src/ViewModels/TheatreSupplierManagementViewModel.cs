/*
 * Lists theatre suppliers from searches and runs commands against the selected row. Add and Edit
 * open TheatreSupplierAddEditView in PopupRegion, and Edit also passes the selected id. Filter
 * opens TheatreSupplierFilterView with the current Filter. Every search forces VisibleInTheatre on
 * and defaults a null IncludeTheatreInactive to false. Activation and deactivation switch a
 * supplier's theatre visibility, and each needs a selection, the matching row state and a
 * permission. Deactivation first asks the user for a reason of up to 50 characters.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// VM for managing Theatre Suppliers
    /// </summary>
    [Export(typeof(ITheatreSupplierManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreSupplierManagementViewModel
        : SearchResultsViewModel
        <
            SupplierFilterDTO,
            SupplierHeaderDTO
        >,
        ITheatreSupplierManagementViewModel
    {
        /// <summary>
        /// Add and Edit have can-execute predicates; Filter is always executable.
        /// </summary>
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;

        [ImportingConstructor]
        public TheatreSupplierManagementViewModel()
        {
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _filterCommand = new DelegateCommand(FilterTheatreSupplier);
        }

        #region  Add Command

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        /// <summary>
        /// Depends only on the permission, so nothing here re-raises its CanExecuteChanged.
        /// </summary>
        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TheatreSupplierCreate);
        }

        private void Add()
        {
            // Guards calls that bypass CanExecute; without the create permission this throws
            // instead of navigating.
            if (!CanAdd())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "TheatreSupplierAddEditView");
        }

        #endregion

        #region Edit Command

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        /// <summary>
        /// A null selection disables Edit whatever the user's permissions are.
        /// </summary>
        private bool CanEdit()
        {
            return 
                SelectedResult != null
                && AuthorizationService.HasPermission(PermissionEnum.TheatreSupplierEdit);
        }

        private void Edit()
        {
            if (!CanEdit()) { throw new InvalidOperationException(); }

            // The selected Id is sent as a string under the key "id"; Add passes no parameters,
            // which is how the two cases differ at navigation time.
            var navigationParameters = new UriQuery();
            navigationParameters.Add(
                "id",
                SelectedResult.Id.ToString());
            NavigateToView(
                "PopupRegion",
                "TheatreSupplierAddEditView",
                navigationParameters);
        }

        #endregion


        #region Filter Command Command

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        private void FilterTheatreSupplier()
        {
            // Passes no query parameters and hands the Filter object itself as the last argument.
            NavigateToView(
                "PopupRegion",
                "TheatreSupplierFilterView",
                null,
                Filter);
        }

        #endregion

        /// <summary>
        /// Edit's availability depends on SelectedResult, so it is re-queried on every selection
        /// change; Add's is not.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<SupplierHeaderDTO>> callback)
        {


            // Set to true because we only want Theatre suppliers, when for searching
            Filter.VisibleInTheatre = true;

            // A flag never set in the filter view is sent as false rather than null.
            if (!Filter.IncludeTheatreInactive.HasValue)
            {
                Filter.IncludeTheatreInactive = false;
            }


            // The search response goes straight to the base callback with nothing changed.
            DataService.DispatchRequest(
                new SearchSupplierRequest()
                {
                    EntityFilter = Filter
                },
                (SupplierSearchResponse response) =>
                {
                    callback(response);
                });
        }

        /// <summary>
        /// Allowed only for rows not visible in theatre. CanDeactivate tests the opposite value of
        /// that flag, so a given row offers at most one of the two actions.
        /// </summary>
        protected override bool CanActivate()
        {
            return
                SelectedResult != null
                && !SelectedResult.VisibleInTheatre  // only allow activation is inactive
                && AuthorizationService.HasPermission(PermissionEnum.TheatreSupplierActivate);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Restores theatre visibility and sends a null reason, which clears any earlier
            // deactivation reason.
            DataService.DispatchRequest(
               new ActivateTheatreSupplierRequest()
               {
                   EntityId = SelectedResult.Id,
                   VisibleInTheatre = true,
                   TheatreDeactivationReason = null
               },
               (EmptyResponse response) =>
               {
                   callback(response);
               });
        }

        protected override bool CanDeactivate()
        {
            return
                SelectedResult != null
                && SelectedResult.VisibleInTheatre // only supplier in Theatre is deactivated
                && AuthorizationService.HasPermission(PermissionEnum.TheatreSupplierDeactivate);
        }



        /// <summary>
        /// Unlike activation, no callback is passed in; once the user confirms, the result goes to
        /// OnDispatchedDeactivateRequest.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            RaiseQuickTextRequest(
                "Enter Reason",
                new QuickTextDTO()
                {
                    UserPrompt = "Please enter the reason for removing the Theatre Supplier",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty
                },
                (confirmed, content) =>
                {
                    // Cancelling the prompt sends nothing and leaves the supplier unchanged.
                    if (confirmed)
                    {
                        // SelectedResult is read when the user confirms, not when the prompt
                        // opens.
                        DataService.DispatchRequest(
                            new DeactivateTheatreSupplierRequest()
                            {
                                EntityId = SelectedResult.Id,
                                VisibleInTheatre = false,
                                TheatreDeactivationReason = content.QuickText
                            },
                            (EmptyResponse response) => { OnDispatchedDeactivateRequest(response); });
                    }
                });
        }

        public override string Title
        {
            get { return "Theatre Supplier Management"; }
        }
    }
}
