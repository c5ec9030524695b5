/*
 * Backs the filter screen of the theatre use report: most properties read or write a field of the
 * Filter object held by the base class and raise change notification only when the value really
 * changes. Four pickers (processing site, theatre, transfer point, speciality) share one path: a
 * command builds SelectedItemViewModel rows from lookup lists loaded asynchronously in
 * InitViewData, records the open picker in _selectedItemEnum, raises one shared interaction
 * request, and on confirmation writes the ticked ids back into the matching id list of the filter.
 * Before a search, empty id lists are turned into null. Saving a filter clears the dates and
 * stores times as ticks, and loading reverses this, writing back the dates stashed just before the
 * load.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using Microsoft.Practices.Prism.Interactivity;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so consumers resolve it through
    /// ITheatreUseReportFilterViewModel.
    /// </summary>
    [Export(typeof(ITheatreUseReportFilterViewModel))]
    public sealed class TheatreUseReportFilterViewModel : ReportFilterSearchViewModel<ReportTheatreUseFilterDTO>, ITheatreUseReportFilterViewModel
    {
        #region Local Data
        /// <summary>
        /// Lookup service supplied through the importing constructor; it is only used in
        /// InitViewData to fetch the four picker lists.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Each of these commands opens one multi-select picker; they have no CanExecute, so they
        /// can always run, and the Show methods themselves do nothing until their list has loaded.
        /// </summary>
        DelegateCommand _selectProcessingSiteCommand;
        DelegateCommand _selectTheatreCommand;
        DelegateCommand _selectTransferPointCommand;
        DelegateCommand _selectSpecialityCommand;
        #endregion

        #region Services
        #endregion

        #region Constructor

        /// <summary>
        /// MEF calls this constructor and supplies the lookup service.
        /// </summary>
        [ImportingConstructor]
        public TheatreUseReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectProcessingSiteCommand = new DelegateCommand(() => ShowProcessingSite());
            _selectTheatreCommand = new DelegateCommand(() => ShowTheatre());
            _selectTransferPointCommand = new DelegateCommand(() => ShowTransferPoint());
            _selectSpecialityCommand = new DelegateCommand(() => ShowSpeciality());

            // Created here, before any command can run, because every Show method ends in
            // ShowMultiSelect, which raises this request.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }
        #endregion

        #region Commands
        public System.Windows.Input.ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public System.Windows.Input.ICommand SelectTheatreCommand
        {
            get { return _selectTheatreCommand; }
        }

        public System.Windows.Input.ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public System.Windows.Input.ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }
        #endregion

        #region Properties
        public string Title
        {
            // The doubled backslash in the literal yields a single backslash in the displayed
            // title.
            get { return "Theatre \\ Theatre Use Report Filter"; }
        }

        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            // Writes straight through to the filter; the equality check keeps a repeated value
            // from raising a second notification.
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get { return Filter.DateTo; }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// Backing value for a time picker; unlike the date properties it is held locally because
        /// the filter keeps a converted form instead of the DateTime.
        /// </summary>
        DateTime? _timeFrom;
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            // Example: choosing a new time stores it here, puts the result of
            // ConvertDateToTimeSpan into Filter.TimeFrom, then notifies; choosing the same time
            // again does neither.
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Keeps Filter.TimeFrom in step with the picker, since the filter, not
                    // _timeFrom, is what the save and search paths read.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        DateTime? _timeTo;
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // Same pairing as TimeFrom: the local DateTime for the view, the converted
                    // value for the filter.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Chooses among the entries of DescriptionFilterList for how Description is matched.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return Filter.DescriptionFilterType; }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string UserCode
        {
            get { return Filter.UserCode; }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public string GIAI
        {
            get { return Filter.GIAI; }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        public DateTime? TheatreUsedDateFrom
        {
            get { return Filter.TheatreUsedDateFrom; }
            set
            {
                if (Filter.TheatreUsedDateFrom != value)
                {
                    Filter.TheatreUsedDateFrom = value;
                    RaisePropertyChanged(() => TheatreUsedDateFrom);
                }
            }
        }

        public DateTime? TheatreUsedDateTo
        {
            get { return Filter.TheatreUsedDateTo; }
            set
            {
                if (Filter.TheatreUsedDateTo != value)
                {
                    Filter.TheatreUsedDateTo = value;
                    RaisePropertyChanged(() => TheatreUsedDateTo);
                }
            }
        }

        /// <summary>
        /// When the user toggles this, the change goes straight into the filter.
        /// </summary>
        public Boolean OnlyShowPacksNotUsedInTheatre
        {
            get { return Filter.OnlyShowPacksNotUsedInTheatre; }
            set
            {
                if (Filter.OnlyShowPacksNotUsedInTheatre != value)
                {
                    Filter.OnlyShowPacksNotUsedInTheatre = value;
                    RaisePropertyChanged(() => OnlyShowPacksNotUsedInTheatre);
                }
            }
        }

        /// <summary>
        /// Filled once in InitViewData with Alpha, Where and Contains; the setter exists so the
        /// view can bind, but InitViewData assigns the field directly without raising a
        /// notification.
        /// </summary>
        ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        #endregion

        #region IInteraction Request Implementation

        /// <summary>
        /// One request object serves all four pickers; which picker answered is told apart only
        /// through _selectedItemEnum.
        /// </summary>
        InteractionRequest<Confirmation> _selectedItemRequest;
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Raises the dialog with the rows as Content; when it is confirmed, the callback casts
        /// Content back to a list of rows and hands it on, so whatever edits the dialog makes must
        /// leave Content as a List&lt;SelectedItemViewModel&gt;. A cancelled dialog changes
        /// nothing.
        /// </summary>
        void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                (confirmation) =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                }
            );
        }

        /// <summary>
        /// Tags which picker is open so that the shared confirmation callback can route its answer.
        /// </summary>
        enum MultiSelectEnum
        {
            ProcessingSite,
            Theatre,
            TransferPoint,
            Speciality
        }

        /// <summary>
        /// Set by each Show method just before the dialog is raised; it relies on only one picker
        /// being open at a time.
        /// </summary>
        MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Dispatches the confirmed rows to the Update method of the picker recorded in
        /// _selectedItemEnum.
        /// </summary>
        void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;

                case MultiSelectEnum.Theatre:
                    UpdateTheatreFilter(response);
                    break;

                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;

                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
            }
        }
        #endregion

        #region MultiSite Lists

        /// <summary>
        /// With fullReset, processing sites return to only the default site and the other three
        /// lists are cleared; otherwise each list that is present but empty becomes null, so an
        /// empty selection and no selection reach the search the same way. Does nothing when there
        /// is no filter yet.
        /// </summary>
        void ResetMultiSiteLists(Boolean fullReset)
        {
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.TheatreIds = null;
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;

                return;
            }

            // Example: a user unticks every theatre, leaving TheatreIds as an empty list; this
            // pass turns it into null, and IsTheatreSelected was already false for the empty list.
            if (Filter.ProcessingSiteIds != null &&
                Filter.ProcessingSiteIds.Count == 0)
            {
                Filter.ProcessingSiteIds = null;
            }

            if (Filter.TheatreIds != null &&
                Filter.TheatreIds.Count == 0)
            {
                Filter.TheatreIds = null;
            }

            if (Filter.TransferPointIds != null &&
                Filter.TransferPointIds.Count == 0)
            {
                Filter.TransferPointIds = null;
            }

            if (Filter.SpecialityIds != null &&
                Filter.SpecialityIds.Count == 0)
            {
                Filter.SpecialityIds = null;
            }
        }

        /// <summary>
        /// The field ids match the names of the id lists on the filter; any other id falls through
        /// the switch and changes nothing. Each case also refreshes its IsXSelected flag so the
        /// view updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                break;

                case "TheatreIds":
                    Filter.TheatreIds = null;
                    RaisePropertyChanged(() => IsTheatreSelected);
                break;

                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                break;

                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                break;
            }
        }
        #endregion     

        #region Processing Site Filtering
        void ShowProcessingSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_processingSiteList == null)
            {
                return;
            }
            // Recorded before the dialog opens, because the shared confirmation callback reads it
            // to route the answer.
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> sites = new List<SelectedItemViewModel>();

            // With inactive items shown, every loaded site becomes a row.
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    sites.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // Inactive sites are still listed when already selected; without this, such a
                    // site would be missing from the dialog and UpdateProcessingSiteFilter, which
                    // rebuilds the ids only from returned rows, would drop it. Example: A active,
                    // B inactive and selected, C inactive and not selected gives rows A and B.
                    if (item.IsActive ||
                        (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        sites.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-ticks the rows whose ids are already in the filter, so the dialog opens showing
            // the current selection.
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var site in sites.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(sites, "Select Processing Site");
        }

        /// <summary>
        /// Loaded asynchronously in InitViewData, sorted by Description; null until then.
        /// </summary>
        IList<ForeignKeyItem> _processingSiteList;

        /// <summary>
        /// A null response leaves the filter as it was; otherwise the ids become exactly the ticked
        /// rows, in row order, and may become an empty list when nothing is ticked.
        /// </summary>
        void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Reads Filter without a null check, so it assumes the filter exists when the view binds
        /// to it; true only for a non-empty list.
        /// </summary>
        public Boolean IsProcessingSiteSelected
        {
            get { return (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0); }
        }
        #endregion

        #region Theatre Filtering
        /// <summary>
        /// Same flow as ShowProcessingSite, over the theatre list and TheatreIds; the list variable
        /// is named sites here too.
        /// </summary>
        void ShowTheatre()
        {
            if (_theatreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Theatre;

            List<SelectedItemViewModel> sites = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _theatreList)
                {
                    sites.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _theatreList)
                {
                    // A selected theatre that is now inactive stays listed so that confirming does
                    // not quietly remove it from TheatreIds.
                    if (item.IsActive ||
                        (Filter != null && Filter.TheatreIds != null && Filter.TheatreIds.Contains(item.Id)))
                    {
                        sites.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.TheatreIds != null)
            {
                foreach (var site in sites.Where(x => Filter.TheatreIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(sites, "Select Theatre");
        }

        /// <summary>
        /// Filled in InitViewData from the theatres fetched for the workstation's theatre report
        /// group, sorted by Description.
        /// </summary>
        IList<ForeignKeyItem> _theatreList;

        /// <summary>
        /// Replaces TheatreIds with the ticked rows; a null response leaves them alone.
        /// </summary>
        void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        public Boolean IsTheatreSelected
        {
            get { return (Filter.TheatreIds != null && Filter.TheatreIds.Count > 0); }
        }
        #endregion

        #region Transfer Point Filtering
        /// <summary>
        /// Same flow as ShowProcessingSite, over transfer points and TransferPointIds.
        /// </summary>
        void ShowTransferPoint()
        {
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            List<SelectedItemViewModel> sites = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    sites.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    // Keeps selected but inactive transfer points visible so they survive a
                    // confirm.
                    if (item.IsActive ||
                        (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        sites.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var site in sites.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(sites, "Select Transfer Point");
        }

        /// <summary>
        /// Filled in InitViewData, sorted by Description; until then the picker does not open.
        /// </summary>
        IList<ForeignKeyItem> _transferPointList;

        /// <summary>
        /// Replaces TransferPointIds with the ticked rows, or leaves them unchanged on a null
        /// response.
        /// </summary>
        void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public Boolean IsTransferPointSelected
        {
            get { return (Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0); }
        }
        #endregion

        #region Speciality Filtering
        /// <summary>
        /// Same flow as ShowProcessingSite, but over LookupHeaderDTO items, which are also wrapped
        /// in SelectedItemViewModel rows.
        /// </summary>
        void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> sites = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    sites.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _specialityList)
                {
                    // Keeps selected but inactive specialities visible so they survive a confirm.
                    if (item.IsActive ||
                        (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        sites.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var site in sites.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(sites, "Select Speciality");
        }

        /// <summary>
        /// Unlike the other three lists this one is kept in the order the service returns, not
        /// sorted by Description.
        /// </summary>
        IList<LookupHeaderDTO> _specialityList;

        /// <summary>
        /// Replaces SpecialityIds with the ticked rows; nothing changes when the response is null.
        /// </summary>
        void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public Boolean IsSpecialitySelected
        {
            get { return (Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0); }
        }
        #endregion    

        #region Init View Data
        protected override void InitViewData()
        {
            // Runs the base first; the lines below then read Filter.TimeFrom and Filter.TimeTo.
            base.InitViewData();

            // Converts the stored times back to DateTime and sets them through the properties,
            // which also puts the converted values back into the filter and notifies the view.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // The null check keeps a repeated InitViewData from adding the three entries again.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();

                _descriptionFilterList.Add(ReportFilterTypeEnum.Alpha);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Where);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // The four lookups are requested through callbacks; each list is assigned when its
            // callback runs, and its Show method returns early until then.
            _dataService.GetAllProcessingSiteLocations(list =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllTheatres(list =>
            {
                _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true, AuthorizationService.WorkstationTheatreReportGroupId);

            _dataService.GetAllTransferPoints(list =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllPackSpecialities(list =>
            {
                // Copied as returned; no sort is applied to specialities.
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);
        }
        #endregion

        #region Search functionality

        /// <summary>
        /// Turns empty id lists into null before the base search runs, so that an emptied picker
        /// and an untouched one are sent the same way.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            base.Search();
        }
        #endregion

        #region Create Default Filter
        /// <summary>
        /// The callback clears both time pickers and sets DateFrom to today directly on the filter
        /// it receives, without the DateFrom notification, before passing the filter on.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportTheatreUseFilterDTO> callback)
        {
            base.CreateDefaultFilter((ReportTheatreUseFilterDTO filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Runs after the base call returns and reads Filter, so it relies on Filter being set
            // by then; the default filter starts with only the default site location selected.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // Called last, once the default site has been put into the filter.
            ResetSavedFilter();
        }
        #endregion

        #region Filter Settings
        /// <summary>
        /// Names this report's filter for the base class's saved-filter handling.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.TheatreUse;
        }

        /// <summary>
        /// Before saving, dates are cleared so a saved filter never carries a date range, and times
        /// are stored as ticks computed from the filter's current times.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;

            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
           
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Stashes the current dates in the time backing fields before the load;
        /// UpdateFilterSettingsAfterLoad writes them back into DateFrom and DateTo, so loading a
        /// saved filter keeps the dates that were on screen.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Order matters: the stashed dates are read from _timeFrom and _timeTo first, because
        /// setting TimeFrom and TimeTo below overwrites those same fields.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // Rebuilds the filter times from the saved ticks, then the DateTime values the pickers
            // use from those times, so the view and the filter agree again.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion
    }
}
