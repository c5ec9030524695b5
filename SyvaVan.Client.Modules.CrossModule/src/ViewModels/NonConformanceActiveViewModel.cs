namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// Non Conformance Search view model.
    /// </summary>
    [Export(typeof(INonConformanceActiveViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class NonConformanceActiveViewModel : SearchResultsViewModel<NonConformancePackFilterDTO, NonConformancePackHeaderDTO>, INonConformanceActiveViewModel
    {
        #region Private Members

        /// <summary>
        /// The view data service.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// The sync data service.
        /// </summary>
        private ISyncLookupsDataService _syncDataService;

        /// <summary>
        /// The view item command.
        /// </summary>
        private readonly DelegateCommand _viewItemCommand;

        /// <summary>
        /// The locate record command.
        /// </summary>
        private readonly DelegateCommand _locateRecordCommand;

        /// <summary>
        /// The clear selection command.
        /// </summary>
        private readonly DelegateCommand<string> _clearSelectionCommand;

        /// <summary>
        /// The flag to determine whether the next search should start at the first page.
        /// </summary>
        private bool _resetSearchToFirstPage;

        /// <summary>
        /// The unique code field.
        /// </summary>
        private string _uniqueCode;

        /// <summary>
        /// The flag to determine whether any filters have changed to be applied.
        /// </summary>
        private bool _filterChanged;

        /// <summary>
        /// Determine whether all sites should be searched.
        /// </summary>
        private bool _searchAllSites;

        /// <summary>
        /// The list of transfer points associated with the workstation.
        /// </summary>
        private IEnumerable<ForeignKeyItem> _transferPointList;

        /// <summary>
        /// The non conformance reason list.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem> _ncReasonList;

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NonConformanceActiveViewModel" /> class.
        /// </summary>
        /// <param name="syncDataService">
        /// The sync Data Service.
        /// </param>
        /// <param name="dataService">
        /// The view Data Service.
        /// </param>
        [ImportingConstructor]
        public NonConformanceActiveViewModel(
            ISyncLookupsDataService syncDataService,
            ILookupsDataService dataService)
        {
            this._syncDataService = syncDataService;
            this._dataService = dataService;
            this._viewItemCommand = new DelegateCommand(this.ViewItem, this.CanViewItem);
            this._locateRecordCommand = new DelegateCommand(this.LocateRecCommand, this.CanLocateRecord);
            this._clearSelectionCommand = new DelegateCommand<string>(this.ClearSelection);
        }

        #endregion Constructors

        #region Public Members

        /// <summary>
        /// Gets the view item command.
        /// </summary>
        public ICommand ViewItemCommand
        {
            get { return this._viewItemCommand; }
        }

        /// <summary>
        /// Gets the command for locating records.
        /// </summary>
        public ICommand LocateRecordCommand
        {
            get { return this._locateRecordCommand; }
        }

        /// <summary>
        /// Gets the command for clearing filters.
        /// </summary>
        public ICommand ClearSelectionCommand
        {
            get { return this._clearSelectionCommand; }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public override string Title
        {
            get { return "Non Conformance - View Records"; }
        }

        /// <summary>
        /// Gets a value indicating whether this is a multi-site operation.
        /// </summary>
        public bool IsMultiSite
        {
            // A multi-site user restricted to the default site is treated as single-site, so the
            // all-sites option stays hidden.
            get { return this.AuthorizationService.IsMultiSite && !this.AuthorizationService.IsFilterRestrictedToDefaultSite; }
        }

        /// <summary>
        /// Gets a value indicating whether a module is an Offsite module which has Transfer Point set on the workstation.
        /// </summary>
        private bool IsOffsiteModuleWithTransferPointSet
        {
            get
            {
                // Only the offsite despatch and receipt modules scope by transfer point; every
                // other module scopes by site, even when the workstation has a transfer point.
                if (this.AuthorizationService.ActiveModule == ModuleEnum.DespatchOffsite || this.AuthorizationService.ActiveModule == ModuleEnum.ReceiptOffsite)
                {
                    return this.AuthorizationService.WorkstationTransferPointId.HasValue;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show the all sites filter option.
        /// </summary>
        public bool ShowAllSitesFilterOption
        {
            // When the offsite transfer point scope applies, the site filter is ignored in the
            // search, so offering all sites would have no effect.
            get { return this.IsMultiSite && !this.IsOffsiteModuleWithTransferPointSet; }
        }

        /// <summary>
        /// Gets a value indicating whether to show the extended filter options.
        /// </summary>
        public bool ShowExtendedFilterOptions
        {
            // Arriving with a unique code narrows the screen to that record, so the reason and
            // date filters are hidden and the reason list is not loaded.
            get { return string.IsNullOrWhiteSpace(this.UniqueCode); }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.Filter.QuickFind;
            }

            set
            {
                if (this.Filter.QuickFind != value)
                {
                    this.Filter.QuickFind = value;

                    this.RaisePropertyChanged(() => this.SearchText);

                    this._locateRecordCommand.RaiseCanExecuteChanged();
                    // Changing the text does not set the filter-changed flag; a search is enabled
                    // only by text longer than one character or by an earlier filter change.
                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display non-trackable items.
        /// </summary>
        public bool ExcludeNvalneNixable
        {
            get
            {
                return this.Filter.ExcludeNvalneNixable.GetValueOrDefault();
            }

            set
            {
                // This setter only writes when the filter already holds a value;
                // CreateDefaultFilter sets it to false, so the flag only stays unset before the
                // default filter exists.
                if (this.Filter.ExcludeNvalneNixable.HasValue)
                {
                    this._filterChanged = true;
                    this.Filter.ExcludeNvalneNixable = value;

                    this.RaisePropertyChanged(() => this.ExcludeNvalneNixable);

                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include inactive results in the search results.
        /// </summary>
        public bool IncludeInactive
        {
            get
            {
                return this.Filter.IncludeInactive;
            }

            set
            {
                if (this.Filter.IncludeInactive != value)
                {
                    this._filterChanged = true;
                    this.Filter.IncludeInactive = value;

                    this.RaisePropertyChanged(() => this.IncludeInactive);

                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to search all sites.
        /// </summary>
        public bool SearchAllSites
        {
            get
            {
                return this._searchAllSites;
            }

            set
            {
                if (this._searchAllSites != value)
                {
                    this._filterChanged = true;
                    this._searchAllSites = value;

                    this.RaisePropertyChanged(() => this.SearchAllSites);

                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the date from.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return this.Filter.DateFrom;
            }

            set
            {
                if (this.Filter.DateFrom != value)
                {
                    this._filterChanged = true;
                    this.Filter.DateFrom = value;

                    this.RaisePropertyChanged(() => this.DateFrom);

                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    // A new date bound changes the result set, so the next search starts from page
                    // one rather than a page that may no longer exist.
                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the date to.
        /// </summary>
        public DateTime? DateTo
        {
            get
            {
                return this.Filter.DateTo;
            }

            set
            {
                if (this.Filter.DateTo != value)
                {
                    this._filterChanged = true;
                    this.Filter.DateTo = value;

                    this.RaisePropertyChanged(() => this.DateTo);

                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Non Conformance Reason id.
        /// </summary>
        public Guid? NonConformanceReasonId
        {
            get
            {
                return this.Filter.NonConformanceReasonId;
            }

            set
            {
                if (this.Filter.NonConformanceReasonId != value)
                {
                    this._filterChanged = true;
                    this.Filter.NonConformanceReasonId = value;

                    this.RaisePropertyChanged(() => this.NonConformanceReasonId);

                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the unique code.
        /// </summary>
        public string UniqueCode
        {
            get
            {
                return this._uniqueCode;
            }

            set
            {
                this._uniqueCode = value;
                this.RaisePropertyChanged(() => this.UniqueCode);
            }
        }

        /// <summary>
        /// Gets or sets the non conformance reason list.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem> NCReasonList
        {
            get
            {
                return this._ncReasonList;
            }

            set
            {
                if (this._ncReasonList != value)
                {
                    this._ncReasonList = value;
                    this.RaisePropertyChanged(() => this.NCReasonList);
                }
            }
        }

        #endregion
       
        #region Private Methods

        /// <summary>
        /// Clears the selection.
        /// </summary>
        /// <param name="fieldId">
        /// The field id.
        /// </param>
        private void ClearSelection(string fieldId)
        {
            // The field id comes from the view's command parameter; any value other than "Date" or
            // "Reason" does nothing.
            if (fieldId == "Date")
            {
                // Both bounds are cleared together so the range never keeps a single stale end.
                this.DateFrom = null;
                this.DateTo = null;
            }
            else if (fieldId == "Reason")
            {
                this.NonConformanceReasonId = null;
            }
        }

        /// <summary>
        /// Determines whether can view item.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanViewItem()
        {
            // Viewing needs both a selected row and the view-records permission; the command is
            // re-evaluated when the selection changes.
            return this.SelectedResult != null && this.AuthorizationService.HasPermission(PermissionEnum.NonConformance_ViewRecords);
        }

        /// <summary>
        /// The view item.
        /// </summary>
        private void ViewItem()
        {
            if (!this.CanViewItem())
            {
                // Guards against calls that bypass the command's enabled state, such as a direct
                // invocation while nothing is selected.
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery();
            parameters.Add("id", this.SelectedResult.Id.ToString());
            // The record opens in the add view, so this flag is what keeps it read-only.
            parameters.Add("IsViewOnly", true.ToString());

            if (this.SelectedResult.IsAdHoc)
            {
                parameters.Add("Adhoc", true.ToString());
            }

            this.NavigateToView("PopupRegion", "NonConformanceAddView", parameters);
        }

        /// <summary>
        /// Determines whether can locate record.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanLocateRecord()
        {
            // A single character is not enough to search by text alone, for example "A" does not
            // enable it but "AB" does; once any filter has changed the flag stays set, so
            // searching stays enabled.
            if ((this.Filter != null && this.Filter.QuickFind != null && this.Filter.QuickFind.Length > 1) || this._filterChanged)
            {
                return true;
            }

            return false;
        }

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
                // The page number is reset before the search so the base class requests page one,
                // and the property change keeps the pager in step.
                this.Filter.PageNumber = 1;
                this.RaisePropertyChanged(() => this.PageNumber);
                this._resetSearchToFirstPage = false;
            }

            this.Search();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when [selected result changed].
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            this._viewItemCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatches the search request.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<NonConformancePackHeaderDTO>> callback)
        {
            // The unique code and module scope are copied in at dispatch time because they are
            // held outside the filter while the user edits.
            this.Filter.UniqueCode = this.UniqueCode;
            this.Filter.IsOffsiteModuleWithTransferPointSet = this.IsOffsiteModuleWithTransferPointSet;
            this.Filter.SortNewestFirst = true;

            if (this.IsOffsiteModuleWithTransferPointSet)
            {
                // The list is normally loaded in InitViewData; this loads it on demand if a search
                // runs before that.
                if (this._transferPointList == null)
                {
                    this._transferPointList = this._syncDataService.GetAllTransferPointsAssocatedToWorkstationDisplayLevel(false).ToList();
                }

                this.Filter.TransferPointIds = this._transferPointList.Select(x => x.Id).ToList();
                // Transfer points and site are mutually exclusive scopes; the one not in use is
                // always cleared so a value from an earlier search cannot carry over.
                this.Filter.SiteLocationId = null;
            }
            else
            {
                this.Filter.TransferPointIds = null;
                if (this._searchAllSites)
                {
                    this.Filter.SiteLocationId = null;
                }
                else
                {
                    this.Filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
                }
            }

            // Including inactive records switches the signed-off filter from no filtering to
            // excluding none while voiding, so signed-off records are treated differently
            // depending on this flag.
            if (this.Filter.IncludeInactive)
            {
                this.Filter.SignedOffFilterType = FilterExclusionTypeEnum.ExcludeNoneVoiding;
            }
            else
            {
                this.Filter.SignedOffFilterType = FilterExclusionTypeEnum.NoFilter;
            }

            this.DataService.DispatchRequest<SearchNonConformancePackRequest, Common.Responses.Inventory.NonConformancePackSearchResponse>(
               new SearchNonConformancePackRequest { EntityFilter = this.Filter },
               response =>
               {
                   callback(response);
               });
        }

        /// <summary>
        /// Create the default filter.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        protected override void CreateDefaultFilter(Action<NonConformancePackFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The default filter always starts with no dates, no reason and active records
                // only, so each new screen starts unfiltered.
                filter.AdHocFilterType = FilterExclusionTypeEnum.ExcludeNoneVoiding;
                filter.ExcludeNvalneNixable = false;
                filter.IncludeInactive = false;
                filter.ViewingModule = this.AuthorizationService.ActiveModule;

                filter.DateFrom = null;
                filter.DateTo = null;
                filter.NonConformanceReasonId = null;

                callback(filter);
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
            // A missing parameter clears the code so a reused instance does not keep a code from
            // an earlier navigation.
            if (navigationContext.Parameters["UniqueCode"] != null)
            {
                this.UniqueCode = navigationContext.Parameters["UniqueCode"];
            }
            else
            {
                this.UniqueCode = null;
            }

            // The all-sites choice resets on every arrival so searches start at the default site.
            this.SearchAllSites = false;

            // ShowExtendedFilterOptions depends on UniqueCode but does not raise its own change,
            // so it is raised here before the base class initialises the view.
            this.RaisePropertyChanged(() => this.ShowExtendedFilterOptions);

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Initializes the view data.
        /// </summary>
        protected override void InitViewData()
        {
            // The reasons arrive asynchronously and are sorted by description for the drop-down.
            if (this.ShowExtendedFilterOptions)
            {
                this._dataService.GetAllNonConformanceReasons(
                    list =>
                {
                    this.NCReasonList = new System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
                }, false);
            }

            if (this.IsOffsiteModuleWithTransferPointSet)
            {
                this._transferPointList = this._syncDataService.GetAllTransferPointsAssocatedToWorkstationDisplayLevel(false).ToList();
            }

            // Lookups are started before the base initialisation, which may run the first search.
            base.InitViewData();
        }
        #endregion Protected Methods
    }
}
