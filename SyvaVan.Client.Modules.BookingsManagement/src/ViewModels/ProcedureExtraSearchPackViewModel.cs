/*
 * Backs a pack search screen used to choose packs as procedure extras. The user types quick-find
 * text, and the locate command runs a search that excludes the pack ids passed in through
 * navigation. Selected results, one by double click or several through the select command, are
 * mapped to ProcedureExtraPackDTO items. They are published through PackProcedureExtraSearchEvent,
 * and then the view navigates back. A flag shared by SearchText and the locate command sends the
 * first search after any text change to page one. No search runs on arrival.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using System.ComponentModel.Composition;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IProcedureExtraSearchPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ProcedureExtraSearchPackViewModel :
        SearchResultsViewModel<LocatePackFilterDTO, LocatePackResultDTO>,
        IProcedureExtraSearchPackViewModel
    {
        #region Fields

        private readonly DelegateCommand _selectPackCommand;
        private readonly DelegateCommand _doubleClickCommand;
        private readonly DelegateCommand _locateRecordCommand;
        /// <summary>
        /// Set whenever the search text changes and cleared by the next locate. Only the first
        /// search after an edit resets the page; later paging keeps its page number.
        /// </summary>
        private bool _resetSearchToFirstPage;
        /// <summary>
        /// Ids read from the navigation context on arrival. They are copied into the filter's
        /// exclusion list on each search, so those packs do not appear in the results.
        /// </summary>
        private IList<Guid> _existingPackIds;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public ProcedureExtraSearchPackViewModel(IEventAggregator eventAggregator)
        {
            // Locate needs at least two characters of search text; the double click command has no
            // can-execute check and ignores the click when nothing is selected.
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Select is enabled only while at least one result is selected;
            // OnSelectedResultChanged refreshes this state.
            _selectPackCommand = new DelegateCommand(SelectPack, CanSelectPack);
            _doubleClickCommand = new DelegateCommand(SelectSinglePack);
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        #endregion

        #region ISearchResultsViewModel<PackSearchFilter, PackSearchResult> Members

        public override string Title
        {
            get { return "Search Results"; }
        }

        public ICommand DoubleClickCommand
        {
            get { return _doubleClickCommand; }
        }

        public ICommand SelectPackCommand
        {
            get { return _selectPackCommand; }
        }

        public bool IsMultiSite
        {
            get
            {
                // Read on every access; DispatchSearchRequest copies it into the filter for each
                // search.
                return AuthorizationService.IsMultiSite;
            }
        }

        public string SearchText
        {
            // Reads and writes the filter's QuickFind directly, so the filter must exist before
            // this property is used.
            get { return Filter.QuickFind; }
            set
            {
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    // Re-evaluates the minimum text length for locate each time the text changes.
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion

        #region Methods

        public bool CanSelectPack()
        {
            // A null selection or an empty one disables selecting.
            return SelectedResults != null
                && SelectedResults.Count() > 0;
        }

        private void SelectPack()
        {
            if (!CanSelectPack())
            {
                // Guards direct calls that bypass the command's can-execute check.
                throw new InvalidOperationException();
            }

            SelectPackPublish(SelectedResults.ToList());
        }

        private void SelectSinglePack()
        {
            if (SelectedResult == null || !CanSelectPack())
            {
                return;
            }
            // Only SelectedResult is published, even when several rows are selected.
            var packs = new List<LocatePackResultDTO>() { SelectedResult };
            SelectPackPublish(packs);
        }

        private void SelectPackPublish(IList<LocatePackResultDTO> packs)
        {
            if (!CanSelectPack())
            {
                // The selection is checked again, so publishing needs at least one selected row
                // even when a list is passed in.
                throw new InvalidOperationException();
            }
            IList<ProcedureExtraPackDTO> values = new List<ProcedureExtraPackDTO>();
            foreach (var i in packs)
            {
                // Maps the nested pack fields; UniqueCode becomes Code and DefaultTransferPoint
                // becomes TransferPoint.
                values.Add(new ProcedureExtraPackDTO
                {
                    Id = i.pack.PackId,
                    UserCode = i.pack.UserCode,
                    Code = i.pack.UniqueCode,
                    GIAI = i.pack.GIAI,
                    Description = i.pack.Description,
                    Type = i.pack.PackItemType,
                    Speciality = i.pack.Speciality,
                    TransferPoint = i.pack.DefaultTransferPoint
                }
                    );
            }
            // Subscribers receive the whole batch in one publish; GoBack then leaves this screen.
            this.EventAggregator.GetEvent<PackProcedureExtraSearchEvent>().Publish(values);
            this.GoBack();
        }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        #endregion

        #region ISearchViewModel<PackSearchFilter> Members

        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }
        #endregion

        #region Methods

        private bool CanLocateRecord()
        {
            // For example, "a" gives false and "ab" gives true; a null filter or null text gives
            // false.
            if (Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1)
                return true;
            else
                return false;
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            // Reset the Page Number after the search text changed, or else cant switch between pages in the search results.
            if (_resetSearchToFirstPage)
            {
                // Raising PageNumber keeps the bound pager in step with the reset filter.
                this.Filter.PageNumber = 1;
                this.RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }
            this.Search();
        }

        private void NoSearchResultMsg()
        {
            // Called from the search callback only when the response holds no entities. The
            // message quotes the current search text.
            if (Results == null || Results.Count == 0)
            {
                string _msg = string.Format("The search of '{0}' could not find any matching trackable items", Filter.QuickFind);
                RaiseNotificationRequest("Search", _msg);
            }
        }

        private void UpdateOffsitePositionDescription(IList<LocatePackResultDTO> packs)
        {
            foreach (var p in packs)
            {
                // Overwrites Position in place, so anything reading Position sees the off-site
                // description.
                p.pack.Position = p.pack.OffSitePositionDesc;
            }
        }
        #endregion

        #region Override ViewModelBase

        public override bool PerformInitialSearch
        {
            // Results appear only after the user enters text and runs locate.
            get { return false; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read before the base navigation runs, so the exclusions are ready for any search it
            // triggers.
            _existingPackIds = GetMultipleIdsFromContext(navigationContext);
            // Clearing the text disables locate until at least two characters are typed. When the
            // old text was not already empty, it also sets the page reset flag.
            this.SearchText = String.Empty;
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion

        #region Override SearchResultsViewModel

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LocatePackResultDTO>> callback)
        {
            if (Results != null)
            {
                Results.Clear();  //. Clear results before we start in case we are restoring filter from create pack. This removes confusion about what has been searched and what has not.
            }
            // A new list on each search, so exclusions never build up over repeated searches; it
            // stays empty when no ids came in.
            Filter.ExcludedPackIds = new List<Guid>();
            if (_existingPackIds != null)
            {
                Filter.ExcludedPackIds.AddRange(_existingPackIds);
            }
            // The site scope flags are refreshed from the authorization service on every search,
            // overriding whatever the filter held before.
            this.Filter.IsMultisite = IsMultiSite;
            this.Filter.IsSearchFromOffiteModule = AuthorizationService.IsOffsiteModule;
            this.DataService.DispatchRequest<LocatePackRequest, PackLocateResponse>(new LocatePackRequest
            {
                EntityFilter = this.Filter
            },
            response =>
            {
                // With zero entities, a message is shown and the callback is skipped; the results
                // stay cleared from the start of this method.
                if (response.Entities.Count == 0)
                {
                    NoSearchResultMsg();
                    return;
                }
                // Only in the off-site module are positions rewritten, and this happens before the
                // results are handed on.
                if (AuthorizationService.IsOffsiteModule)
                {
                    UpdateOffsitePositionDescription(response.Entities);
                }
                callback(response);
            }
            );
        }

        protected override void CreateDefaultFilter(Action<LocatePackFilterDTO> callback)
        {
            // Adjusts the base default filter before passing it on: it searches only the current
            // site but all transfer points.
            base.CreateDefaultFilter(filter =>
            {
                filter.ExcludeNvalneNixable = true;
                filter.SearchAllSites = false;
                filter.SearchAllTransferPoints = true;
                callback(filter);
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Keeps the select command's enabled state in step with the selection.
            _selectPackCommand.RaiseCanExecuteChanged();
        }
    }
    #endregion

}
