/*
 * Drives a searchable list of manual appointment headers on top of the generic search-results view
 * model, which handles filtering, selection, searching and deactivation. Each command opens a
 * popup in "PopupRegion": the filter view gets the current Filter, the add view gets nothing, and
 * the edit view gets the selected result's id. Searches and cancellations go through DataService.
 * Edit and deactivate both require a selected active booking plus their own permission, and edit
 * availability is re-raised from OnSelectedResultChanged.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false lets Prism remove the view from its
    /// region when navigated away from, so a new instance is built next time.
    /// </summary>
    [Export(typeof(IManualAppointmentManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ManualAppointmentManagementViewModel :
        SearchResultsViewModel<
            ManualAppointmentFilterDTO,
            ManualAppointmentHeaderDTO
            >,
        IManualAppointmentManagementViewModel
    {
        #region Fields

        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ManualAppointmentManagementViewModel() : base()
        {
            _filterCommand = new DelegateCommand(FilterItem);
            // Add depends only on permission, not on selection, so nothing here raises its
            // CanExecuteChanged.
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            // Edit's availability depends on SelectedResult, which is why OnSelectedResultChanged
            // raises CanExecuteChanged for this command only.
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        #endregion

        #region ISearchResultsViewModel Members

        public override string Title
        {
            get
            {
                return "Manual Appointment Management";
            }
        }

        #endregion

        #region IManualAppointmentManagementViewModel Members

        public ICommand FilterCommand { get { return _filterCommand; } }

        public ICommand AddCommand { get { return _addCommand; } }

        public ICommand EditCommand { get { return _editCommand; } }

        #endregion

        #region Command Actions

        private void FilterItem()
        {
            // No query parameters; the current Filter object itself is handed over as the
            // navigation's extra argument.
            NavigateToView(
                "PopupRegion",
                "ManualAppointmentFilterView",
                null,
                this.Filter
                );
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddAppointmentManualEntry);
        }

        private void AddItem()
        {
            // Execute can be called without consulting CanExecute, so the permission is checked
            // again and an InvalidOperationException is thrown instead of opening the popup.
            if (!CanAddItem())
            {
                throw new System.InvalidOperationException();
            }

            NavigateToView(
                "PopupRegion",
                "ManualAppointmentAddEditView",
                null,
                null
                );
        }

        private bool CanEditItem()
        {
            // Note: Trust the backend service to prevent an edit if the item is no longer in a 'booked'/active state
            //       The view model cannot ensure this because the list may be stale / out of date.

            return SelectedResult != null &&
                SelectedResult.IsActiveBooking &&
                AuthorizationService.HasPermission(PermissionEnum.EditAppointmentManualEntry);
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new System.InvalidOperationException();
            }

            // Same view as AddItem; only this query differs, built from the selected Id, e.g. Id
            // 42 becomes id=42.
            var navUri = new UriQuery();
            navUri.Add(
                "id",
                SelectedResult.Id.ToString()
                );

            NavigateToView(
                "PopupRegion",
                "ManualAppointmentAddEditView",
                navUri,
                null
                );
        }

        #endregion

        protected override void CreateDefaultFilter(System.Action<ManualAppointmentFilterDTO> callback)
        {
            // Only delegates to the base; no filter defaults are set here.
            base.CreateDefaultFilter(callback);
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                // Always true, so the base's refresh-on-return behavior applies to this list.
                return true;
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Runs after the base handling so the edit button follows the new selection.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<ManualAppointmentHeaderDTO>> callback)
        {
            // Wraps the current Filter in a SearchManualAppointmentRequest and passes the base's
            // callback straight through with the typed search response.
            DataService.DispatchRequest<
                SearchManualAppointmentRequest,
                ManualAppointmentSearchResponse
                >(
                    new SearchManualAppointmentRequest
                    {
                        EntityFilter = this.Filter
                    },
                    callback
                );
        }

        /// <summary>
        /// Same rule as CanEditItem, but checked against the cancel permission.
        /// </summary>
        protected override bool CanDeactivate()
        {
            // Note: Trust the backend service to prevent an inactivation if the item is no longer in a 'booked'/active state
            //       The view model cannot ensure this because the list may be stale / out of date.

            return SelectedResult != null &&
                SelectedResult.IsActiveBooking &&
                AuthorizationService.HasPermission(PermissionEnum.CancelAppointmentManualEntry);
        }

        protected override void DispatchDeactivateRequest()
        {
            // Deactivation is sent as a cancel request carrying only the selected Id, and the
            // empty response is handed to OnDispatchedDeactivateRequest for the base to finish.
            DataService.DispatchRequest<
                CancelManualAppointmentRequest,
                EmptyResponse
                >(
                    new CancelManualAppointmentRequest()
                    {
                        EntityId = this.SelectedResult.Id
                    },
                    response =>
                    {
                        OnDispatchedDeactivateRequest(response);
                    }
                );
        }
    }
}
