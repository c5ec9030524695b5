/*
 * Runs a pack quick-find search and opens the popup screen of the pack function named by the
 * navigation's SearchFunction parameter. No search runs on arrival, and the filter is cleared on
 * navigation. Editing SearchText marks the next Locate to restart at page 1. Each response goes to
 * the base class first and is then checked. No rows raises a notification, and a single row on the
 * first page is selected and opened at once. After that check a null pack header event is
 * published.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// The pack search the area screens open for a pack function (SearchFunction in the
    /// navigation); a single hit, or a picked row, opens that function's screen for the pack.
    /// </summary>
    [Export(typeof(IPackSearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackSearchResultViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IPackSearchResultViewModel
    {
        private readonly DelegateCommand _locateRecordCommand;
        private readonly DelegateCommand _selectPackCommand;
        /// <summary>
        /// Set by a changed SearchText and cleared by the next Locate, so a new text is searched
        /// from page 1 rather than from the page the old text had reached.
        /// </summary>
        private bool _resetSearchToFirstPage;
        /// <summary>
        /// Chooses which screen SelectPack opens. It is set only in OnNavigatedToView.
        /// </summary>
        private PackSearchFunctionTypeEnum _searchFunction;

        public PackSearchResultViewModel()
        {
            // Each command checks its predicate. SearchText and OnSelectedResultChanged raise
            // CanExecuteChanged so that bound buttons refresh.
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _selectPackCommand = new DelegateCommand(SelectPack, CanSelectPack);
        }

        public ICommand SelectPackCommand
        {
            get { return _selectPackCommand; }
        }

        public override string Title
        {
            get { return "Search Results"; }
        }

        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                // Only a real change notifies, refreshes Locate and flags the page reset, so
                // setting the same text again keeps the current page.
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        private bool CanSelectPack()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Closes the search, then opens the screen of the search function with the pack's id; a
        /// function no screen serves (NotSet) opens nothing.
        /// </summary>
        private void SelectPack()
        {
            // CheckResults also calls this directly, so the guard throws if no pack is selected on
            // any path.
            if (!CanSelectPack())
            {
                throw new InvalidOperationException();
            }

            GoBack();

            var uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());

            switch (_searchFunction)
            {
                case PackSearchFunctionTypeEnum.PackExtraProcess:
                    NavigateToView("PopupRegion", "PackExtraProcessView", uriQuery);
                    break;
                case PackSearchFunctionTypeEnum.PackExternalDeconSend:
                    // The send screen hands the lot on to the certificate it opens after saving.
                    uriQuery.Add("LotNumber", SelectedResult.Lot.ToString());
                    NavigateToView("PopupRegion", "ExternalDeconSendView", uriQuery);
                    break;
                case PackSearchFunctionTypeEnum.PackExternalDeconReturn:
                    NavigateToView("PopupRegion", "ExternalDeconReturnView", uriQuery);
                    break;
                case PackSearchFunctionTypeEnum.PackItemBatchAdd:
                    NavigateToView("PopupRegion", "PackItemBatchAddView", uriQuery);
                    break;
            }
        }

        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }

        private bool CanLocateRecord()
        {
            // Locate needs at least two characters. Null, "" and "A" disable it, and "AB" enables
            // it.
            return Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1;
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            // For example, if the operator is on page 3 and edits the text, this Locate sets
            // PageNumber to 1 and notifies the binding before searching.
            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            Search();
        }

        private void CheckResults()
        {
            // This runs after the base class has taken the response, so Results already holds the
            // new page.
            if (Results == null || Results.Count == 0)
            {
                RaiseNotificationRequest("Search", string.Format("The search of '{0}' could not find any items at the correct position", Filter.QuickFind));
            }
            else if (Results.Count == 1 && Filter.PageNumber <= 1)
            {
                SelectedResult = Results.First();
                SelectPack();
            }
        }

        /// <summary>
        /// The operator must enter text and press Locate before any search runs.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        public override bool ClearFilterOnNavigateToView
        {
            get { return true; }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            DataService.DispatchRequest(new SearchPackRequest { EntityFilter = Filter }, (PackSearchResponse response) =>
            {
                // The order matters: the base class stores the response before CheckResults reads
                // Results and possibly opens the pack.
                callback(response);
                CheckResults();
                EventAggregator.GetEvent<CompositePresentationEvent<PackHeaderDTO>>().Publish(null);
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Select becomes available or unavailable as the selection changes.
            _selectPackCommand.RaiseCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // An unknown or missing function leaves NotSet, for which a chosen pack opens nothing.
            Enum.TryParse(GetValueFromContext("SearchFunction"), out _searchFunction);
            base.OnNavigatedToView(navigationContext, callback);
        }
    }
}
