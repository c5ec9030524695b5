/*
 * A search screen for store locations that reports the chosen location to other modules through
 * the event aggregator. On navigation it resets the search text and focus and keeps any
 * StoreLocationLookupFilterDTO from the region context in scanfilter. Before each search,
 * DispatchSearchRequest copies the area and site from that filter into Filter. Selecting a row
 * enables the scan and grid-select commands, which go back and then publish the location name and
 * id. Cancel publishes null and then goes back.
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
    [Export(typeof (IScanStoreLocationLookUpViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanStoreLocationLookUpViewModel : SearchResultsViewModel<StoreLocationLookupFilterDTO, StoreLocationHeaderDTO>, IScanStoreLocationLookUpViewModel
    {
        #region Fields
        private DelegateCommand _scanStoreLocationCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _gridSelectCommand;
        private string _title;
        /// <summary>
        /// Holds the filter passed through the region context, or null if the context was of
        /// another type. It is read again on every search.
        /// </summary>
        StoreLocationLookupFilterDTO scanfilter = null;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public ScanStoreLocationLookUpViewModel()
        {
            
            _scanStoreLocationCommand = new DelegateCommand(ScanSelectedStoreLocationCommand, CanScanSelectedStoreLocation);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Like the scan command, this needs a selected row.
            _gridSelectCommand = new DelegateCommand(ScanSelectedStoreLocationCommand, CanScanSelectedStoreLocation);
            scanfilter = new StoreLocationLookupFilterDTO();
            _cancelCommand = new DelegateCommand(Cancel);
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
        }
        #endregion

        #region Properties

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public override string Title
        {
            get { return this._title; }

        }

        public ICommand ScanStoreLocationCommand
        {
            get
            {
                return this._scanStoreLocationCommand;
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
        /// Set whenever the search text changes and consumed by the next locate, so a changed query
        /// restarts at page 1.
        /// </summary>
        private bool _resetSearchToFirstPage;

        /// <summary>
        /// Stored on Filter, so Filter must exist whenever this is read or set; the setter also
        /// refreshes LocateRecordCommand.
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

        #endregion
        #region ICommands Methods

        /// <summary>
        /// Enabled only for search text of two or more characters on a non-null Filter.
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
        /// Throws when invoked while disabled, and resets PageNumber to 1 only after the text has
        /// changed.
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

        private bool CanScanSelectedStoreLocation()
        {
            return this.SelectedResult != null;
        }
        /// <summary>
        /// Goes back first, then publishes both the StoreLocation text and the row Id.
        /// </summary>
        private void ScanSelectedStoreLocationCommand()
        {
            if (!this.CanScanSelectedStoreLocation())
                throw new InvalidOperationException();
            
            GoBack();
            this.EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Publish(new StoreLocationLookupDTO() { StoreLocation = SelectedResult.StoreLocation, StoreLocationId = SelectedResult.Id });
        }

        /// <summary>
        /// A null payload signals a cancel to subscribers; it is published before GoBack.
        /// </summary>
        private void Cancel()
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Publish(null);
            GoBack();
        }

        #endregion

        #region Methods

        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<StoreLocationHeaderDTO>> callback)
        {
            // Copies both ids on every search, so the context's area and site constraints apply
            // whatever Filter currently holds. If scanfilter is null, Filter's own ids are sent as
            // they are.
            if (this.scanfilter != null) 
            { 
                this.Filter.AreaLocationId = this.scanfilter.AreaLocationId;
                this.Filter.SiteLocationId = this.scanfilter.SiteLocationId;
            }

            DataService.DispatchRequest<SearchStoreLocationLookupRequest,StoreLocationSearchResponse>(new SearchStoreLocationLookupRequest() { EntityFilter = this.Filter }, response => callback(response));
        }
        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        protected override void CreateDefaultFilter(System.Action<StoreLocationLookupFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            this._title = "Store Location Lookup";
            this.SearchText = string.Empty;
            this.IsFocused = true;
            // Unlike the stock lookup, this does not replace Filter; the context values reach
            // Filter only when a search is dispatched.
            this.scanfilter = navigationContext.NavigationService.Region.Context as StoreLocationLookupFilterDTO;
            RaisePropertyChanged(() => Title);
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }


        /// <summary>
        /// Both commands depend on SelectedResult, so their enablement is refreshed on each
        /// selection change.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            this._scanStoreLocationCommand.RaiseCanExecuteChanged();
            this._gridSelectCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
