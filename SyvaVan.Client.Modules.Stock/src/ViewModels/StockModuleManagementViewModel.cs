/*
 * Lists the receive-stock records for one stock item and lets the operator filter, edit, transfer
 * or remove them. OnNavigatedToView captures the ReceiveStockSummaryDTO from the region context
 * and the IsForWholeSite parameter, and CreateDefaultFilter then seeds Filter with that item's id,
 * the operator's area and site location ids and the whole-site flag. OnFilterChanged runs a new
 * search, and DispatchSearchRequest sends the current Filter in a SearchReceiveStockRequest. Edit
 * and transfer need a selected row and an operator scan with the matching permission. The
 * deactivate overrides handle removal: a confirmation prompt, an operator scan for
 * DeleteReceiveStock, the remove request and, on success, a ReceiveStockEvent.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region when navigation leaves it, so
    /// each visit gets a new instance and new navigation state.
    /// </summary>
    [Export(typeof(IStockModuleManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockModuleManagementViewModel : SearchResultsViewModel<ReceiveStockFilterDTO, ReceiveStockHeaderDTO>, IStockModuleManagementViewModel
    {
        #region Command Fields
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _editStockCommand;
        private readonly DelegateCommand _transferStockCommand;
        #endregion

        #region Fields


        /// <summary>
        /// Parsed from the IsForWholeSite navigation parameter and copied into Filter by
        /// CreateDefaultFilter.
        /// </summary>
        private bool _isForWholeSite;
        /// <summary>
        /// The stock item handed over as region context. This is not the inherited SelectedResult,
        /// which is the row chosen in the results grid.
        /// </summary>
        private ReceiveStockSummaryDTO _selectedResult;        
        
        #endregion

        #region Constructors
        [ImportingConstructor]
        public StockModuleManagementViewModel()
        {
            // Edit and transfer take predicates that OnSelectedResultChanged requeries; the filter
            // command is always enabled.
            _filterCommand = new DelegateCommand(StockFilter);
            _editStockCommand = new DelegateCommand(EditStock, CanEditStock);
            _transferStockCommand = new DelegateCommand(TransferStock, CanTransferStock);
        }
        #endregion

        #region Commands

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand EditStockCommand
        {
            get { return _editStockCommand; }
        }

        public ICommand TransferStockCommand
        {
            get { return _transferStockCommand; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only when the operator has an area location and the search is not widened to the
        /// whole site; for example, area "A1" with IncludeForWholeSite false gives true, and any
        /// empty area gives false.
        /// </summary>
        public bool IsAreaLocationFound
        {
            get
            {
                return !String.IsNullOrEmpty(CurrentAreaLocation) && !Filter.IncludeForWholeSite;
            }
        }

        public string CurrentAreaLocation
        {
            get
            {
                return AuthorizationService.StockAreaLocation;
            }
        }

        public string CurrentSiteLocation
        {
            get
            {
                return AuthorizationService.DefaultSiteLocation;
            }
        }

        /// <summary>
        /// Requires navigation to have supplied a ReceiveStockSummaryDTO; if it did not,
        /// _selectedResult is null and reading this throws.
        /// </summary>
        public string SelectedStockItem
        {
            get
            {
                return _selectedResult.Description;
            }
        }

        #endregion

        #region Overrides

        public override string Title
        {
            get { return "Stock Location Details"; }
        }

        #endregion

        #region Action Handling

        private void StockFilter()
        {
            // Opens the filter view in the popup region and hands it the current Filter object.
            NavigateToView("PopupRegion", "StockModuleManagementFilterView", null, Filter);
        }

        #region EditStock handling
        private bool CanEditStock()
        {
            return SelectedResult != null;
        }

        private void EditStock()
        {
            // Repeats the CanExecute rule, so a direct call with no selection fails here rather
            // than at SelectedResult.Id.
            if (!CanEditStock())
            {
                throw new InvalidOperationException();
            }

            var query = new UriQuery { { "id", SelectedResult.Id.ToString() } };
            // The row id goes in the query string, and the operator scan must show ManageStock
            // before the edit view opens.
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleManagementEditView", new[] { PermissionEnum.ManageStock }, query);
        }
        #endregion

        #region TransferStock handling

        private bool CanTransferStock()
        {
            return SelectedResult != null;
        }

        private void TransferStock()
        {
            if (!CanTransferStock())
            {
                throw new InvalidOperationException();
            }

            var query = new UriQuery { { "id", SelectedResult.Id.ToString() } };
            // Transfer uses the same query shape but requires TransferWholeSite.
            NavigateToViewWithOperatorScan("PopupRegion", "StockTransferStockItemView", new[] { PermissionEnum.TransferWholeSite }, query);
        }
        #endregion

        #endregion     

        #region Implementation
        public override void OnFilterChanged(ReceiveStockFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // Every filter change starts a search as soon as the base has taken the new filter.
            Search();
        }

        protected override void OnSelectedResultChanged()
        {
            // Makes bound edit and transfer buttons re-evaluate their enabled state for the new
            // selection.
            _editStockCommand.RaiseCanExecuteChanged();
            _transferStockCommand.RaiseCanExecuteChanged();
            base.OnSelectedResultChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReceiveStockHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchReceiveStockRequest, ReceiveStockSearchResponse>(new SearchReceiveStockRequest { EntityFilter = Filter }, delegate(ReceiveStockSearchResponse response)
            {
                // The typed response is passed on as the base's SearchEntityResponse of
                // ReceiveStockHeaderDTO.
                callback(response);
            });
        }

        protected override void CreateDefaultFilter(Action<ReceiveStockFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            // These values are written after the base call and rely on _selectedResult having been
            // set in OnNavigatedToView. The filter view's CreateDefaultFilter keeps the same three
            // ids when it resets.
            Filter.StockId = _selectedResult.Id;
            Filter.StockAreaLocationId = AuthorizationService.StockAreaLocationId;
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            Filter.IncludeForWholeSite = _isForWholeSite;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            var model = navigationContext.NavigationService.Region.Context;
            // The as-cast leaves _selectedResult null when the context is of any other type.
            _selectedResult = (model as ReceiveStockSummaryDTO);

            var result = GetValueFromContext("IsForWholeSite");
            // A missing or empty parameter means false; text that is neither "True" nor "False",
            // such as "yes", makes Boolean.Parse throw.
            _isForWholeSite = (!String.IsNullOrEmpty(result) && Boolean.Parse(result));

            // Both fields are set before the base call, so any default-filter creation reached
            // through it reads the navigated values.
            base.OnNavigatedToView(navigationContext, callback);
        }
        
        protected override bool CanDeactivate()
        {
            // Removal is offered only while a result row is selected.
            return SelectedResult != null;
        }

        protected override void RaiseDeactivateConfirmation(Action<bool> callback)
        {
            RaiseConfirmInteractionRequest("Remove?", string.Format("Are you sure you wish to remove the selected record?{0}There is older stock at the same location", Environment.NewLine), callback);
        }

        protected override void DispatchDeactivateRequest()
        {
            // The remove request is sent only when the operator scan proves DeleteReceiveStock;
            // otherwise an access-denied notice is shown and nothing is sent.
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
                {
                    PermissionsRequired = new[] { PermissionEnum.DeleteReceiveStock },
                    Callback = delegate(bool result)
                        {
                            if (result)
                            {
                                DataService.DispatchRequest<RemoveReceiveStockRequest, EmptyResponse>(
                                    new RemoveReceiveStockRequest { EntityId = SelectedResult.Id },
                                    delegate(EmptyResponse response)
                                    {
                                        OnDispatchedDeactivateRequest(response);
                                    });
                            }
                            else
                            {
                                RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                            }
                        }
                });
        }

        protected override void OnDispatchedDeactivateRequest(EmptyResponse response)
        {
            if (response.IsSuccess)
            {
                // Publishing true lets other subscribers to ReceiveStockEvent refresh, and the
                // base completion runs only on success; on failure the reason is shown and the
                // base is skipped.
                EventAggregator.GetEvent<ReceiveStockEvent>().Publish(true);     
                base.OnDispatchedDeactivateRequest(response);        
            }
            else
            {
                RaiseNotificationRequest("Remove Failed", response.FailureReason);
            }
        }



        #endregion
    }
}
