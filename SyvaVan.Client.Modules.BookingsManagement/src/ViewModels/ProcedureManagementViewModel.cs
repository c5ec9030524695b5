/*
 * Drives the procedure search results screen. It keeps the FromFunction navigation value and
 * forwards it to the filter popup and to the add/edit popup, and it sends the current Filter to
 * the data service as a SearchProcedureRequest. Add is gated by a permission check, and edit by a
 * permission check plus an active selected row. Both popups open in PopupRegion. Activation and
 * deactivation are turned off, and the results reload when the user navigates back to the view.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Procedure Management view model
    /// </summary>
    [Export(typeof(IProcedureManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ProcedureManagementViewModel : SearchResultsViewModel<ProcedureFilterDTO, ProcedureHeaderDTO>, IProcedureManagementViewModel
    {
        /// <summary>
        /// Filter is always enabled, while add and edit have can-execute checks that are refreshed
        /// in OnNavigatedToView and OnSelectedResultChanged.
        /// </summary>
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        /// <summary>
        /// The raw FromFunction value from navigation; it is null until OnNavigatedToView runs,
        /// forwarded unchanged to both popups and compared with "LoanKit" by IsLoanKitView.
        /// </summary>
        private string _fromFunction;

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public ProcedureManagementViewModel()
        {
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        /// <summary>
        /// Filter command
        /// </summary>
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        /// <summary>
        /// Add command
        /// </summary>
        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        /// <summary>
        /// Edit command
        /// </summary>
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        /// <summary>
        /// Title
        /// </summary>
        public override string Title
        {
            get { return "Procedure Management"; }
        }

        public bool IsLoanKitView
        {
            // Computed on every read, so OnNavigatedToView has to raise PropertyChanged after
            // changing _fromFunction for bindings to update.
            get { return _fromFunction == "LoanKit"; }
        }

        /// <summary>
        /// Show filter view
        /// </summary>
        private void FilterItem()
        {
            // Passes the current Filter to the filter popup along with FromFunction, which the
            // filter view model compares with "LoanKit" to decide whether to load the chapter and
            // speciality lookups.
            var query = new UriQuery();
            query.Add("FromFunction", _fromFunction);
            NavigateToView("PopupRegion", "ProcedureFilterView", query, Filter);
        }

        /// <summary>
        /// Indicates whether the user can add an item
        /// </summary>

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddProcedure);
        }
        /// <summary>
        /// Show add view
        /// </summary>
        private void AddItem()
        {
            // Repeats the permission check, so a direct call without permission throws
            // InvalidOperationException instead of opening the popup.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }
            var query = new UriQuery();
            query.Add("FromFunction", _fromFunction);
            // Unlike edit, no id is added to the query.
            NavigateToView("PopupRegion", "ProcedureAddEditView", query, null);
        }

        /// <summary>
        /// Indicates whether the user can edit an item
        /// </summary>
        private bool CanEditItem()
        {
            // Inactive rows cannot be edited even with the EditProcedure permission; with no
            // selection the check short-circuits before SelectedResult.IsActive is read.
            return SelectedResult != null && 
                SelectedResult.IsActive &&
                AuthorizationService.HasPermission(PermissionEnum.EditProcedure);
        }


        /// <summary>
        /// Show edit view
        /// </summary>
        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }
            var pars = new UriQuery();
            // The selected row's id travels as a string in the query, alongside FromFunction.
            pars.Add("id", SelectedResult.Id.ToString());
            pars.Add("FromFunction", _fromFunction);
            NavigateToView("PopupRegion", "ProcedureAddEditView", pars, null);
        }

        /// <summary>
        /// Navigated to view
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The permission is re-read on every navigation, so the add button reflects the
            // current user's rights.
            _addCommand.RaiseCanExecuteChanged();
            _fromFunction = GetValueFromContext("FromFunction");
            RaisePropertyChanged(() => IsLoanKitView);
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Get default filter
        /// </summary>
        protected override void CreateDefaultFilter(Action<ProcedureFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
        }

        /// <summary>
        /// Refresh when navigated to - yes
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        /// <summary>
        /// Selected result changed - (dis)able edit button
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Whether edit is enabled depends on the selected row, so it is refreshed on every
            // selection change.
            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatch a search request
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ProcedureHeaderDTO>> callback)
        {
            // The request wraps the whole Filter DTO; the ProcedureSearchResponse is handed to a
            // callback typed on SearchEntityResponse<ProcedureHeaderDTO>, so it is used through
            // that base type.
            DataService.DispatchRequest<SearchProcedureRequest, ProcedureSearchResponse>(new SearchProcedureRequest { EntityFilter = Filter }, callback);


        }

        /// <summary>
        /// Procedures cannot be deactivated from here
        /// </summary>
        protected override Boolean CanDeactivate()
        {
            return false;
        }

        /// <summary>
        /// Procedures cannot be activated from here
        /// </summary>
        protected override Boolean CanActivate()
        {
            return false;
        }
    }
}
