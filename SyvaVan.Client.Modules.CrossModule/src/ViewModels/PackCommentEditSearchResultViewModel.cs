/*
 * Lets the user find a pack and open its comment editor. The quick-find text and two flags write
 * into the shared Filter. Each change re-checks the locate command and marks the next search to
 * start on page 1. Locating runs Search, whose response goes to the base callback and then to
 * CheckResults. CheckResults reports an empty result, or, on a single hit on the first page,
 * selects it and opens the editor at once. Editing goes back from this view and then opens
 * PackCommentEditView in PopupRegion with the pack id.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IPackCommentEditSearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackCommentEditSearchResultViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IPackCommentEditSearchResultViewModel
    {
        /// <summary>
        /// CanExecute of this command reads the quick-find text and _filterChanged, so every setter
        /// that changes them raises RaiseCanExecuteChanged.
        /// </summary>
        private readonly DelegateCommand _locateRecordCommand;
        /// <summary>
        /// Set by any filter change and cleared by LocateRecCommand, so a changed query starts from
        /// page 1 instead of keeping the page number of the previous search.
        /// </summary>
        private bool _resetSearchToFirstPage;
        private DelegateCommand _editCommentCommand;
        public PackCommentEditSearchResultViewModel()
        {
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _editCommentCommand = new DelegateCommand(EditComment, CanEditComment);
        }

        public override string Title
        {
            get { return "Search Results"; }
        }

        public bool IsMultiSite { get { return this.AuthorizationService.IsMultiSite; } }

        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                // An unchanged value does nothing, so retyping the same text neither notifies nor
                // forces a page reset.
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        /// <summary>
        /// Once either flag has been changed, locating stays enabled even with short quick-find
        /// text; nothing here sets it back to false.
        /// </summary>
        private bool _filterChanged = false;
        public bool ExcludeNvalneNixable
        {
            get
            {
                return Filter.ExcludeNvalneNixable.GetValueOrDefault();
            }
            set
            {
                if (Filter.ExcludeNvalneNixable != null)
                {
                    _filterChanged = true;
                    Filter.ExcludeNvalneNixable = value;
                    RaisePropertyChanged(() => ExcludeNvalneNixable);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        public bool SearchAllSites
        {
            get
            {
                return Filter.SearchAllSites.GetValueOrDefault();
            }
            set
            {
                if (Filter.SearchAllSites != null)
                {
                    _filterChanged = true;
                    Filter.SearchAllSites = value;
                    RaisePropertyChanged(() => SearchAllSites);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        public ICommand EditCommentCommand
        {
            get { return _editCommentCommand; }
        }
        /// <summary>
        /// Enabled only while a row is selected; OnSelectedResultChanged refreshes it.
        /// </summary>
        private bool CanEditComment()
        {
            return SelectedResult != null;
        }
        private void EditComment()
        {
            // Checked again because CheckResults calls EditComment directly, bypassing the
            // command.
            if (!CanEditComment())
            {
                throw new InvalidOperationException();
            }
            GoBack();
            var navigationParameters = new UriQuery();
            // The id goes as a string under the key "id" in the navigation query.
            navigationParameters.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "PackCommentEditView", navigationParameters, null);
        }

        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }

        private bool CanLocateRecord()
        {
            // For example, "A" (length 1) allows a search only after a flag change, while "AB"
            // always allows one.
            return ((Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1) || _filterChanged == true);
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            // For example, on page 3 a new quick-find text sets the flag, so PageNumber becomes 1
            // before Search, while paging with an unchanged filter keeps its page.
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
            if (Results == null || Results.Count == 0)
            {
                // The message quotes only the quick-find text, even when the flags drove the
                // search.
                RaiseNotificationRequest("Search", string.Format("The search of '{0}' could not find any items at the correct position", Filter.QuickFind));
                return;
            }
            else
            {
                // A single row on a later page is only the tail of a larger result, so it is left
                // for the user to pick.
                if (Results.Count == 1 && Filter.PageNumber <= 1)
                {
                    SelectedResult = Results.First();
                    EditComment();
                }
            }
        }

        /// <summary>
        /// Results appear only after the user runs the locate command.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            DataService.DispatchRequest(new SearchPackRequest { EntityFilter = Filter }, (PackSearchResponse response) =>
            {
                // The base callback runs first so that Results is filled before CheckResults reads
                // it; the event is then published with a null payload.
                callback(response);
                CheckResults();
                EventAggregator.GetEvent<CompositePresentationEvent<PackHeaderDTO>>().Publish(null);
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _editCommentCommand.RaiseCanExecuteChanged();
        }

        protected override void CreateDefaultFilter(Action<PackFilterDTO> callback)
        {
            // Flags are given false values here, not left null, because the ExcludeNvalneNixable
            // and SearchAllSites setters ignore a null flag.
            base.CreateDefaultFilter((PackFilterDTO filter) =>
            {
                filter.ExcludeNvalneNixable = false;
                filter.SearchAllSites = false;
                // These two settings are fixed here, since no property of this class exposes them.
                filter.QuickFindCheckForLotNumber = true;
                filter.IsTemplate = false;

                callback(filter);
            });
        }
    }
}
