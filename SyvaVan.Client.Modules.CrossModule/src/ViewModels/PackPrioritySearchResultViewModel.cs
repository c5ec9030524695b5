/*
 * Lets the user find packs to give a priority to or take one from, then passes the chosen packs
 * on. Navigation supplies the target priority and an optional caller mode. DispatchSearchRequest
 * narrows each search to packs that can move to that priority and leaves out packs the caller
 * already holds. CheckResults either reports that nothing was found or, with a single hit on the
 * first page, selects it and runs SetPriority. SetPriority then asks to clear priorities,
 * publishes the selected ids to the caller, or opens the priority-add popup with the ids in the
 * query; cancelling in publish mode sends null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Windows;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; with KeepAlive false the view is removed from its
    /// region when deactivated.
    /// </summary>
    [Export(typeof(IPackPrioritySearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    class PackPrioritySearchResultViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IPackPrioritySearchResultViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public PackPrioritySearchResultViewModel(IEventAggregator eventAggregator)
        {
            // Locate becomes available once the quick-find text or the site scope qualifies; see
            // CanLocateRecord.
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);

            _setPriorityCommand = new DelegateCommand(SetPriority, CanSetPriority);
            // The grid command shares the set priority command's check, so it needs a selection.
            _gridSelectCommand = new DelegateCommand(SetPriority, CanSetPriority);
        }

        #endregion

        #region Properties

        #region Title
        public override string Title
        {
            get { return "Priority Search Results"; }
        }
        #endregion

        #region IsMultiSite
        /// <summary>
        /// Read from the authorization service on each get; no change notification is raised here.
        /// </summary>
        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }
        #endregion

        #region Commands

        #region SetPriorityCommand
        private DelegateCommand _setPriorityCommand;
        public ICommand SetPriorityCommand
        {
            get { return _setPriorityCommand; }
        }
        #endregion

        #region GridSelectCommand
        private DelegateCommand _gridSelectCommand;
        public ICommand GridSelectCommand
        {
            get { return _gridSelectCommand; }
        }
        #endregion

        #endregion

        #region SearchText
        /// <summary>
        /// Set whenever the quick-find text or the site scope changes, so the next locate restarts
        /// at page 1 instead of keeping the current page.
        /// </summary>
        private bool _resetSearchToFirstPage;
        /// <summary>
        /// Set by a SearchAllSites change; it enables locating even when the quick-find text is
        /// shorter than two characters.
        /// </summary>
        private bool _filterChanged;
        /// <summary>
        /// Target priority parsed from navigation; it decides both the search filter and what
        /// SetPriority does.
        /// </summary>
        private PackPriorityEnum _priorityType;
        /// <summary>
        /// True in PriorityAddScanCode or PriorityAddLocate mode; results are then published to the
        /// caller instead of opening the add popup.
        /// </summary>
        private bool _publishSelection;
        /// <summary>
        /// Pack ids the caller already has, which are excluded from searches; empty when the mode
        /// supplies none.
        /// </summary>
        private IList<Guid> _existingPackIds;
        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                // Assigning the same text does nothing, so the page reset and the command refresh
                // happen only on real edits.
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;

                    RaisePropertyChanged(() => SearchText);
                    // Text length feeds CanLocateRecord, so the locate command is re-evaluated.
                    _locateRecordCommand.RaiseCanExecuteChanged();

                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion

        #region SearchAllSites
        public bool SearchAllSites
        {
            get { return Filter.SearchAllSites.GetValueOrDefault(); }
            set
            {
                // Changes are ignored while the filter holds null; CreateDefaultFilter sets the
                // value to false, so the setter works on a default filter.
                if (Filter.SearchAllSites.HasValue)
                {
                    _filterChanged = true;

                    Filter.SearchAllSites = (value);

                    RaisePropertyChanged(() => SearchAllSites);

                    _locateRecordCommand.RaiseCanExecuteChanged();

                    _resetSearchToFirstPage = true;
                }
            }
        }

        #endregion

        #region Search

        private void RemovePriority()
        {
            // Clearing happens only after the user confirms; if they decline, the priorities and
            // the view are left unchanged.
            RaiseConfirmInteractionRequest("Remove Priority", "Please confirm you want to remove the priority from the selected Item(s)", c =>
            {
                if (c)
                {
                    RemovePriorityConfirmed();
                }

            });

        }

        private void RemovePriorityConfirmed()
        {
            // The save request carries priority None with the PackId of each selected header.
            var priorityDto = new PackPriorityFullDTO
            {
                PriorityType = PackPriorityEnum.None,
                PackIds = new List<Guid>()
            };

            foreach (var header in SelectedResults)
            {
                priorityDto.PackIds.Add(header.PackId);
            }

            // The view goes back once the save response arrives; the response content is not
            // inspected.
            DataService.DispatchRequest<SavePackPriorityRequest, PackPriorityResponse>(new SavePackPriorityRequest { Entity = priorityDto }, response =>
            {
                GoBack();
            });
        }

        /// <summary>
        /// Both the set-priority command and the grid command use this check, so both stay disabled
        /// until a row is selected.
        /// </summary>
        private bool CanSetPriority()
        {
            return SelectedResult != null;
        }

        private void SetPriority()
        {
            // Also reached from CheckResults after it assigns SelectedResult, so the guard holds
            // on that path too.
            if (!CanSetPriority())
                throw new InvalidOperationException();

            // With target None, the selected packs lose their priority after confirmation, and
            // nothing is published or navigated.
            if (_priorityType == PackPriorityEnum.None)
            {
                RemovePriority();
                return;
            }

            // Both remaining paths first leave this view.
            GoBack();

            // In caller mode, the Id of each selected header goes back through
            // PackPrioritySearchEvent; if SelectedResults is null, an empty list is sent.
            if (_publishSelection)
            {
                List<Guid> autoComplete = new List<Guid>();
                if (SelectedResults != null)
                {
                    foreach (var header in SelectedResults)
                    {
                        autoComplete.Add(header.Id);
                    }
                }

                EventAggregator.GetEvent<PackPrioritySearchEvent>().Publish(autoComplete);
                return;
            }

            // Example: one selected row gives PriorityType, DataInContext=False and a single id;
            // three rows give DataInContext=True and three id entries.
            var context = new UriQuery {{"PriorityType", _priorityType.ToString()}};
            if (SelectedResults !=null && SelectedResults.Count() == 1)
            {
                context.Add("DataInContext", false.ToString());
                context.Add("id", SelectedResult.Id.ToString());
            }
            else
            {
                context.Add("DataInContext", true.ToString());
                foreach (var header in SelectedResults)
                {
                    context.Add("id", header.Id.ToString());
                }
            }

            NavigateToView("PopupRegion", "PackPriorityAddView", context);
        }


        #endregion

        #region Locate Record

        #region LocateRecordCommand
        private DelegateCommand _locateRecordCommand;
        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }
        #endregion

        /// <summary>
        /// Example: QuickFind "a" with no site-scope change gives false; "ab" gives true.
        /// </summary>
        private bool CanLocateRecord()
        {
            if ((Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1) || _filterChanged)
            {
                return true;
            }

            return false;
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
                throw new InvalidOperationException();

            // Edits since the last locate restart paging at page 1 and tell the view that the page
            // number changed.
            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }

            // Every locate searches only packs that are not loaned out, whatever the filter held
            // before.
            Filter.IsLoanedOut = false;

            Search();
        }

        /// <summary>
        /// Runs after each search response.
        /// </summary>
        private void CheckResults()
        {


            if (Results == null || Results.Count == 0)
            {

                // Once the user acknowledges the empty result, the view goes back.
                RaiseNotificationRequest("Search", "The search of '" + Filter.QuickFind + "' could not find any items at the correct position", () =>
                {
                    GoBack();
                });

            }
            else
            {
                // A single hit on page 1 (or an unset page 0) is taken as the choice and processed
                // at once; a lone result on page 2 still waits for the user.
                if (Results.Count == 1 && Filter.PageNumber <= 1)
                {
                    SelectedResult = Results.First();
                    SetPriority();
                }
            }


        }

        /// <summary>
        /// Maps the target priority to the current priorities eligible for it. None searches
        /// Emergency and UrgentTheatre packs, Emergency searches unprioritised packs, and
        /// UrgentTheatre searches None and Emergency packs; any other value leaves PackPriorities
        /// as it was.
        /// </summary>
        private void SetFilterPriority()
        {
            switch (_priorityType)
            {
                case PackPriorityEnum.None:
                    Filter.PackPriorities = new List<PackPriorityEnum> { PackPriorityEnum.Emergency, PackPriorityEnum.UrgentTheatre };
                    break;
                case PackPriorityEnum.Emergency:
                    Filter.PackPriorities = new List<PackPriorityEnum> { PackPriorityEnum.None };
                    break;
                case PackPriorityEnum.UrgentTheatre:
                    Filter.PackPriorities = new List<PackPriorityEnum> { PackPriorityEnum.None, PackPriorityEnum.Emergency };
                    break;
            }
        }

        #endregion
        #endregion

        #region Methods



        protected override void OnSelectedResultChanged()
        {

            base.OnSelectedResultChanged();

            // Selection drives CanSetPriority, so both commands that share it are refreshed.
            _setPriorityCommand.RaiseCanExecuteChanged();
            _gridSelectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// No search runs on arrival; results come from the region context or from a later locate.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Mode state is reset first, so a plain navigation does not inherit publishing or
            // exclusions.
            _publishSelection = false;
            _existingPackIds = new List<Guid>();

            SearchText = string.Empty;

            var fromFunction = GetValueFromContext("FromFunction");
            switch (fromFunction)
            {
                // Scan-code mode also pre-fills the quick-find text with the prompt passed in.
                case "PriorityAddScanCode":
                    _publishSelection = true;
                    SearchText = GetValueFromContext("QuickFindPrompt");
                    _existingPackIds = GetMultipleIdsFromContext(navigationContext);
                    break;

                case "PriorityAddLocate":
                    _publishSelection = true;
                    _existingPackIds = GetMultipleIdsFromContext(navigationContext);
                    break;
            }

            var priorityType = GetValueFromContext("PriorityType");
            // A missing or unrecognised PriorityType makes Enum.Parse throw.
            _priorityType = (PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), priorityType);

            base.OnNavigatedToView(navigationContext, callback);

            // Results passed in the region context become Results directly, replacing any current
            // list.
            var results = GetDataFromRegionContext<IList<PackHeaderDTO>>();
            if (results != null)
            {
                Results = new System.Collections.ObjectModel.ObservableCollection<PackHeaderDTO>(results);
            }
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<PackHeaderDTO>> callback)
        {
            // Recomputed on every search, so the priority filter matches the current
            // _priorityType.
            SetFilterPriority();

            // Exclusions are assigned only for a non-empty list; otherwise ExcludedPackIds keeps
            // whatever value it had.
            if (_existingPackIds != null && _existingPackIds.Any())
            {
                Filter.ExcludedPackIds = _existingPackIds.ToList();
            }

            DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(new SearchPackRequest { EntityFilter = Filter }, response =>
            {
                // CheckResults reads Results, so it runs only after the response has been passed
                // to the callback.
                callback.Invoke(response);

                CheckResults();
            });
        }

        protected override void CreateDefaultFilter(Action<PackFilterDTO> callback)
        {
            // Defaults are: current site only, quick find also matching lot numbers, and no
            // templates. SearchAllSites gets a value here, which the SearchAllSites setter needs.
            base.CreateDefaultFilter(filter =>
            {
                filter.ExcludeNvalneNixable = true;
                filter.SearchAllSites = false;
                filter.QuickFindCheckForLotNumber = true;
                filter.IsTemplate = false;
                callback.Invoke(filter);
            });
        }

        protected override void OnCancelButtonSelected()
        {
            // Callers waiting in publish mode receive null to mark the cancel.
            if (_publishSelection)
            {
                EventAggregator.GetEvent<PackPrioritySearchEvent>().Publish(null);
            }

            base.OnCancelButtonSelected();
        }

        public override bool ClearFilterOnNavigateToView
        {
            get { return true; }
        }

        #endregion
    }
}
