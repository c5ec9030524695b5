/*
 * Search results screen for stock suppliers, with filter, add and edit commands plus activate and
 * deactivate support. Each command opens a view in "PopupRegion". The filter view receives the
 * current Filter, add sends no query, and edit sends the selected Id as the "id" query parameter.
 * Edit, activate and deactivate depend on the selected row's IsActive flag and on permissions, and
 * OnSelectedResultChanged refreshes the edit command's enabled state. A failed deactivation shows
 * the server's failure reason, and a successful one goes to base handling.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Stock;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Stock;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Stock;

    [Export(typeof(IStockSupplierManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockSupplierManagementViewModel : SearchResultsViewModel<StockSupplierFilterDTO, StockSupplierHeaderDTO>, IStockSupplierManagementViewModel
    {
        #region Fields

        private DelegateCommand _filterCommand;

        private DelegateCommand _addCommand;

        private DelegateCommand _editCommand;

        #endregion // Fields


        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StockSupplierManagementViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public StockSupplierManagementViewModel()
        {
            

            // The filter command has no CanExecute predicate, so it is always enabled.
            this._filterCommand = new DelegateCommand(this.FilterItem);
            this._addCommand = new DelegateCommand(this.AddItem, this.CanAddItem);
            // Edit depends on the selection, so this command is re-evaluated in
            // OnSelectedResultChanged.
            this._editCommand = new DelegateCommand(this.EditItem, this.CanEditItem);
        }

        #endregion // Constructors and Destructors


        #region IStockSupplierManagementViewModel Properties

        public ICommand FilterCommand
        {
            get
            {
                return this._filterCommand;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return this._addCommand;
            }
        }


        public ICommand EditCommand
        {
            get
            {
                return this._editCommand;
            }
        }

        public override string Title
        {
            get
            {
                return "Stock Supplier Management";
            }
        }

        #endregion // IStockSupplierManagementViewModel Properties

        #region Custom Methods

        private void FilterItem()
        {

            // The current Filter is passed as the navigation data for the filter popup.
            this.NavigateToView("PopupRegion", "StockSupplierFilterView", null, this.Filter);
        }

        private bool CanAddItem()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.SaveAddStockSupplier);
        }

        private void AddItem()
        {
            // The permission is checked again because Execute can be called without CanExecute.
            if (!this.CanAddItem())
            {
                throw new InvalidOperationException();
            }

            // Unlike EditItem, no id is passed to the add/edit view.
            this.NavigateToView("PopupRegion", "StockSupplierAddEditView", null);
        }

        private bool CanEditItem()
        {
            // Example: an inactive selected supplier gives false even with SaveEditStockSupplier,
            // so it must be recovered before it can be edited.
            return this.SelectedResult != null && this.SelectedResult.IsActive &&
                this.AuthorizationService.HasPermission(PermissionEnum.SaveEditStockSupplier);
        }

        private void EditItem()
        {
            if (!this.CanEditItem())
            {
                throw new InvalidOperationException();
            }

            // The Guid is turned into text for the query, and the add/edit view model receives it
            // back as a Guid in OnNavigateToViewForEditing.
            var queryString = new UriQuery();
            queryString.Add("id", this.SelectedResult.Id.ToString());
            this.NavigateToView("PopupRegion", "StockSupplierAddEditView", queryString);
        }


        #endregion // Custom Methods

        #region Overrides

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Only the edit command depends on the selection; add depends only on permission, so
            // it is not refreshed here.
            this._editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockSupplierHeaderDTO>> callback)
        {
            this.DataService.DispatchRequest<SearchStockSupplierRequest, StockSupplierSearchResponse>(
                new SearchStockSupplierRequest { EntityFilter = this.Filter }, callback);
        }

        protected override bool CanDeactivate()
        {
            // Deactivating needs RemoveRecoverStockSupplier and an active selection. Activating
            // needs RecoverStockSupplier or the combined RemoveRecoverStockSupplier, and an
            // inactive selection.
            return this.SelectedResult != null && this.SelectedResult.IsActive &&
                this.AuthorizationService.HasPermission(PermissionEnum.RemoveRecoverStockSupplier);
        }

        /// <summary>
        /// Example: a user with only RecoverStockSupplier can activate an inactive supplier but
        /// never deactivate an active one.
        /// </summary>
        protected override bool CanActivate()
        {
            return this.SelectedResult != null && !this.SelectedResult.IsActive &&
                (this.AuthorizationService.HasPermission(PermissionEnum.RecoverStockSupplier) ||
                this.AuthorizationService.HasPermission(PermissionEnum.RemoveRecoverStockSupplier));
        }

        /// <summary>
        /// Responsible for informing the server to deactivate the selected record
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            // Deactivation routes its response through the OnDispatchedDeactivateRequest override
            // below so that a failure can be reported.
            this.DataService.DispatchRequest<RemoveStockSupplierRequest, EmptyResponse>(
                new RemoveStockSupplierRequest { EntityId = this.SelectedResult.Id }, (response) =>
                {   
                    this.OnDispatchedDeactivateRequest(response);
                    
                });
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The base's callback is passed straight through, with no failure handling in this
            // class.
            this.DataService.DispatchRequest<RecoverStockSupplierRequest, EmptyResponse>(
                new RecoverStockSupplierRequest { EntityId = this.SelectedResult.Id }, callback);
        }

        /// <summary>
        /// Determines what happens when the server has deactivated the selected record asynchronously.
        /// </summary>
        /// <param name="response">
        /// The response from the server which includes Success or Failure.
        /// </param>
        protected override void OnDispatchedDeactivateRequest(EmptyResponse response)
        {
            // Base handling runs only on success; on failure the base is skipped and a "Remove
            // Failed" notification carries the server's FailureReason.
            if (response.IsSuccess)
            {
                base.OnDispatchedDeactivateRequest(response);
            }
            else
            {
                this.RaiseNotificationRequest("Remove Failed", response.FailureReason);
            }
        }

        #endregion //Overrides
    }
}
