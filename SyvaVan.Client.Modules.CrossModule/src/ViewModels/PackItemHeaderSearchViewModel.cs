/*
 * Lets the user search pack item headers by description text and hands the chosen header back to
 * whichever screen opened the search, through a CompositePresentationEvent of
 * PackItemHeaderHeaderDTO. Typing into SearchText updates the filter and arms a reset to page one,
 * and LocateRecordCommand runs the search. Each response is checked: no results raises a notice,
 * and a single result on the first page is selected automatically. Selecting a header, by command,
 * grid or that automatic path, navigates back and publishes the header. Cancelling publishes null
 * instead, but only if no header was selected since the view was navigated to.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IPackItemHeaderSearchViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class PackItemHeaderSearchViewModel : SearchResultsViewModel<PackItemHeaderFilterDTO, PackItemHeaderHeaderDTO>, IPackItemHeaderSearchViewModel
    {

        private DelegateCommand _selectHeaderCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _gridSelectCommand;

        /// <summary>
        /// Set when SearchText changes and cleared by LocateRecCommand, so the first search after
        /// new text starts from page 1, while searching again with unchanged text keeps the current
        /// page.
        /// </summary>
        private bool _resetSearchToFirstPage;
        private string _searchMessage;
        /// <summary>
        /// True from navigation until a header is selected. OnCancelButtonSelected publishes null
        /// only while it is still true, so a cancel that follows a selection does not send a
        /// second, empty result.
        /// </summary>
        private bool _cancelSelected;

        #region ctors

        [ImportingConstructor]
        public PackItemHeaderSearchViewModel(IEventAggregator eventAggregator)
        {
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _selectHeaderCommand = new DelegateCommand(SelectHeader, CanSelectHeader);
            // Has no CanExecute predicate, so the grid can invoke it at any time; SelectHeader
            // does its own null check and ignores the call when no row is selected.
            _gridSelectCommand = new DelegateCommand(SelectHeader);
        }

        #endregion

        #region Commands

        public ICommand SelectHeaderCommand { get { return _selectHeaderCommand; } }

        public ICommand LocateRecordCommand { get { return _locateRecordCommand; } }

        public ICommand GridSelectCommand { get { return _gridSelectCommand; } }

        #endregion

        #region Public Properties        

        public override string Title { get { return "Search Results"; } }

        /// <summary>
        /// Backed by Filter.Description, so the typed text is the filter sent with the next search
        /// request.
        /// </summary>
        public string SearchText
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => SearchText);
                    // The text length decides whether LocateRecordCommand may run, so its enabled
                    // state is re-evaluated on every change.
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        public string SearchMessage
        {
            get { return _searchMessage; }
            set
            {
                if (_searchMessage != value)
                {
                    _searchMessage = value;
                    RaisePropertyChanged(() => SearchMessage);
                }
            }
        }

        #endregion

        #region Private Methods

        #region SelectHeader functions

        private bool CanSelectHeader() { return (SelectedResult != null); }

        private void SelectHeader()
        {
            if (SelectedResult != null)
            {
                _cancelSelected = false;
                // Navigation back happens before the header is published to the listening screen.
                GoBack();
                EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Publish(SelectedResult);
            }
        }

        #endregion

        #region LocateRec functions

        private bool CanLocateRecord()
        {
            // At least two characters are needed: "a" gives false and "ab" gives true. A null
            // Filter or Description also gives false.
            if (Filter != null && Filter.Description != null && (Filter.Description.Length > 1))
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

        private void CheckResults()
        {
            if (Results == null || Results.Count == 0 )
            {
                RaiseNotificationRequest("Search", String.Format("The search of '{0}' could not find any headers that included that text", Filter.Description));
            }
            else
            {
                // Exactly one hit with PageNumber at most 1 is taken as the answer: it is selected
                // and SelectHeader runs at once, so the user returns without clicking. A single
                // row on page 2 or later is left for the user to pick.
                if (Results.Count == 1 && Filter.PageNumber <= 1)
                {
                    SelectedResult = Results.First();
                    SelectHeader();
                }
            }
        }

        #endregion

        /// <summary>
        /// Overridden to answer false; in this class a search is started through
        /// LocateRecordCommand.
        /// </summary>
        public override bool PerformInitialSearch { get { return false; } }


        #region Overriden methods

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Different search text based upon which function called the search
            string calledBy = GetValueFromContext("FromFunction");
            // A missing or unrecognised FromFunction value falls through to the default message.
            switch (calledBy)
            {
                case "InventoryDetailAdd":
                    SearchMessage = "Enter description to find Header and add to the Item contents";
                    break;
                case "InventoryDetailEdit":
                    SearchMessage = "Enter description to find Header to replace the existing one";
                    break;
                case "InventoryManagement":
                    SearchMessage = "Enter description to find Header to add to the selected Items";
                    break;
                default:
                    SearchMessage = "Enter description to seach Header by";
                    break;
            }            
            // Re-armed on every navigation, so a cancel on this visit notifies the caller with
            // null.
            _cancelSelected = true;
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<PackItemHeaderHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchPackItemHeaderUsedRequest, SearchPackItemHeaderUsedResponse>(new SearchPackItemHeaderUsedRequest { EntityFilter = Filter }, response =>
            {
                callback(response);
                // Runs after the base callback, so it inspects Results once the callback has
                // handled the new response.
                CheckResults();
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // SelectHeaderCommand's enabled state follows SelectedResult, so it is re-queried
            // whenever the selection changes.
            _selectHeaderCommand.RaiseCanExecuteChanged();
        }

        protected override void OnCancelButtonSelected()
        {
            base.OnCancelButtonSelected();

            if (_cancelSelected)
            {
                // Inform the page that invoked this search
                EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Publish(null);
            }
        }

        #endregion

    }
}
