/*
 * Drives the hospital search results screen. Each search sends a SearchHospitalRequest built from
 * the current Filter. Commands open the filter, add and edit popups in "PopupRegion". Edit,
 * activate and deactivate depend on SelectedResult's IsActive flag, its association flags and the
 * user's permissions. Activate sends a RecoverHospitalRequest and deactivate sends a
 * RemoveHospitalRequest. Because edit depends on the selection, its command is re-evaluated
 * whenever the selection changes.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IHospitalManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class HospitalManagementViewModel : SearchResultsViewModel<HospitalFilterDTO, HospitalHeaderDTO>, IHospitalManagementViewModel
    {
        #region Fields

        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;        

        #endregion

        #region Constructor

        [ImportingConstructor]
        public HospitalManagementViewModel()
        {
            // The commands are built once, here. Add and edit carry CanExecute checks. Filter can
            // always run.
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get
            {
                return "Hospital Management";
            }
        }

        public ICommand FilterCommand { get { return _filterCommand; } }
        public ICommand AddCommand { get { return _addCommand; } }
        public ICommand EditCommand { get { return _editCommand; } }

        #endregion

        #region Command Handlers

        private void FilterItem()
        {
            // Opens HospitalFilterView in the popup region and passes the current Filter as the
            // last argument.
            NavigateToView("PopupRegion", "HospitalFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(Common.Enums.PermissionEnum.GM_HOSPITAL_ADD);
        }

        private void AddItem()
        {
            // The permission is checked again here. Running the command while CanAddItem is false
            // throws InvalidOperationException instead of opening the popup.
            if(!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            // Unlike EditItem, this passes no "id" parameter.
            NavigateToView("PopupRegion", "HospitalAddEditView", null, null);
        }

        /// <summary>
        /// All three conditions must hold. For example, an inactive hospital cannot be edited even
        /// with GM_HOSPITAL_EDIT until it is reactivated.
        /// </summary>
        private bool CanEditItem()
        {
            return (SelectedResult != null &&
                    SelectedResult.IsActive &&
                    AuthorizationService.HasPermission(Common.Enums.PermissionEnum.GM_HOSPITAL_EDIT));
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            UriQuery navParams = new UriQuery();
            // The selected hospital's Guid goes into the UriQuery as a string under the key "id".
            navParams.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "HospitalAddEditView", navParams, null);
        }


        /// <summary>
        /// Reactivation needs an inactive selection and the same permission as deactivate.
        /// </summary>
        protected override bool CanActivate()
        {
            // This is the mirror of CanEditItem's IsActive test: only an inactive selection can be
            // reactivated.
            return SelectedResult != null &&
                   !SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(Common.Enums.PermissionEnum.GM_HOSPITAL_DEACTIVATE);
        }

        protected override void DispatchActivateRequest(Action<Common.Responses.EmptyResponse> callback)
        {
            // The EmptyResponse is passed unchanged to the base's callback.
            DataService.DispatchRequest(new RecoverHospitalRequest() { EntityId = SelectedResult.Id }, (Common.Responses.EmptyResponse response) =>
            {
                callback(response);
            });
        }

        #endregion

        #region Method

        protected override void CreateDefaultFilter(Action<HospitalFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Only the edit command is re-raised. CanAddItem depends on permission alone, not on
            // the selection.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<HospitalHeaderDTO>> callback)
        {
            // This cast compiles through Action's contravariance. It requires
            // HospitalSearchResponse to derive from SearchEntityResponse<HospitalHeaderDTO>.
            DataService.DispatchRequest(new SearchHospitalRequest() { EntityFilter = Filter }, (Action<HospitalSearchResponse>)callback);
        }

        /// <summary>
        /// Deactivation needs more than the reactivation check. The hospital must be active and
        /// must have no associated transfer points and no associated consultant preferences. If
        /// either flag is set, the action stays disabled.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return (SelectedResult != null &&
                    SelectedResult.IsActive &&
                    AuthorizationService.HasPermission(Common.Enums.PermissionEnum.GM_HOSPITAL_DEACTIVATE) &&
                    !SelectedResult.HasAssociatedTransferPoints &&
                    !SelectedResult.HasAssociatedConsultantPreferences);
        }


        protected override void DispatchDeactivateRequest()
        {
            // The response is passed to OnDispatchedDeactivateRequest, which handles what happens
            // after the removal request returns.
            DataService.DispatchRequest(new RemoveHospitalRequest() { EntityId = SelectedResult.Id }, (Common.Responses.EmptyResponse response) =>
            {
                OnDispatchedDeactivateRequest(response);
            });        
        }

        #endregion
    }
}
