/*
 * A search screen for stock items that reports the chosen item's unique code to other modules
 * through the event aggregator. On navigation it resets the search text and focus, may adopt a
 * StockItemLookupFilterDTO from the region context as its Filter, and shows the
 * include-unavailable option only when that filter carries an AreaLocationId. LocateRecordCommand
 * runs the inherited Search, which reaches DispatchSearchRequest. Selecting a row enables the scan
 * and grid-select commands; each one goes back, then publishes a StockItemLookupDTO. Cancel
 * publishes null and then goes back. Deactivation clears the area location from both the Filter
 * and the authorization service.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof (IScanStockItemLookUpViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanStockItemLookUpViewModel : SearchResultsViewModel<StockItemLookupFilterDTO, StockItemHeaderDTO>, IScanStockItemLookUpViewModel
    {
        #region Fields
        private DelegateCommand _scanStockCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _gridSelectCommand;
        private string _title;
        /// <summary>
        /// Replaced on navigation by the region context cast, so it becomes null when that context
        /// is not a StockItemLookupFilterDTO.
        /// </summary>
        StockItemLookupFilterDTO scanfilter = null;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public ScanStockItemLookUpViewModel()
        {
            
            _scanStockCommand = new DelegateCommand(ScanSelectedStockItemCommand, CanScanSelectedStockItem);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Like the scan command, this needs a selected row.
            _gridSelectCommand = new DelegateCommand(ScanSelectedStockItemCommand, CanScanSelectedStockItem);
            scanfilter = new StockItemLookupFilterDTO();
            _cancelCommand = new DelegateCommand(Cancel);
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
        }
        #endregion

        #region Properties

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// Null until OnNavigatedToView sets _title, which then raises the change explicitly
        /// because there is no setter.
        /// </summary>
        public override string Title
        {
            get { return this._title; }

        }

        public ICommand ScanStockItemCommand
        {
            get
            {
                return this._scanStockCommand;
            }
        }


        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand;
            }
        }

        public ICommand LocateRecordCommand
        {
            get
            {
                return this._locateRecordCommand;
            }
        }

        public ICommand GridSelectCommand
        {
            get
            {
                return this._gridSelectCommand;
            }
        }
        #region SearchText
        /// <summary>
        /// Set whenever the search text or the unavailable-stock flag changes, and cleared by the
        /// next locate. A changed query therefore starts at page 1 rather than on the page reached
        /// in the previous query.
        /// </summary>
        private bool _resetSearchToFirstPage;

        /// <summary>
        /// Stored on Filter, so Filter must be non-null whenever this is read or set. The setter
        /// also refreshes LocateRecordCommand, whose enablement depends on the text length.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.Filter.SearchText;
            }
            set
            {
                if (this.Filter.SearchText != value)
                {
                    this.Filter.SearchText = value;
                    this.RaisePropertyChanged(() => SearchText);
                    this._locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion
        #region IsFocused

        private bool _isFocused;
        public bool IsFocused
        {
            get
            {
                return this._isFocused;
            }
            set
            {
                if (this._isFocused != value)
                {
                    this._isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }
        #endregion


        #region IncludeUnavailableStock
        /// <summary>
        /// Also stored on Filter; it only marks a page reset and does not refresh
        /// LocateRecordCommand, because that command depends only on the search text.
        /// </summary>
        public bool IncludeUnavailableStock
        {
            get
            {
                return this.Filter.IncludeUnavailableStock;
            }
            set
            {
                if (this.Filter.IncludeUnavailableStock != value)
                {
                    Filter.IncludeUnavailableStock = value;
                    RaisePropertyChanged(() => IncludeUnavailableStock);
                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion

        #region ShowIncludeUnavailableStock

        private bool _showIncludeUnavailableStock;
        public bool ShowIncludeUnavailableStock
        {
            get
            {
                return this._showIncludeUnavailableStock;
            }
            set
            {
                if (this._showIncludeUnavailableStock != value)
                {
                    this._showIncludeUnavailableStock = value;
                    RaisePropertyChanged(() => ShowIncludeUnavailableStock);
                }
            }
        }
        #endregion





        #endregion
        #region ICommands Methods

        /// <summary>
        /// Requires at least two characters: "a" leaves the command disabled and "ab" enables it. A
        /// null Filter or null text also disables it.
        /// </summary>
        private bool CanLocateRecord()
        {
            if ((this.Filter != null) && (this.Filter.SearchText != null)
                && this.Filter.SearchText.Length > 1)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Throws when invoked while disabled. PageNumber is reset to 1 only if the query changed
        /// since the last search; otherwise the current page is searched again.
        /// </summary>
        private void LocateRecCommand()
        {
            if (!this.CanLocateRecord())
                throw new InvalidOperationException();

            if (this._resetSearchToFirstPage)
            {
                this.Filter.PageNumber = 1;
                this.RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            this.Search();
        }

        private bool CanScanSelectedStockItem()
        {
            return this.SelectedResult != null;
        }
        /// <summary>
        /// Goes back before publishing, and sends only the selected row's UniqueCode.
        /// </summary>
        private void ScanSelectedStockItemCommand()
        {
            if (!this.CanScanSelectedStockItem())
                throw new InvalidOperationException();
            
            GoBack();
            this.EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Publish(new StockItemLookupDTO() { UniqueCode = SelectedResult.UniqueCode });
        }

        /// <summary>
        /// Subscribers receive null, which marks a cancel as distinct from a pick. Here the publish
        /// happens before GoBack, the reverse of the scan order.
        /// </summary>
        private void Cancel()
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<StockItemLookupDTO>>().Publish(null);
            GoBack();
        }

        #endregion

        #region Methods

        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<StockItemHeaderDTO>> callback)
        {
            // The area location is placed on the authorization service before each request, and
            // OnViewDeactivated clears it again.
            this.AuthorizationService.LookupStockAreaLocationId = this.Filter.AreaLocationId;
            DataService.DispatchRequest<SearchStockItemLookupRequest,StockItemSearchResponse>(new SearchStockItemLookupRequest() { EntityFilter = this.Filter }, response => callback(response));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            this._title = "Stock Item Lookup";
            // These resets act on the Filter present at this moment, before the region context may
            // replace it below.
            this.SearchText = string.Empty;
            this.IsFocused = true;
            this.ShowIncludeUnavailableStock = false;
            this.scanfilter = navigationContext.NavigationService.Region.Context as StockItemLookupFilterDTO;
            // When the context is not the expected filter type, the current Filter is kept and the
            // include-unavailable option stays hidden.
            if (this.scanfilter != null)
            {
                this.Filter = this.scanfilter;

                if (this.scanfilter.AreaLocationId != null)
                {
                    ShowIncludeUnavailableStock = true;
                }
            }
            RaisePropertyChanged(() => Title);
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }

        /// <summary>
        /// Base deactivation runs first. Afterwards the area location is cleared so a later lookup
        /// does not inherit it.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            if (this.Filter != null)
            {
                this.Filter.AreaLocationId = null;
            }

            this.AuthorizationService.LookupStockAreaLocationId = null;
        }

        /// <summary>
        /// Both commands depend on SelectedResult, so their enablement is refreshed on every
        /// selection change.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            this._scanStockCommand.RaiseCanExecuteChanged();
            this._gridSelectCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
