/*
 * Drives the consultant search-results screen. Searching and selection come from
 * SearchResultsViewModel, and this class adds filter, add and edit commands, each of which opens a
 * view in the popup region. On navigation it captures a FromFunction value from the context and
 * forwards it to the add/edit view; IsLoanKitView compares that value with "LoanKit". Searches go
 * to the data service as a SearchConsultantRequest built from the current Filter. Add depends only
 * on a permission, but edit also needs an active selected row, so the edit command is re-queried
 * on every selection change and the add command on each navigation.
 */
using System;
using System.Windows;
using SyvaVan.Common.Enums;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IConsultantManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConsultantManagementViewModel : SearchResultsViewModel<ConsultantFilterDTO, ConsultantHeaderDTO>, IConsultantManagementViewModel
    {
        #region Fields

        private readonly Microsoft.Practices.Prism.Commands.DelegateCommand _filterCommand;
        private readonly Microsoft.Practices.Prism.Commands.DelegateCommand _addCommand;
        private readonly Microsoft.Practices.Prism.Commands.DelegateCommand _editCommand;
        /// <summary>
        /// This is null until OnNavigatedToView runs, so IsLoanKitView is false before the first
        /// navigation.
        /// </summary>
        private string _fromFunction;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ConsultantManagementViewModel()
        {
            // The filter command has no CanExecute delegate, so it is always enabled.
            _filterCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(this.FilterItem);
            _addCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(this.AddItem, this.CanAddItem);
            _editCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(this.EditItem, this.CanEditItem);
        }

        #endregion

        #region Properties

        public System.Windows.Input.ICommand FilterCommand { get { return _filterCommand; } }

        public System.Windows.Input.ICommand AddCommand { get { return _addCommand; } }

        public System.Windows.Input.ICommand EditCommand { get { return _editCommand; } }

        public override string Title { get { return "Consultant Management"; } }

        public bool IsLoanKitView { get { return _fromFunction == "LoanKit"; } }

        #endregion

        #region Command Handlers

        private void FilterItem()
        {
            // Passes the current Filter as the navigation's extra argument, with no query
            // parameters.
            NavigateToView("PopupRegion", "ConsultantFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.MAINTAIN_CONSULTANT);
        }

        private void AddItem()
        {
            // The guard repeats the CanExecute check because Execute can be called directly
            // without consulting it, and failing fast keeps users without MAINTAIN_CONSULTANT out
            // of the add view.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            var parameters = new Microsoft.Practices.Prism.UriQuery();
            parameters.Add("FromFunction", _fromFunction);

            NavigateToView("PopupRegion", "ConsultantAddEditView", parameters, null);
        }

        private bool CanEditItem()
        {
            // An inactive consultant can't be edited even with EDIT_CONSULTANT. This result is
            // re-read only when RaiseCanExecuteChanged fires, which OnSelectedResultChanged does.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EDIT_CONSULTANT);
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }
            var parameters = new Microsoft.Practices.Prism.UriQuery();
            // Unlike AddItem, this passes the selected consultant's id alongside FromFunction.
            parameters.Add("id", SelectedResult.Id.ToString());
            parameters.Add("FromFunction", _fromFunction);
            NavigateToView("PopupRegion", "ConsultantAddEditView", parameters, null);
        }

        #endregion

        #region Event Handling Methods

        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            // Stored before the base call so that anything the base triggers already sees the new
            // FromFunction.
            _fromFunction = GetValueFromContext("FromFunction");
            _addCommand.RaiseCanExecuteChanged();
            
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion

        #region Overrides

        protected override void CreateDefaultFilter(Action<ConsultantFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
        }

        public override bool RefreshWhenNavigatedBackToView { get { return true; } }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // CanEditItem depends on SelectedResult, so the edit button's enabled state is
            // refreshed here.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<Common.TransferObjects.Admin.ConsultantHeaderDTO>> callback)
        {
            // The cast relies on Action<in T> contravariance and succeeds when
            // ConsultantSearchResponse derives from SearchEntityResponse<ConsultantHeaderDTO>. It
            // lets the dispatcher see the concrete response type for this request.
            DataService.DispatchRequest(new SearchConsultantRequest() { EntityFilter = Filter }, (Action<ConsultantSearchResponse>)callback);
        }

        #endregion
    }
}
