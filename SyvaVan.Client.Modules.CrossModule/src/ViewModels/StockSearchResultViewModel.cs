/*
 * Searches stock by quick-find text and passes the chosen StockHeaderDTO back through
 * StockSelectedEvent. Navigation flags decide whether old stock and subcomponents are excluded.
 * Each arrival resets the filter to page 1 with empty text, and no search runs until the user
 * asks. After a response, an empty result raises a notice and a single result is preselected, but
 * selecting still needs the user. Cancel publishes null through the same event.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IStockSearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    class StockSearchResultViewModel : SearchResultsViewModel<StockFilterDTO, StockHeaderDTO>, IStockSearchResultViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public StockSearchResultViewModel(IEventAggregator eventAggregator)
        {
            // Search is allowed once the text is long enough or has been edited; select needs a
            // selected row.
            _searchStockCommand = new DelegateCommand(SearchStock, CanSearchStock);
            _selectStockCommand = new DelegateCommand(SelectStock, CanSelectStock);
            // The double-click command has no CanExecute; SelectStock itself does nothing when no
            // row is selected.
            _selectStockDoubleClickCommand = new DelegateCommand(SelectStock);

        }

        #endregion

        #region Properties

        #region Title
        public override string Title
        {
            get { return "Quick Find Stock"; }
        }
        #endregion

        #region Commands

        #region SearchStockCommand
        private readonly DelegateCommand _searchStockCommand;
        public ICommand SearchStockCommand
        {
            get { return _searchStockCommand; }
        }
        #endregion

        #region SelectStockCommand
        private readonly DelegateCommand _selectStockCommand;
        public ICommand SelectStockCommand
        {
            get { return _selectStockCommand; }
        }
        #endregion

        #region SelectStockDoubleClickCommand
        private readonly DelegateCommand _selectStockDoubleClickCommand;
        public ICommand SelectStockDoubleClickCommand
        {
            get { return _selectStockDoubleClickCommand; }
        }
        #endregion

        #endregion

        #region SearchText
        /// <summary>
        /// Set on each text edit, so the next search restarts at page 1.
        /// </summary>
        private bool _resetSearchToFirstPage;
    
        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;

                    RaisePropertyChanged(() => SearchText);

                    // After any edit, even to a single character or to empty text, searching stays
                    // enabled; nothing here clears the flag.
                    _filterChanged = true;
                    _resetSearchToFirstPage = true;
                    _searchStockCommand.RaiseCanExecuteChanged();
                }
            }
        }


        /// <summary>
        /// Example: before any edit, QuickFind "x" gives false and "xy" gives true; after an edit,
        /// any text gives true.
        /// </summary>
        private bool CanSearchStock()
        {
            if ((Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1) || _filterChanged)
            {
                return true;
            }

            return false;
        }

        private void SearchStock()
        {
            if (!CanSearchStock())
                throw new InvalidOperationException();

            // Edits since the last search restart paging at page 1 and notify the view of the page
            // number.
            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            base.Search();


        }
        #endregion

        #region SelectStockCommand
        private bool CanSelectStock()
        {
            return SelectedResult != null;
        }

        private void SelectStock()
        {
            if (SelectedResult != null)
            {
                // The view is left before the selected header is published.
                GoBack();
                EventAggregator.GetEvent<StockSelectedEvent>().Publish(SelectedResult);
            }
        }

        /// <summary>
        /// Runs after each search response; a single hit is only preselected and is not published.
        /// </summary>
        private void SearchResultCheck()
        {
            if (Results == null || Results.Count == 0)
            {
                // The view stays open after this notice, so the text can be changed and searched
                // again.
                RaiseNotificationRequest("Search", "No Commodity exists for the search criteria entered" + Environment.NewLine + "'" + Filter.QuickFind + "'");
            }
            else
            {
                if (Results.Count == 1)
                {
                    SelectedResult = Results.First();
                }
            }
        }
        #endregion

        #endregion

        #region Methods



        /// <summary>
        /// Called after base navigation so these values are the ones in effect; ExcludeOldStock is
        /// the inverse of the IncludeOldStock flag.
        /// </summary>
        private void SetFilterDefaults()
        {
            Filter.PageNumber = 1;
            // Goes through the property, so change notification and the flags it sets apply
            // whenever the text actually changes.
            SearchText = string.Empty;
            Filter.ActiveStockOnly = true;
            Filter.ExcludeOldStock = !_includeOldStock;
            Filter.ExcludeSubComponents = _excludeSubcomponents;
        }

        public override bool PerformInitialSearch { get { return false; } }

        private bool _excludeSubcomponents;
        private bool _includeOldStock;
        private bool _filterChanged;

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Absent flags read as false, meaning subcomponents are included and old stock is
            // excluded.
            _excludeSubcomponents = GetValueFromContextBool("ExcludeSubComponents").GetValueOrDefault();
            _includeOldStock = GetValueFromContextBool("IncludeOldStock").GetValueOrDefault();
            base.OnNavigatedToView(navigationContext, callback);

            SetFilterDefaults();
            
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<StockHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchStockRequest, StockSearchResponse>(new SearchStockRequest { EntityFilter = Filter }, response =>
            {
                callback.Invoke(response);

                
                // SearchResultCheck reads Results, so it runs only after the response has been
                // passed to the callback.
                SearchResultCheck();
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _selectStockCommand.RaiseCanExecuteChanged();
        }

        protected override void OnCancelButtonSelected()
        {
            // Null tells subscribers that nothing was chosen; it is sent before the base cancel
            // handling runs.
            EventAggregator.GetEvent<StockSelectedEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }

        public override bool ClearFilterOnNavigateToView
        {
            get { return true; }
        }

        #endregion
    }
}
