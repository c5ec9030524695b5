/*
 * A lookup screen for finding a stock manufacturer by free search text and handing the chosen one
 * back to the screen that opened it. On navigation it clears the search text and asks for focus.
 * Searches send the user's Filter unchanged in a manufacturer lookup request. Choosing a row with
 * the scan or grid command navigates back, then publishes the selected row itself. Cancel
 * publishes null, then navigates back.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// ViewModel for the ScanStockManufacturerLookUpView.
    /// </summary>
    [Export(typeof(IScanStockManufacturerLookUpViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanStockManufacturerLookUpViewModel :
        SearchResultsViewModel<StockManufacturerLookupFilterDTO, StockManufacturerHeaderDTO>,
        IScanStockManufacturerLookUpViewModel
    {
        #region Fields
        /// <summary>
        /// Enabled only while a row is selected; OnSelectedResultChanged re-evaluates it.
        /// </summary>
        private readonly DelegateCommand _scanStockManufacturerCommand;
        private readonly DelegateCommand _locateRecordCommand;
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _gridSelectCommand;
        private bool _isFocused;
        /// <summary>
        /// Assigned only in the constructor and never replaced, so it stays non-null and
        /// PerformInitialSearch always returns true.
        /// </summary>
        private StockManufacturerLookupFilterDTO scanfilter;
        /// <summary>
        /// Set when the search text changes and cleared by the next locate, so new text starts on
        /// page one while paging with the same text keeps the current page.
        /// </summary>
        private bool _resetSearchToFirstPage;
        #endregion

        #region Constructors

        [ImportingConstructor]
        public ScanStockManufacturerLookUpViewModel()
        {
            // The grid double-click command shares the can-execute check of the scan command, so it
            // is disabled when nothing is selected.
            _scanStockManufacturerCommand = new DelegateCommand(ScanSelectedManufacturerCommand, CanScanSelectedManufacturer);
            // Locate stays disabled until the search text has at least two characters.
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _gridSelectCommand = new DelegateCommand(ScanSelectedManufacturerCommand, CanScanSelectedManufacturer);
            scanfilter = new StockManufacturerLookupFilterDTO();
            _cancelCommand = new DelegateCommand(Cancel);
            ScannedCodeValidated = new InteractionRequest<Notification>();

        }

        #endregion

        #region Properties

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public override string Title
        {
            get { return "Stock Manufacturer Lookup"; }
        }
        /// <summary>
        /// Gets the command for selecting the stock manufacturer.
        /// </summary>
        public ICommand ScanStockManufacturerCommand
        {
            get { return _scanStockManufacturerCommand; }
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
        /// Reads and writes Filter.SearchText directly; only a real change raises notification,
        /// re-evaluates locate and flags the page reset.
        /// </summary>
        public string SearchText
        {
            get { return Filter.SearchText; }
            set
            {
                if (Filter.SearchText != value)
                {
                    Filter.SearchText = value;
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
        #endregion

        #region Methods
        private bool CanLocateRecord()
        {
            // For example, "A" keeps locate disabled and "AB" enables it; a null Filter or null
            // text also disables it.
            if (Filter != null && Filter.SearchText != null && Filter.SearchText.Length > 1)
            {
                return true;
            }

            return false;
        }
        private void LocateRecCommand()
        {

            // Guards against direct calls while the command is disabled.
            if (!CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1; // Reset results to first page
                // Raised so anything bound to PageNumber shows the reset to page one.
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }
            Search();
        }
        private bool CanScanSelectedManufacturer()
        {
            return SelectedResult != null;

        }

        private void ScanSelectedManufacturerCommand()
        {
            if (!CanScanSelectedManufacturer())
            {
                throw new InvalidOperationException();
            }
            // Navigation back happens before the publish, so subscribers receive the manufacturer
            // after this view has been left.
            GoBack();
            EventAggregator
                .GetEvent<CompositePresentationEvent<StockManufacturerHeaderDTO>>()
                .Publish(SelectedResult);
        }

        private void Cancel()
        {
            // A null payload tells subscribers that no manufacturer was chosen.
            EventAggregator.GetEvent<CompositePresentationEvent<StockManufacturerHeaderDTO>>().Publish(null);
            GoBack();
        }
        public override bool PerformInitialSearch
        {
            get
            {
                if (scanfilter != null)
                {
                    return true;
                }
                return false;
            }

        }
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<StockManufacturerHeaderDTO>> callback)
        {
            // The request carries the user's Filter as it is, with no constraints from the
            // navigating screen.
            DataService.DispatchRequest<SearchStockManufactureLookupRequest, StockManufacturerSearchResponse>(new SearchStockManufactureLookupRequest { EntityFilter = Filter },
                                response => callback(response));
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clearing a previous search flags the page reset and disables locate until two
            // characters are typed.
            SearchText = string.Empty;
            IsFocused = true;
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Both commands share the same selected-row check, so both must refresh.
            _scanStockManufacturerCommand.RaiseCanExecuteChanged();
            _gridSelectCommand.RaiseCanExecuteChanged();
        }
        #endregion

    }
}
