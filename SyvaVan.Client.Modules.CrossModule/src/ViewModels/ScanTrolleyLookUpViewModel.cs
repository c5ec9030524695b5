namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Despatch;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Despatch;
    using SyvaVan.Common.TransferObjects.Inventory;
    
    /// <summary>
    /// Lookup screen that searches trolleys by scanned text and publishes the chosen trolley
    /// through TrolleyScannedEvent for the calling screen.
    /// </summary>
    [Export(typeof(IScanTrolleyLookUpViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanTrolleyLookUpViewModel : SearchResultsViewModel<TrolleyFilterDTO, TrolleyHeaderDTO>, IScanTrolleyLookUpViewModel
    {

        private DelegateCommand _scanTrolleyCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _gridSelectCommand;

        /// <summary>
        /// Holds the filter DTO.
        /// </summary>
        private TrolleyFilterDTO scanfilter;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanTrolleyLookUpViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public ScanTrolleyLookUpViewModel()
        {
            this._scanTrolleyCommand = new DelegateCommand(this.ScanSelectedTrolleyCommand, this.CanScanSelectedTrolley);
            this._locateRecordCommand = new DelegateCommand(this.LocateRecCommand, this.CanLocateRecord);
            // Selecting from the grid uses the same handler and can-execute check.
            this._gridSelectCommand = new DelegateCommand(this.ScanSelectedTrolleyCommand, this.CanScanSelectedTrolley);
            this.scanfilter = new TrolleyFilterDTO();
            this._cancelCommand = new DelegateCommand(this.Cancel);

            this.ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        #endregion Constructors

        /// <summary>
        /// The scanned code validated interaction request.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// Gets the scan trolley command.
        /// </summary>
        public ICommand ScanTrolleyCommand
        {
            get { return this._scanTrolleyCommand; }
        }


        /// <summary>
        /// Gets the command for locating records.
        /// </summary>
        public ICommand LocateRecordCommand
        {
            get { return this._locateRecordCommand; }
        }

        /// <summary>
        /// Gets the Cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return this._cancelCommand; }
        }

        /// <summary>
        /// Gets grid select command.
        /// </summary>
        public ICommand GridSelectCommand
        {
            get { return this._gridSelectCommand; }
        }


        /// <summary>
        /// Gets the title.
        /// </summary>
        public override string Title
        {
            get { return "Search Results"; }
        }

        /// <summary>
        /// Gets a value indicating whether this is a multi-site operation.
        /// </summary>
        public bool IsMultiSite
        {
            get { return this.AuthorizationService.IsMultiSite; }
        }

        /// <summary>
        /// Gets or sets the search text.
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

                    this.RaisePropertyChanged(() => this.SearchText);

                    this._locateRecordCommand.RaiseCanExecuteChanged();
                    this._resetSearchToFirstPage = true;
                }
            }
        }

        private bool _isFocused;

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

        #region Private Methods

        /// <summary>
        /// Determines whether can locate record.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanLocateRecord()
        {
            // Unlike the non-conformance search, any non-blank text is enough, including a single
            // character.
            if (this.Filter != null && !string.IsNullOrWhiteSpace(this.Filter.SearchText))
            {
                return true;
            }
            return false;
        }

        private bool _resetSearchToFirstPage;
        /// <summary>
        /// The locate command.
        /// </summary>
        private void LocateRecCommand()
        {
            if (!this.CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            if (this._resetSearchToFirstPage)
            {
                this.Filter.PageNumber = 1;
                this.RaisePropertyChanged(() => this.PageNumber);
                this._resetSearchToFirstPage = false;
            }

            this.Search();
        }

        /// <summary>
        /// Determine can scan the selected trolley.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanScanSelectedTrolley()
        {
            return this.SelectedResult != null;
        }

        /// <summary>
        /// Publishes the selected trolley as the scanned trolley.
        /// </summary>
        private void ScanSelectedTrolleyCommand()
        {
            if (this.CanScanSelectedTrolley() != true)
            {
                throw new InvalidOperationException();
            }

            var sealedcrate = new ScanPackLookUpResultDTO
            {
                Id = this.SelectedResult.Id,
                UniqueCode = this.SelectedResult.UniqueCode,
            };
            // Navigation back happens before publishing, so the calling screen is active when it
            // receives the trolley.
            this.GoBack();

            EventAggregator.GetEvent<TrolleyScannedEvent>().Publish(sealedcrate);
        }

        private void Cancel()
        {
            this.GoBack();
            // Publishing null tells the calling screen that no trolley was chosen.
            EventAggregator.GetEvent<TrolleyScannedEvent>().Publish(null);
        }

        private void NoSearchResults()
        {
            if (this.Results == null || !this.Results.Any())
            {
                // The notification's callback puts focus back on the search box so the next scan
                // can be entered straight away.
                base.RaiseNotificationRequest("Search Results", String.Format("No items with search criteria {0} found in the correct position for this process", this.SearchText), new Action(() => { this.IsFocused = true; }));
            }

            // Raised whether or not results were found.
            ScannedCodeValidated.Raise(new Notification());
        }

        /// <summary>
        /// Gets a value as whether search should be performed initially when the view is open.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
               // Searching waits for a scan, since the search text is cleared on arrival.
               return false;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Dispatches the search request.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<TrolleyHeaderDTO>> callback)
        {


            this.DataService.DispatchRequest<SearchTrolleyRequest, Common.Responses.Despatch.TrolleySearchResponse>(
               new SearchTrolleyRequest { EntityFilter = this.Filter },
               response =>
               {
                   callback(response);
                   this.NoSearchResults();
               });

        }
   
        /// <summary>
        /// Called when the view is navigated to.
        /// </summary>
        /// <param name="navigationContext">
        /// The navigation context.
        /// </param>
        /// <param name="callback">
        /// The callback.
        /// </param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this.SearchText = string.Empty;            
            this.IsFocused = true;
            // The filter comes from the region context set by the caller; if that is not a
            // TrolleyFilterDTO this gives null.
            this.scanfilter = navigationContext.NavigationService.Region.Context as TrolleyFilterDTO;
            // The search text is cleared before the filter is replaced, so the clear is written to
            // the filter held before navigation, not to the caller's filter.
            this.Filter = this.scanfilter;
            base.OnNavigatedToView(navigationContext, () => { callback(); });
        }

        /// <summary>
        /// Called when [selected result changed].
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            this._scanTrolleyCommand.RaiseCanExecuteChanged();
            this._gridSelectCommand.RaiseCanExecuteChanged();
        }


        #endregion Protected Methods

    }
}
