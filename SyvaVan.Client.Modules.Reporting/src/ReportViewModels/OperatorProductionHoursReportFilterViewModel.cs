/*
 * Backs the filter screen of the operator production hours report by exposing bindable properties
 * that read and write straight through to the report filter DTO held in Filter. Four multi-select
 * pickers share one interaction request. Each Show method records in _selectedItemEnum which
 * picker is open, builds a checked list from a lookup list that InitViewData loads asynchronously,
 * and raises the request, and a confirmed reply is routed back through that enum to the matching
 * Update method. Times of day are held as DateTime for the pickers while the filter stores
 * TimeSpan, and the save and load overrides move dates, times and tick values around persistence.
 * Search turns empty id lists into null before handing off to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under the interface type, so consumers import it through
    /// IOperatorProductionHoursReportFilterViewModel rather than this concrete class.
    /// </summary>
    [Export(typeof(IOperatorProductionHoursReportFilterViewModel))]
    public sealed class OperatorProductionHoursReportFilterViewModel :
        ReportFilterSearchViewModel<ReportOperatorProductionHoursFilterDTO>,
        IOperatorProductionHoursReportFilterViewModel
    {
        /// <summary>
        /// Used only in InitViewData, to request the four lookup lists that feed the pickers.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectDespatchLocationCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectSpecialityCommand;

        /// <summary>
        /// Records which picker is open. It is set just before the shared request is raised and
        /// read inside the confirmation callback, so HandleMultiSelectResponse sends the reply to
        /// the right id list.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// One request serves all four pickers; only the title, content and _selectedItemEnum
        /// differ between them.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Stays null until its data-service callback runs, and each Show method returns early
        /// while its list is null. The site and transfer point lists are sorted by Description.
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<ForeignKeyItem> _transferPointList;

        /// <summary>
        /// Kept in the order the data service returns them, with no sorting, unlike the two
        /// ForeignKeyItem lists.
        /// </summary>
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        
        /// <summary>
        /// Match modes offered for Description. The list is built only once, on the first
        /// InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        
        /// <summary>
        /// Holds the picker value as a DateTime while Filter.TimeFrom holds the TimeSpan form.
        /// During a filter load it also holds Filter.DateFrom for a short time; see
        /// CheckFilterSettingsBeforeLoad.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        [ImportingConstructor]
        public OperatorProductionHoursReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectDespatchLocationCommand = new DelegateCommand(ShowDespatchLocation);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Interface Implementation

        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }
        public ICommand SelectDespatchLocationCommand { get { return _selectDespatchLocationCommand; } }
        public ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }
        public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }

        public string Title { get { return "Operator Production Hours Report Filter"; } }
        /// <summary>
        /// The upper instrument bound only matters for a Between comparison. InstrumentFilterType's
        /// setter raises this property so the To box is enabled or disabled when the type changes.
        /// </summary>
        public bool IsInstrumentsToEnabled { get { return Filter.InstrumentFilterType == ReportNumericFilterTypeEnum.Between; } }
        
        /// <summary>
        /// Passes straight through to Filter.DateFrom. Nullable comparison means null to null
        /// raises nothing, and any real change raises one notification.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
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
        /// Keeps the DateTime for binding and writes the TimeSpan form into Filter on every change,
        /// so Filter.TimeFrom always follows the picker.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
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

        public DateTime? TimeTo
        {
            get { return _timeTo; }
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

        /// <summary>
        /// This flag and IsTimeIndependentFromDate are stored separately in Filter. Each setter
        /// changes only its own flag but raises both properties, so bindings on the paired control
        /// refresh. UpdateFilterSettingsAfterLoad repairs the case where a loaded filter has both
        /// flags equal.
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get { return Filter.IsTimeLinkedToDate; }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        /// <summary>
        /// Counterpart of IsTimeLinkedToDate. Setting it does not clear the other flag; it only
        /// notifies both.
        /// </summary>
        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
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
        /// Picks how Description is matched, taken from DescriptionFilterList.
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

        /// <summary>
        /// Hours and minutes are stored as two separate nullable fields, and DurationFilterType
        /// gives the comparison applied to them.
        /// </summary>
        public int? DurationHours
        {
            get { return Filter.DurationHours; }
            set
            {
                if (Filter.DurationHours != value)
                {
                    Filter.DurationHours = value;
                    RaisePropertyChanged(() => DurationHours);
                }
            }
        }

        public int? DurationMins
        {
            get { return Filter.DurationMins; }
            set
            {
                if (Filter.DurationMins != value)
                {
                    Filter.DurationMins = value;
                    RaisePropertyChanged(() => DurationMins);
                }
            }
        }

        public ReportNumericFilterTypeEnum DurationFilterType
        {
            get { return Filter.DurationFilterType; }
            set
            {
                if (Filter.DurationFilterType != value)
                {
                    Filter.DurationFilterType = value;
                    RaisePropertyChanged(() => DurationFilterType);
                }
            }
        }

        /// <summary>
        /// Lower instrument bound, or the only bound when InstrumentFilterType is not Between.
        /// </summary>
        public int? InstrumentsFrom
        {
            get { return Filter.InstrumentsFrom; }
            set
            {
                if (Filter.InstrumentsFrom != value)
                {
                    Filter.InstrumentsFrom = value;
                    RaisePropertyChanged(() => InstrumentsFrom);
                }
            }
        }

        public int? InstrumentsTo
        {
            get { return Filter.InstrumentsTo; }
            set
            {
                if (Filter.InstrumentsTo != value)
                {
                    Filter.InstrumentsTo = value;
                    RaisePropertyChanged(() => InstrumentsTo);
                }
            }
        }

        /// <summary>
        /// Also raises IsInstrumentsToEnabled, because that property is computed from this value.
        /// </summary>
        public ReportNumericFilterTypeEnum InstrumentFilterType
        {
            get { return Filter.InstrumentFilterType; }
            set
            {
                if (Filter.InstrumentFilterType != value)
                {
                    Filter.InstrumentFilterType = value;
                    RaisePropertyChanged(() => InstrumentFilterType);
                    RaisePropertyChanged(() => IsInstrumentsToEnabled);
                }
            }
        }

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

        /// <summary>
        /// Exposed as the plain IInteractionRequest so the view can attach its dialog trigger,
        /// while this class keeps the typed field to call Raise.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        #endregion

        #region Private Methods

        /// <summary>
        /// The dialog gets the same list instance as Content and is expected to toggle IsSelected
        /// on its items. Only a confirmed close is applied; a cancel leaves the filter as it was.
        /// The callback casts Content back to List&lt;SelectedItemViewModel&gt;, so the dialog must
        /// hand back a list of that type.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                    new Confirmation
                    {
                        Title = title,
                        Content = content
                    },
                    confirmation =>
                    {
                        if (confirmation.Confirmed)
                        {
                            HandleMultiSelectResponse(
                                (List<SelectedItemViewModel>)confirmation.Content
                            );
                        }
                    }
                );
        }

        /// <summary>
        /// Routes the reply by the picker recorded in _selectedItemEnum. There is no default
        /// branch, so a value not listed is ignored.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.DespatchLocation:
                    UpdateDespatchLocationFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, selections go back to only the user's default site and the other three
        /// lists are cleared to null. With false, it only turns empty lists into null; Search calls
        /// it that way. For example, unchecking every site leaves an empty ProcessingSiteIds, which
        /// becomes null here.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // Nothing to normalise before a filter exists.
            if (Filter == null)
                return;

            if (reset)
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.SpecialityIds = null;
                Filter.DespatchLocationIds = null;
                Filter.ItemTypeIds = null;
            }
            else
            {
                if ((Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count == 0))
                    Filter.ProcessingSiteIds = null;

                if ((Filter.DespatchLocationIds != null) && (Filter.DespatchLocationIds.Count == 0))
                    Filter.DespatchLocationIds = null;

                if ((Filter.ItemTypeIds != null) && (Filter.ItemTypeIds.Count == 0))
                    Filter.ItemTypeIds = null;

                if ((Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count == 0))
                    Filter.SpecialityIds = null;
            }
        }

        /// <summary>
        /// Clears one selection, chosen by the DTO property name passed in, and refreshes the
        /// matching Is*Selected flag. An unknown name changes nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;

                case "DespatchLocationIds":
                    Filter.DespatchLocationIds = null;
                    RaisePropertyChanged(() => IsDespatchLocationSelected);
                    break;

                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;

                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
            }
        }
        
        #endregion

        #region Processing Site

        /// <summary>
        /// Opens the processing site picker from _processingSiteList.
        /// </summary>
        private void ShowProcessingSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_processingSiteList == null)
            {
                return;
            }
            // Must be set before ShowMultiSelect raises the request, because the callback reads it
            // to pick UpdateProcessingSiteFilter.
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // The lookup list is filled asynchronously by InitViewData. No dialog opens until
                // the load has completed.
                foreach (var item in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // Inactive sites are hidden unless already selected. For example, a saved
                    // filter that names a site deactivated since then still lists that site,
                    // checked, so the user can see it and uncheck it.
                    if (item.IsActive || ((Filter != null) && (Filter.ProcessingSiteIds != null) && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-checks items whose ids are already in the filter, so the dialog opens showing
            // the current selection.
            if ((Filter != null) && (Filter.ProcessingSiteIds != null))
            {
                foreach (var item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        /// <summary>
        /// Replaces the whole list with the checked ids. If nothing is checked, the result is an
        /// empty list, not null, until Search or ResetMultiSiteLists normalises it.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty list. Unlike the Show method, it does not check
        /// Filter for null.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get
            {
                return ((Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count > 0));
            }
        }
        
        #endregion

        #region Despatch Location

        /// <summary>
        /// Same flow as ShowProcessingSite, but the items come from the transfer point list and are
        /// matched against DespatchLocationIds.
        /// </summary>
        private void ShowDespatchLocation()
        {
            if (_transferPointList == null)
            {
                return;
            }
            // Set before raising so the callback routes the reply to UpdateDespatchLocationFilter.
            _selectedItemEnum = MultiSelectEnum.DespatchLocation;

            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    // An inactive transfer point appears only if its id is already among the
                    // selected despatch locations.
                    if (item.IsActive || ((Filter != null) && (Filter.DespatchLocationIds != null) && Filter.DespatchLocationIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if ((Filter != null) && (Filter.DespatchLocationIds != null))
            {
                foreach (var item in content.Where(x => Filter.DespatchLocationIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Despatch Location");
        }

        /// <summary>
        /// Overwrites DespatchLocationIds with the checked ids. A null reply leaves the current
        /// selection alone.
        /// </summary>
        private void UpdateDespatchLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.DespatchLocationIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsDespatchLocationSelected);
            }
        }

        /// <summary>
        /// Drives the view's indicator that a despatch location filter is active.
        /// </summary>
        public bool IsDespatchLocationSelected
        {
            get
            {
                return ((Filter.DespatchLocationIds != null) && (Filter.DespatchLocationIds.Count > 0));
            }
        }

        #endregion

        #region Item Type

        /// <summary>
        /// Same flow again, for item types from the combined pack item type lookup.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _itemTypeList)
                {
                    // An inactive item type appears only if it is already selected.
                    if (item.IsActive || ((Filter != null) && (Filter.ItemTypeIds != null) && Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if ((Filter != null) && (Filter.ItemTypeIds != null))
            {
                foreach (var item in content.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Item Type");
        }

        /// <summary>
        /// Overwrites ItemTypeIds with the checked ids. Unchecking all leaves an empty list.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get
            {
                return ((Filter.ItemTypeIds != null) && (Filter.ItemTypeIds.Count > 0));
            }
        }

        #endregion

        #region Speciality

        /// <summary>
        /// Same flow for pack specialities.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;

            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _specialityList)
                {
                    // An inactive speciality appears only if it is already selected.
                    if (item.IsActive || ((Filter != null) && (Filter.SpecialityIds != null) && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if ((Filter != null) && (Filter.SpecialityIds != null))
            {
                foreach (var item in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        /// <summary>
        /// Overwrites SpecialityIds with the checked ids and refreshes IsSpecialitySelected.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();

                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get
            {
                return ((Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count > 0));
            }
        }
        
        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs the base setup first, because the steps below read Filter. The four lookup requests
        /// run asynchronously, and each assigns its list inside its own callback.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Turns the filter's stored TimeSpan back into the DateTime the picker binds to.
            // Assigning through the property keeps _timeFrom and Filter.TimeFrom in step.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom,
                value =>
                {
                    TimeFrom = value;
                });

            ConvertFilterTimeSpanToDate(Filter.TimeTo,
                value =>
                {
                    TimeTo = value;
                });

            // Built only on the first call, so later calls keep the same collection instance that
            // the view is already bound to.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Like);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWidth);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
            }

            // Until this callback runs, _itemTypeList stays null and the item type picker will not
            // open.
            _dataService.GetAllCombinedPackItemTypes(list =>
                {
                    _itemTypeList = new List<LookupHeaderDTO>(list);
                },
                true
            );

            _dataService.GetAllProcessingSiteLocations(list =>
                {
                    _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true
            );

            _dataService.GetAllTransferPoints(list =>
                {
                    _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true
            );

            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            },
                true
            );
        }

        /// <summary>
        /// Empty id lists are turned into null before the base search runs, so a picker with
        /// nothing checked behaves like one never used.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The callback given to the base class clears both times, sets DateFrom to today and
        /// chooses time independent from date before passing the filter on. The lines after the
        /// base call work on Filter itself, not on that callback argument.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportOperatorProductionHoursFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                 filter =>
                 {
                     TimeFrom = null;
                     TimeTo = null;

                     filter.DateFrom = DateTime.Today;
                     filter.IsTimeIndependentFromDate = true;
                     filter.IsTimeLinkedToDate = false;

                     callback(filter);
                 }
             );

            // A new default filter starts with only the user's default site selected, the same
            // selection ResetMultiSiteLists(true) gives.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            // Both flags are raised because the callback set them on the DTO directly, bypassing
            // the setters that would notify.
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged(() => IsTimeLinkedToDate);
            
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.OperatorProductionHoursFilter;
        }

        /// <summary>
        /// Dates are cleared so a saved filter carries no fixed dates, and the TimeSpans are copied
        /// into their tick fields, which UpdateFilterSettingsAfterLoad reads back. This changes the
        /// live Filter before the base save logic runs.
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
        /// Keeps the dates now on screen in the time fields, so that UpdateFilterSettingsAfterLoad
        /// can put them back after a saved filter, which holds no dates, replaces them.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// First restores the kept dates, then rebuilds the times from ticks in two steps: ticks to
        /// TimeSpan in Filter, then TimeSpan to the DateTime for the pickers.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // The two flags should differ. If a loaded filter has both true or both false, it
            // falls back to time independent from date; for example, false and false becomes
            // independent true, linked false.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Names the picker that is open, so the shared interaction request's reply can be routed
        /// to the right update method.
        /// </summary>
        private enum MultiSelectEnum
        {
            ProcessingSite,
            DespatchLocation,
            ItemType,
            Speciality
        }
        #endregion
    }
}
