/*
 * Backs the filter screen for the IAP vacuum-packing item history report. Bound properties read
 * and write the Filter DTO held by the generic base class, and four id lists (speciality,
 * processing site, operator, item type) are picked through one shared confirmation dialog.
 * InitViewData requests the lookup lists through callbacks on ILookupsDataService. Each Show
 * method builds SelectedItemViewModel rows from its list, records in _selectedItemEnum which list
 * is open, and raises SelectedItemRequest; a confirmed result is routed back into the matching id
 * list on the filter. Before Search, empty id lists become null; before save, dates are dropped
 * and times kept as ticks, then rebuilt after load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.ObjectModel;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports the class under its interface so it is resolved through
    /// IIAPVacuumPackingReportFilterViewModel rather than by concrete type.
    /// </summary>
    [Export(typeof(IIAPVacuumPackingReportFilterViewModel))]
    public sealed class IAPVacuumPackingReportFilterViewModel : ReportFilterSearchViewModel<ReportIAPVacuumPackingFilterDTO>, IIAPVacuumPackingReportFilterViewModel
    {
        #region Fields

        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Records which lookup the shared dialog was opened for, so HandleMultiSelectResponse
        /// knows which id list a confirmed answer belongs to.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The four lookup lists stay null until their InitViewData callbacks assign them, and each
        /// Show method treats null as not ready.
        /// </summary>
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;

        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// The time pickers bind to DateTime values kept here, while the Filter receives the
        /// TimeSpan made from them by ConvertDateToTimeSpan.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Enums

        /// <summary>
        /// There is one member per multi-select dialog, and each matches one case in
        /// HandleMultiSelectResponse.
        /// </summary>
        enum MultiSelectEnum
        {
            Speciality,
            ProcessingSite,
            Operator,
            ItemType
        };

        #endregion

        #region Constructor

        /// <summary>
        /// MEF supplies the ILookupsDataService argument, and InitViewData later uses it to load
        /// every lookup list.
        /// </summary>
        [ImportingConstructor]
        public IAPVacuumPackingReportFilterViewModel(ILookupsDataService dataService)
            : base()
        {
            _dataService = dataService;
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command gets a CanExecute check; it stays disabled until the
            // operator list arrives and RaiseCanExecuteChanged is called in its callback.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            // A single interaction request serves all four dialogs, so the open dialog is told
            // apart by _selectedItemEnum, not by the request.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Commands

        private DelegateCommand _selectSpecialityCommand;

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        private DelegateCommand _selectProcessingSiteCommand;

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        private DelegateCommand _selectOperatorCommand;

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        private DelegateCommand _selectItemTypeCommand;

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }
        
        #endregion

        #region Properties

        public string Title
        {
            // This is a fixed caption with no per-instance state.
            get { return "IAP Vacuum Packing Item History Report Filter"; }
        }
        
        /// <summary>
        /// DateFrom and DateTo are stored directly on the Filter, and change notification is raised
        /// only when the value really differs.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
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
            get
            {
                return Filter.DateTo;
            }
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
        /// The setter keeps two forms in step: the raw DateTime for the picker, and the converted
        /// TimeSpan written to Filter.TimeFrom, which is what the filter actually carries.
        /// </summary>
        public DateTime? TimeFrom
        {
            get
            {
                return _timeFrom;
            }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// This mirrors TimeFrom. Setting null passes null to ConvertDateToTimeSpan, which is how
        /// CreateDefaultFilter clears the time bound.
        /// </summary>
        public DateTime? TimeTo
        {
            get
            {
                return _timeTo;
            }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        public string Description
        {
            get
            {
                return Filter.Description;
            }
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
        /// Chooses how Description is matched; the choices come from DescriptionFilterList.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
                return Filter.DescriptionFilterType;
            }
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
            get
            {
                return Filter.UniqueCode;
            }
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
            get
            {
                return Filter.UserCode;
            }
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
            get
            {
                return Filter.GIAI;
            }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        /// <summary>
        /// Nullable, so null means no lot number restriction is stored on the filter.
        /// </summary>
        public int? LotNumber
        {
            get
            {
                return Filter.LotNumber;
            }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        /// <summary>
        /// InitViewData fills this with Equals, Contains and StartsWith. The setter lets a view
        /// swap the whole collection and notifies only on a new instance.
        /// </summary>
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

        #region Selection
        
        private InteractionRequest<Confirmation> _selectedItemRequest;

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The dialog edits the same SelectedItemViewModel list it was given. On confirm, that list
        /// is cast back from Content and applied; on cancel, the filter stays as it was.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// The case is taken from whichever Show method ran last. Each Show method sets
        /// _selectedItemEnum before raising, so the answer lands in the right id list.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
            }
        }

        /// <summary>
        /// this method reset all site lists.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // With no filter there is nothing to reset, so the method returns early instead of
            // failing.
            if (Filter == null)
                return;
            if (reset)
            {
                // The reset form clears every list except processing sites, which falls back to a
                // single entry, the user's default site. This matches the starting selection made
                // in CreateDefaultFilter.
                Filter.SpecialityIds = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId); // current user's site by default.
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
            }
            else
            {
                // This form keeps real selections but turns an empty list into null. An empty
                // selection then looks the same as a cleared one, so IsXSelected and the filter
                // agree.
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0) Filter.SpecialityIds = null;
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0) Filter.ProcessingSiteIds = null;
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0) Filter.OperatorIds = null;
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0) Filter.ItemTypeIds = null;
            }
        }

        /// <summary>
        /// The fieldId strings match the DTO's id list property names. Each case nulls its list and
        /// refreshes the matching IsXSelected flag, and an unknown fieldId changes nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
            }
        }

        #endregion

        #region Speciality Methods

        /// <summary>
        /// Builds the speciality choices. Inactive entries are listed only when IsShowInactive is
        /// set, or when they are already selected. This way a saved choice of an entry that is now
        /// inactive can still be seen and cleared. If _specialityList has not loaded yet, no dialog
        /// opens.
        /// </summary>
        private void ShowSpeciality()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_specialityList == null)
            {
                return;
            }
            // This is set only after the null check, so an early return leaves the previous
            // dialog's marker unchanged.
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> svm = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    svm.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _specialityList)
                {
                    // Example: with A active, B and C inactive, and SpecialityIds = {B}, the rows
                    // are A and B, and C is left out.
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        svm.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Rows are pre-ticked from the ids already on the filter. In the example above, B
            // opens ticked and A unticked.
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in svm.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(svm, "Select Speciality");
        }

        /// <summary>
        /// A null response leaves the filter untouched. If the user confirms with nothing ticked,
        /// an empty list is stored, and Search turns it into null.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            // This is true only for a non-null, non-empty list, so null and an empty list both
            // read as no selection.
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion

        #region Processing Site Methods

        private void ShowProcessingSite()
        {
            // Unlike operators, this command has no CanExecute check, so it stays enabled and does
            // nothing until the site list has loaded.
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> res = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    res.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // Inactive sites are shown only if IsShowInactive is set or the site is
                    // already selected. This keeps the default-site entry visible even if that
                    // site is inactive.
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        res.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in res.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(res, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The selection replaces the whole list, including the default site
                // CreateDefaultFilter placed there, so unticking it removes it.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion

        #region Operator Methods

        /// <summary>
        /// This is the CanExecute predicate passed to the operator command in the constructor. It
        /// is re-queried when the operator callback raises RaiseCanExecuteChanged.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// There is no null check here; this relies on ShowOperatorEnabled keeping the command
        /// disabled until _operatorList is assigned.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> res = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    res.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _operatorList)
                {
                    // This uses the same rule as the other lists: active operators, plus inactive
                    // ones already in OperatorIds unless IsShowInactive lists them all.
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        res.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var item in res.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(res, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion

        #region Item Type Methods

        private void ShowItemType()
        {
            // Item types use the same not-loaded guard and the same active-or-selected rule as
            // specialities.
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> svm = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                {
                    svm.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _itemTypeList)
                {
                    if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        svm.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var item in svm.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(svm, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The ids are rebuilt from the ticked rows only, in dialog order, and any earlier
                // item type selection is replaced.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }
        
        #endregion

        #region View Data Init Method

        /// <summary>
        /// Time pickers are filled from the TimeSpans already on the filter. The description match
        /// types are created only once. The lookup lists load through callbacks, so a Show method
        /// called before its callback has run opens no dialog.
        /// </summary>
        protected override void InitViewData()
        {
            // The base work runs first. The time conversions below read Filter.TimeFrom and
            // Filter.TimeTo, so a filter must already exist here.
            base.InitViewData();

            // Each stored TimeSpan is turned back into a DateTime and passed through the TimeFrom
            // and TimeTo setters, so the pickers show the saved times and notify.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => TimeTo = value);

            // Because of the null guard, repeated InitViewData calls do not add the three match
            // types again.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }

            // The results are narrowed to lookup headers whose Name is InstrumentPackItemTypes
            // before being kept.
            _dataService.GetAllInstrumentPackItemTypes((list) =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list.Where(x => x.Name == LookupNameEnum.InstrumentPackItemTypes));
            }, true);

            // Processing sites are sorted by Description for display, while specialities below
            // keep the order the service returns.
            _dataService.GetAllProcessingSiteLocations((list) => { _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);
            _dataService.GetAllPackSpecialities((list) =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            // Only operators tied to the external or internal IAP vacuum-sealed statuses are
            // requested, so the operator list is scoped to this report.
            List<TrackedEntityStatusEnum> statuses = new List<TrackedEntityStatusEnum>();
            statuses.Add(TrackedEntityStatusEnum.ExternalIAPVacuumSealed);
            statuses.Add(TrackedEntityStatusEnum.InternalIAPVacuumSealed);

            _dataService.GetAllTrackingHistoryOperatorsByStatus(statuses, (list) =>
            {
                // The list is assigned before RaiseCanExecuteChanged, so the re-queried
                // ShowOperatorEnabled already sees it as non-null.
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        #endregion

        #region IReportFilterViewModel Members
        
        protected override void Search()
        {
            // Empty id lists are normalised to null before the base search runs, so they go out in
            // the same form as lists cleared with ClearMultiSelection.
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportIAPVacuumPackingFilterDTO> callback)
        {
            // Inside the callback, the time pickers are cleared before the filter is handed on,
            // and clearing them also nulls Filter.TimeFrom and Filter.TimeTo.
            base.CreateDefaultFilter((filter) =>
                {
                    TimeFrom = null;
                    TimeTo = null;
                    // The default date range starts at the start of today, and the
                    // end is left open.
                    filter.DateFrom = DateTime.Today;
                    callback(filter); //Call back with initialised filter
                });

            // This runs once base.CreateDefaultFilter returns, on whatever Filter then holds. It
            // seeds a one-entry processing site list with the user's default site, so a new filter
            // starts limited to that site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId); // current user's site by default.
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        /// <summary>
        /// This value tells the base class which report the saved filter settings belong to.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.IAPVacuumPacking;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // Dates are cleared before saving, so a stored filter never keeps a fixed date range.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            // The times are copied into the tick fields, which UpdateFilterSettingsAfterLoad turns
            // back into TimeSpans. The base save runs last, so it sees these amended values.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Whatever dates the filter holds at this point are parked in the time fields.
            // UpdateFilterSettingsAfterLoad hands them back to DateFrom and DateTo.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The parked dates are restored through the setters, so the date range in use before
            // the load is kept, since saved filters carry no dates.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // The TimeSpans are rebuilt from ticks, then turned into picker DateTimes. Those
            // setters overwrite the parked values in _timeFrom and _timeTo and write the converted
            // time back to the filter.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion
    }

    public partial interface IIAPVacuumPackingReportFilterViewModel : IReportFilterSearchViewModel<ReportIAPVacuumPackingFilterDTO>
    {
    }
}
