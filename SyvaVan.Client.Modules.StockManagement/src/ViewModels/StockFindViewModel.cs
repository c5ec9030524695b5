/*
 * Searches active, current stock so the user can pick the stock item that will replace another
 * one. On arrival the navigation parameters set the action and the old and new stock ids, the
 * results are cleared, and the user is asked straight away for search text. That text fills
 * Filter.QuickFind and starts a search. Picking a result with either select command, for the
 * ReplaceStock action, rejects the old stock itself. Otherwise it closes this view and opens the
 * replace-assignment view in the popup region with the new stock and a pack item filter for the
 * old stock.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    [Export(typeof(IStockFindViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class StockFindViewModel : SearchResultsViewModel<StockFilterDTO, StockHeaderDTO>, IStockFindViewModel
    {
        DelegateCommand _selectedStockCommand;
        DelegateCommand _oKCommand;
        DelegateCommand _searchAgainCommand;
        /// <summary>
        /// Set from the ActionType parameter; only 'ReplaceStock' leads anywhere.
        /// </summary>
        private string _actionType;
        private Guid _selectedPackId;
        private Guid _oldStockId;
        private Guid _newStockId;
       
        [ImportingConstructor]
        public StockFindViewModel()
        {
            // Unlike OK, this command has no can-execute check, so SelectStock throws
            // InvalidOperationException when it runs with no selection.
            _selectedStockCommand = new DelegateCommand(SelectStock);
            // OK is enabled only while a result is selected; OnSelectedResultChanged refreshes
            // that state.
            _oKCommand = new DelegateCommand(SelectStock, CanSelectStock);
            _searchAgainCommand = new DelegateCommand(SearchString);
        }

        public override string Title
        {
            get { return "Stock Search Results"; }
        }

        public ICommand SelectedStockCommand
        {
            get { return _selectedStockCommand; }
        }

        public ICommand OKCommand
        {
            get { return _oKCommand; }
        }

        public ICommand SearchAgainCommand
        {
            get { return _searchAgainCommand; }
        }

        private bool CanSelectStock()
        {
            return SelectedResult != null;
        }

        private void SelectStock()
        {
            if (!CanSelectStock()) throw new InvalidOperationException();
            // Any other action type, null included, shows an error notice and nothing else
            // happens.
            if (_actionType == "ReplaceStock")
            {
                _newStockId = SelectedResult.Id;
                FindPackItemsToUpdate();
            }
            else
                RaiseNotificationRequest("Unknown Navigation", "Error, unknown navigation type of " + _actionType);
        }

        private void SearchString()
        {
            // The prompt is limited to 50 characters; cancelling leaves the filter and results as
            // they are.
            this.RaiseQuickTextRequest("Quick Find", new QuickTextDTO { UserPrompt = "Search for Stock By Description, Code, User Code or GIAI Code", MaxQuickTextLength = 50, QuickText = string.Empty },
                (confirmed, content) => {
                    if (confirmed)
                    {
                        Filter.QuickFind = content.QuickText;
                        Search();
                    }
                });
        }

        private void FindPackItemsToUpdate()
        {
            // Choosing the same stock as the one being replaced only shows an error.
            if (_newStockId == _oldStockId)
            {
                RaiseNotificationRequest("Error", string.Format("You are trying to replace\n'{0}'\n with itself!", SelectedResult.Description));
            }
            else
            {
                // Filter for pack items that use the old stock: first page, default site, inactive
                // items included. It is passed as the navigation context of the next view.
                var filter = new PackItemFilterDTO
                {
                    StockId = _oldStockId,
                    PageNumber = 1,
                    OwnerSiteId = AuthorizationService.DefaultSiteLocationId,
                    IncludeInActive = true
                };
                // This view is left before the replace view opens in the same PopupRegion.
                GoBack();

                var queryParams = new UriQuery();
                queryParams.Add("NewStockId", _newStockId.ToString());            
                queryParams.Add("NewStockName", SelectedResult.Description);
                NavigateToView("PopupRegion", "StockReplaceAssignedToView", queryParams, filter);
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _oKCommand.RaiseCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _actionType = navigationContext.Parameters["ActionType"];
            
            // Each id parameter that is missing or empty becomes Guid.Empty.
            if (!String.IsNullOrEmpty(navigationContext.Parameters["OldStockId"]))
            _oldStockId = GetIdFromString(navigationContext.Parameters["OldStockId"]);
            else
            _oldStockId = Guid.Empty;

            if (!String.IsNullOrEmpty(navigationContext.Parameters["NewStockId"]))
            _newStockId = GetIdFromString(navigationContext.Parameters["NewStockId"]);
            else
            _newStockId = Guid.Empty;

            if (!String.IsNullOrEmpty(navigationContext.Parameters["SelectedPackId"]))
            _selectedPackId = GetIdFromString(navigationContext.Parameters["SelectedPackId"]);
            else
            _selectedPackId = Guid.Empty;

            // InitViewData is called directly here, which clears the results and opens the search
            // prompt.
            InitViewData();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchStockRequest, StockSearchResponse>(new SearchStockRequest { EntityFilter = Filter },
                response => {
                    callback(response);
                    // Null or empty entities trigger a notice that quotes the search text.
                    if (response.Entities == null || response.Entities.Count==0)
                        RaiseNotificationRequest("Search Result", "No Stock Items exist for the search criteria entered" + Environment.NewLine + "'" + Filter.QuickFind + "'");
                });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Clears earlier matches so none show while the new prompt is open.
            if (Results != null) { Results.Clear(); }
            SearchString();
        }

        protected override void Search()
        {
            // Set on every search, overriding whatever the filter held, so only active stock that
            // is not old stock can be chosen.
            Filter.ActiveStockOnly = true;
            Filter.ExcludeOldStock = true;
            base.Search();
        }
    }

}
