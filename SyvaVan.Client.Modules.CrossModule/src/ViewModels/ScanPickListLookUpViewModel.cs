/*
 * A lookup screen for finding a pick list (a stock issue header) by its unique code and handing
 * the chosen one back to the screen that opened it. On navigation it clears the search text, asks
 * for focus, and takes an extra filter from the region context. Every search copies that filter's
 * status list, locations and received flag onto the user's Filter before sending a pick list
 * lookup request. Choosing a row with the scan or grid command navigates back, then publishes a
 * new header that carries only the selected unique code. Cancel publishes null, then navigates
 * back.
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
using SyvaVan.Common.Enums;
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// ViewModel for the ScanPickListLookUpView.
    /// </summary>
    [Export(typeof(IScanPickListLookUpViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanPickListLookUpViewModel :
        SearchResultsViewModel<StockIssueFilterDTO, StockIssueHeaderDTO>,
        IScanPickListLookUpViewModel
    {
        #region Fields
        /// <summary>
        /// Enabled only while a row is selected; OnSelectedResultChanged re-evaluates it.
        /// </summary>
        private readonly DelegateCommand _scanPickListCommand;
        private readonly DelegateCommand _locateRecordCommand;
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _gridSelectCommand;
        private bool _isFocused;
        /// <summary>
        /// Starts as an empty filter and is replaced on navigation by the region context, which may
        /// make it null; while null, PerformInitialSearch is false and searches add no extra
        /// constraints.
        /// </summary>
        private StockIssueFilterDTO scanfilter;
        /// <summary>
        /// Set when the search code changes and cleared by the next locate, so a new code starts on
        /// page one while paging with the same code keeps the current page.
        /// </summary>
        private bool _resetSearchToFirstPage;
        #endregion

        #region Constructors

        [ImportingConstructor]
        public ScanPickListLookUpViewModel()
        {
            _scanPickListCommand = new DelegateCommand(ScanSelectedPickListCommand, CanScanSelectedPickList);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Like the scan command, this needs a selected row.
            _gridSelectCommand = new DelegateCommand(ScanSelectedPickListCommand, CanScanSelectedPickList);
            // A non-null value here makes PerformInitialSearch true until navigation replaces it.
            scanfilter = new StockIssueFilterDTO();
            _cancelCommand = new DelegateCommand(Cancel);
            ScannedCodeValidated = new InteractionRequest<Notification>();

        }

        #endregion

        #region Properties

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public override string Title
        {
            get { return "Pick List Lookup"; }
        }
        /// <summary>
        /// Gets the command for selecting the pick list.
        /// </summary>
        public ICommand ScanPickListCommand
        {
            get { return _scanPickListCommand; }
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
        /// Reads and writes Filter.UniqueCode directly; only a real change raises notification,
        /// re-evaluates the locate command and flags the page reset.
        /// </summary>
        public string SearchText
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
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
        /// <summary>
        /// At least two characters are needed: "A" keeps locate disabled, "AB" enables it; a null
        /// Filter or code also disables it.
        /// </summary>
        private bool CanLocateRecord()
        {
            if (Filter != null && Filter.UniqueCode != null && Filter.UniqueCode.Length > 1)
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
        private bool CanScanSelectedPickList()
        {
            return SelectedResult != null;

        }

        private void ScanSelectedPickListCommand()
        {
            if (!CanScanSelectedPickList())
            {
                throw new InvalidOperationException();
            }
            // Navigation back happens before the publish, so subscribers receive the code after
            // this view has been left.
            GoBack();
            // Only UniqueCode is copied into a fresh header; subscribers get none of the selected
            // row's other fields.
            EventAggregator.GetEvent<CompositePresentationEvent<StockIssueHeaderDTO>>()
                .Publish(new StockIssueHeaderDTO() { UniqueCode = SelectedResult.UniqueCode });
        }

        private void Cancel()
        {
            // A null payload tells subscribers that no pick list was chosen.
            EventAggregator.GetEvent<CompositePresentationEvent<StockIssueHeaderDTO>>().Publish(null);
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
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<StockIssueHeaderDTO>> callback)
        {
            if (scanfilter != null)
            {
                // These values overwrite the user's Filter on every search, while UniqueCode and
                // the page number are left as they are.
                Filter.StatusList = scanfilter.StatusList ;
                Filter.FromLocationId = scanfilter.FromLocationId;
                Filter.ToLocationId = scanfilter.ToLocationId;
                Filter.ExcludeReceived = scanfilter.ExcludeReceived;
            }
            DataService.DispatchRequest<SearchPickListLookupRequest, PickListSearchResponse>(new SearchPickListLookupRequest { EntityFilter = Filter },
                                response => callback(response));
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clearing a previous code flags the page reset and disables locate until two
            // characters are typed.
            SearchText = string.Empty;
            IsFocused = true;
            // The "as" cast yields null when the context is missing or of another type, which
            // turns off the initial search and the copied constraints.
            scanfilter = navigationContext.NavigationService.Region.Context as StockIssueFilterDTO;
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Both commands share the same selected-row check, so both must refresh.
            _scanPickListCommand.RaiseCanExecuteChanged();
            _gridSelectCommand.RaiseCanExecuteChanged();
        }
        #endregion

    }
}
