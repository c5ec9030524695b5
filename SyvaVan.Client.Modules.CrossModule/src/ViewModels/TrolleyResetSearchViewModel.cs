/*
 * Lets the user find trolleys by search text and reset a chosen one to empty, clearing its locks
 * after a server check and a user confirmation. Search works like this: SearchText fills
 * Filter.SearchText, LocateRecordCommand calls Search, and DispatchSearchRequest sends a
 * SearchTrolleyResetRequest. Its response goes to the base callback and is then checked by
 * NoSearchResults. Selecting a row sends a ResetTrolleyCheckRequest and shows the trolley's
 * content count and locks. On confirmation a ResetTrolleyToEmptyRequest follows, and the search is
 * repeated once the success notice is dismissed. The default filter is limited to the user's
 * default site location, with IsEmptyByContent set.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Despatch;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(ITrolleyResetSearchViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TrolleyResetSearchViewModel : SearchResultsViewModel<TrolleyFilterDTO, TrolleyResetDTO>, ITrolleyResetSearchViewModel, INavigationAware
    {

        private DelegateCommand _selectTrolleyCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _gridSelectCommand;
        TrolleyFilterDTO scanfilter;

        private bool _isFocused;
        /// <summary>
        /// Set when SearchText changes and cleared by LocateRecCommand, so a search on new text
        /// always starts from page 1 rather than the page last viewed.
        /// </summary>
        private bool _resetSearchToFirstPage;

        #region ctors

        [ImportingConstructor]
        public TrolleyResetSearchViewModel()
        {
            _selectTrolleyCommand = new DelegateCommand(SelectTrolley, CanSelectTrolley);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Like the select command, this needs a selected row.
            _gridSelectCommand = new DelegateCommand(SelectTrolley, CanSelectTrolley);
            scanfilter = new TrolleyFilterDTO();
            _cancelCommand = new DelegateCommand(Cancel);
            // Raised by NoSearchResults after every search response, whether or not anything was
            // found.
            ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        #endregion

        #region trackers

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }


        #endregion

        #region Commands

        public System.Windows.Input.ICommand SelectTrolleyCommand { get { return _selectTrolleyCommand; } }

        public System.Windows.Input.ICommand LocateRecordCommand { get { return _locateRecordCommand; } }

        public System.Windows.Input.ICommand CancelCommand { get { return _cancelCommand; } }

        public System.Windows.Input.ICommand GridSelectCommand { get { return _gridSelectCommand; } }

        #endregion

        #region Public Properties

        public override string Title { get { return "Search Results"; } }

        /// <summary>
        /// Passes through AuthorizationService.IsMultiSite for the view to bind to.
        /// </summary>
        public bool IsMultiSite { get { return AuthorizationService.IsMultiSite; } }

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

        /// <summary>
        /// Set true on navigation and again when the user closes the no-results notice, so the view
        /// can return focus to the search input.
        /// </summary>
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

        #region Private Methods

        #region LocateRec functions

        private bool CanLocateRecord()
        {
            // Any text that is not blank enables the search, even a single character; null, empty
            // or whitespace-only text disables it.
            if (Filter != null && !string.IsNullOrWhiteSpace(Filter.SearchText))
            {
                return true;
            }

            return false;
        }

        private void LocateRecCommand()
        {
            // Guards direct calls that bypass the command's CanExecute check.
            if (CanLocateRecord() == false) { throw new InvalidOperationException(); }
            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            Search();
        }

        #endregion

        #region SelectTrolley functions

        private bool CanSelectTrolley() { return (SelectedResult != null); }

        private void SelectTrolley()
        {
            // Throws when no row is selected; both commands bound here use CanSelectTrolley as
            // their CanExecute, so they are disabled in that state.
            if (CanSelectTrolley() == false) { throw new InvalidOperationException(); }

            ResetTrolleyRequest();
        }

        private void ResetTrolleyRequest()
        {
            var request = new ResetTrolleyCheckRequest();
            // The trolley is identified by the selected row's Id; the reset itself is only sent
            // later, from the confirmation callback.
            request.TrolleyId = SelectedResult.Id;
            DataService.DispatchRequest<ResetTrolleyCheckRequest, TrolleyResetCheckResponse>(request, response =>
            {
                // With a content count of 3 and blank parent and lock names, the finished text
                // reads "Content Count: 3", "Current Location: None", "Workstation Locked To:
                // None" and "Transfer Location Locked To: None" on four lines.
                var message = "Content Count: " + response.Trolley.ContentCount.ToString() + Environment.NewLine;
                // Blank names are replaced on the response object itself before being appended, so
                // each line shows "None" rather than nothing.
                if (string.IsNullOrWhiteSpace(response.Trolley.ParentName))
                {
                    response.Trolley.ParentName = "None";
                }
                if (string.IsNullOrWhiteSpace(response.Trolley.LockedWorkstationName))
                {
                    response.Trolley.LockedWorkstationName = "None";
                }
                if (string.IsNullOrWhiteSpace(response.Trolley.LockedTransferLocationName))
                {
                    response.Trolley.LockedTransferLocationName = "None";
                }
                message += "Current Location: " + response.Trolley.ParentName + Environment.NewLine;
                message += "Workstation Locked To: " + response.Trolley.LockedWorkstationName + Environment.NewLine;
                message += "Transfer Location Locked To: " + response.Trolley.LockedTransferLocationName;
                // The same details are shown whether the check succeeded or not; success adds a
                // confirmation question, and failure adds a line saying the trolley cannot be
                // unlocked.
                if (response.IsSuccess)
                {                                                         
                    message += Environment.NewLine + Environment.NewLine + "Are you sure you want to set this trolley to empty and reset any locks?";
                    RaiseConfirmInteractionRequest("Confirm Trolley Reset", message, c =>
                    {                        
                        // Declining the confirmation sends nothing, and the trolley is left as it
                        // was.
                        if (c)
                        {
                            ResetTrolleyToEmpty();                            
                        }
                    });                    
                }
                else
                {
                    message += Environment.NewLine + Environment.NewLine + "This trolley cannot be unlocked presently";
                    RaiseNotificationRequest("Request Failure", message);
                }

            });
        }

        private void ResetTrolleyToEmpty()
        {
            var request = new ResetTrolleyToEmptyRequest();
            // Reads SelectedResult again when the reset is sent, after the user has confirmed.
            request.TrolleyId = SelectedResult.Id;
            DataService.DispatchRequest<ResetTrolleyToEmptyRequest, Common.Responses.EmptyResponse>(request, response =>
            {
                if (response.IsSuccess)
                {
                    // Search runs only after the success notice is closed, refreshing the list so
                    // it reflects the reset trolley.
                    RaiseNotificationRequest("Trolley Reset", "Trolley Has Been Reset", () => Search());
                }
                else
                {
                    // The server's FailureReason is shown unchanged as the message.
                    RaiseNotificationRequest("Request Failure", response.FailureReason);
                }
            });
        }

        #endregion

        #region Cancel functions
        private void Cancel()
        {
            // Leaves the search view through GoBack without sending any request.
            GoBack();
        }

        #endregion

        private void NoSearchResults()
        {
            // A null or empty result set counts as no results.
            if (Results == null || !Results.Any())
            {
                RaiseNotificationRequest("Search Results", string.Format("No items with search criteria {0} found in the correct position for this process", SearchText), () =>
                    {
                        IsFocused = true;
                    });
            }

            // Raised after every search response, with or without results, so anything bound to it
            // hears that each scan or search has been processed.
            ScannedCodeValidated.Raise(new Notification());
        }

        #endregion


        /// <summary>
        /// Overridden to answer false; in this class a search is started through
        /// LocateRecordCommand.
        /// </summary>
        public override bool PerformInitialSearch { get { return false; } }

        #region Overriden methods

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<TrolleyResetDTO>> callback)
        {
            DataService.DispatchRequest<SearchTrolleyResetRequest, TrolleyResetSearchResponse>(new SearchTrolleyResetRequest { EntityFilter = Filter }, response =>
            {
                callback(response);
                // Runs after the base callback, so it inspects Results once the callback has
                // handled the new response.
                NoSearchResults();
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clearing leftover text also arms the page-1 reset when the old text was not empty,
            // and disables LocateRecordCommand until new text is entered.
            SearchText = string.Empty;
            IsFocused = true;

            // The base call receives a wrapper that simply invokes the caller's callback.
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _selectTrolleyCommand.RaiseCanExecuteChanged();
            // Both commands share CanSelectTrolley, so each must be re-queried when the selection
            // changes.
            _gridSelectCommand.RaiseCanExecuteChanged();
        }

        protected override void CreateDefaultFilter(Action<TrolleyFilterDTO> callback)
        {
            // The base default runs first, and then the site location and the IsEmptyByContent
            // flag are set on Filter.
            base.CreateDefaultFilter(callback);

            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            Filter.IsEmptyByContent = true;
        }

        #endregion


    }
}
