/*
 * Lookup screen for picking a soft pack stock item by quick-find text. The chosen code is sent
 * back to the calling view on a shared string event, after which navigation returns. On arrival,
 * the "FromFunction" navigation value sets the title and filter flags, and a list event
 * subscription receives stocks that were already added. Each search's results are stripped of
 * those stocks and then checked: empty results raise a notification, and a single result is picked
 * automatically. Editing the search text makes the next locate start again at page 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IScanSoftPackStockLookUpViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanSoftPackStockLookUpViewModel : SearchResultsViewModel<StockFilterDTO, SoftPackStockHeaderDTO>, IScanSoftPackStockLookUpViewModel, INavigationAware
    {
        #region Commands

        private DelegateCommand _scanStockCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _gridSelectCommand;

        #endregion

        #region Fields

        private string _title;
        /// <summary>
        /// Filled by the list event subscribed on navigation and removed from every result set. It
        /// starts as an empty list so the Intersect works before any event arrives.
        /// </summary>
        private IEnumerable<SoftPackStockHeaderDTO> AddedStockList;
        private bool _isFocused;
        /// <summary>
        /// Set when the search text changes so that the next locate starts at page 1, not on a page
        /// reached with the old text.
        /// </summary>
        private bool _resetSearchToFirstPage;
        #endregion

        #region Constructors

        [ImportingConstructor]
        public ScanSoftPackStockLookUpViewModel()
        {
            _scanStockCommand = new DelegateCommand(ScanSelectedPackCommand, CanScanSelectedPack);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _gridSelectCommand = new DelegateCommand(() => { if (CanScanSelectedPack()) ScanSelectedPackCommand(); });
            AddedStockList = new List<SoftPackStockHeaderDTO>();
            _cancelCommand = new DelegateCommand(Cancel);
            // Raised after every result check with an empty notification, whatever the outcome.
            ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        #endregion

        #region IScanSoftPackStockViewModel Implementation

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public override string Title
        {
            get
            {
                return _title;
            }
        }

        public ICommand ScanPackCommand
        {
            get { return _scanStockCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }

        public ICommand GridSelectCommand
        {
            get { return _gridSelectCommand; }
        }

        /// <summary>
        /// Bound straight to the filter's QuickFind, so the text typed is the text sent with the
        /// search.
        /// </summary>
        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                if (_isFocused != value)
                {
                    _isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        /// <summary>
        /// Needs at least two characters: "a" keeps Locate disabled and "ab" enables it. A null
        /// filter or null text also disables it.
        /// </summary>
        private bool CanLocateRecord()
        {
            return Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1;
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            // Resets paging only once per text change, then clears the flag so later page moves
            // keep their page number.
            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            Search();
        }

        private bool CanScanSelectedPack()
        {
            return SelectedResult != null;
        }

        private void ScanSelectedPackCommand()
        {
            if (!CanScanSelectedPack())
            {
                throw new InvalidOperationException();
            }

            // Uses UniqueCode, or UserCode when UniqueCode is null, empty or whitespace.
            var uniqueCode = string.IsNullOrWhiteSpace(SelectedResult.UniqueCode) ? SelectedResult.UserCode : SelectedResult.UniqueCode;

            // Navigates back first, then publishes the chosen code on the shared string event.
            GoBack();
            EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(uniqueCode);
        }

        private void Cancel()
        {
            // Publishes null on the same string event that carries a chosen code, so subscribers
            // receive a null code when the lookup is cancelled.
            EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(null);
            GoBack();
        }

        private void AlreadyAddedStocks(List<SoftPackStockHeaderDTO> stocks)
        {
            AddedStockList = stocks;
        }

        private void RemoveAlreadyAddedPacks()
        {
            // Intersect is lazy and reads Results, so it is copied into a new list first; removing
            // items while enumerating the query directly would modify Results during enumeration.
            // Matching depends on the DTO's equality.
            var stocks = new List<SoftPackStockHeaderDTO>(Results.Intersect(AddedStockList));
            foreach (var item in stocks)
            {
                Results.Remove(item);
            }
            ResultsCheck();
        }
        /// <summary>
        /// Empty results show a notification that puts focus back on the search box when closed.
        /// Exactly one result is selected and scanned at once, which also navigates back. Two or
        /// more are left for the user to choose from.
        /// </summary>
        private void ResultsCheck()
        {
            if (Results == null || Results.Count == 0)
            {
                RaiseNotificationRequest("Search Results", string.Format("No items with search criteria {0} found in the correct position for this process", SearchText), () => IsFocused = true);
            }
            else
            {
                if (Results.Count == 1)
                {
                    SelectedResult = Results.First();
                    // Auto-scan path: the single remaining result is returned without waiting for
                    // a grid selection.
                    ScanSelectedPackCommand();
                }
            }
            ScannedCodeValidated.Raise(new Notification());
        }
        #endregion

        /// <summary>
        /// Opening the view does not search; results appear only after Locate runs.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }
        
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<SoftPackStockHeaderDTO>> callback)
        {
            var request = new SearchSoftPackStockRequest { EntityFilter = Filter };

            DataService.DispatchRequest<SearchSoftPackStockRequest, SoftPackStockSearchResponse>(
                request,
                response =>
                {
                    // The base callback fills Results first, so the pruning that follows sees the
                    // new page of results.
                    callback(response);
                    RemoveAlreadyAddedPacks();
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _title = "Stock Search Results";
            // Clearing the text raises change notification and sets the page-reset flag only if
            // QuickFind held a different value.
            SearchText = string.Empty;
            IsFocused = true;

            // Read before base navigation so the switch below can set the filter for this entry
            // point.
            string fromFunction = GetValueFromContext("FromFunction");

            base.OnNavigatedToView(navigationContext, () =>
            {
                // Subscribes inside the base callback, before the caller's callback, so
                // already-added stocks can arrive for later searches.
                EventAggregator.GetEvent<CompositePresentationEvent<List<SoftPackStockHeaderDTO>>>().Subscribe(AlreadyAddedStocks);
                callback();
            });

            // These flags take effect on the first Locate, since no initial search runs.
            // "FindBatch" and "FindBatchCode" differ only in IsBatchDataRequired and title, and
            // "Locate" sets the same flags as the default.
            switch (fromFunction)
            {
                case "FindBatch":
                    Filter.IsSoftPackItem = true;
                    Filter.IsBatchDataRequired = true;
                    Filter.ActiveStockOnly = true;
                    Filter.ExcludeSubComponents = true;
                    _title = "Stock with Batch Info Search Results";
                    break;
                case "FindBatchCode":
                    Filter.IsSoftPackItem = true;
                    Filter.IsBatchDataRequired = false;
                    Filter.ActiveStockOnly = true;
                    Filter.ExcludeSubComponents = true;
                    _title = "Stock with Batch code Required Search Results";
                    break;
                case "Locate":
                    Filter.ActiveStockOnly = true;
                    Filter.ExcludeSubComponents = true;
                    break;
                default:
                    Filter.ActiveStockOnly = true;
                    Filter.ExcludeSubComponents = true;
                    break;
            }
            // Raised once after the switch so the view shows whichever title was chosen.
            RaisePropertyChanged(() => Title);
        }
    }
}
