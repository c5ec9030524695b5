/*
 * Drives the filter panel for the IAP Typhoon packing item history report, exposing the filter's
 * fields as bindable properties that write through to Filter. Four multi-select pickers are fed
 * from lookup lists that InitViewData requests from ILookupsDataService. Each picker command
 * builds a tick list, records the open picker in _selectedItemEnum and raises SelectedItemRequest;
 * on confirmation HandleMultiSelectResponse writes the ticked ids into the filter. Times of day
 * are kept locally as DateTime values and converted for the filter, and the save and load
 * overrides move dates and times between their live and stored forms.
 */
#region namespace

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Exceptions;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

#endregion // namespace

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported under its interface for MEF composition and built through the importing constructor
    /// below, which receives the lookup service.
    /// </summary>
    [Export(typeof(IIAPTyphoonPackingReportFilterViewModel))]
    public sealed class IAPTyphoonPackingReportFilterViewModel : ReportFilterSearchViewModel<ReportIAPTyphoonPackingFilterDTO>, IIAPTyphoonPackingReportFilterViewModel
    {
        #region fields

        /// <summary>
        /// Source of the four lookup lists; it is only called from InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Commands for the four pickers. Only the operator command has a can-execute check; the
        /// other Show methods instead return early while their list is still null.
        /// </summary>
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectItemTypeCommand;

        /// <summary>
        /// Records which picker opened the dialog. Each Show method sets it just before the request
        /// is raised, and HandleMultiSelectResponse reads it when the confirmation comes back, so
        /// one shared request serves all four pickers.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Shared by all four pickers; each Raise carries the tick list as the Confirmation
        /// content.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Cached lookup lists. Each stays null until the matching data service callback in
        /// InitViewData assigns it, and the Show methods treat null as not loaded yet.
        /// </summary>
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;

        /// <summary>
        /// Choices offered for DescriptionFilterType, filled once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// Local time-of-day values bound by the view. CheckFilterSettingsBeforeLoad also borrows
        /// them to carry DateFrom and DateTo across a filter load.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion // fields

        #region construction and finalization

        /// <summary>
        /// The commands and the request are created here so the bound properties are never null;
        /// the lookup lists stay null until InitViewData.
        /// </summary>
        [ImportingConstructor]
        public IAPTyphoonPackingReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // ShowOperatorEnabled keeps this command unavailable until the operator list arrives;
            // the callback in InitViewData calls RaiseCanExecuteChanged so the command is queried
            // again.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion // construction and finalization

        #region Commands

        public ICommand SelectSpecialityCommand => _selectSpecialityCommand;

        public ICommand SelectProcessingSiteCommand => _selectProcessingSiteCommand;

        public ICommand SelectOperatorCommand => _selectOperatorCommand;

        public ICommand SelectItemTypeCommand => _selectItemTypeCommand;

        #endregion // Commands

        #region properties

        // Group box title

        public string Title => "IAP Typhoon Packing Item History Report Filter";

        /// <summary>
        /// The date properties hold no state of their own and read and write Filter directly. The
        /// inequality check means that setting the same value raises no PropertyChanged.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return this.Filter.DateFrom; }
            set
            {
                if (this.Filter.DateFrom != value)
                {
                    this.Filter.DateFrom = value;
                    this.RaisePropertyChanged(() => this.DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get { return this.Filter.DateTo; }
            set
            {
                if (this.Filter.DateTo != value)
                {
                    this.Filter.DateTo = value;
                    this.RaisePropertyChanged(() => this.DateTo);
                }
            }
        }

        /// <summary>
        /// Unlike the dates, the DateTime bound by the view is kept in _timeFrom, and only the form
        /// returned by ConvertDateToTimeSpan is written to Filter.TimeFrom. Setting the value
        /// through this setter keeps the two in step.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;

                    this.Filter.TimeFrom = this.ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => this.TimeFrom);
                }
            }
        }

        /// <summary>
        /// Mirrors TimeFrom for the end of the time range.
        /// </summary>
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;

                    this.Filter.TimeTo = this.ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => this.TimeTo);
                }
            }
        }

        public string Description
        {
            get { return this.Filter.Description; }
            set
            {
                if (this.Filter.Description != value)
                {
                    this.Filter.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        /// <summary>
        /// Chooses how Description is matched; the view offers the values held in
        /// DescriptionFilterList.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return this.Filter.DescriptionFilterType; }
            set
            {
                if (this.Filter.DescriptionFilterType != value)
                {
                    this.Filter.DescriptionFilterType = value;
                    this.RaisePropertyChanged(() => this.DescriptionFilterType);
                }
            }
        }

        /// <summary>
        /// UniqueCode, UserCode and GIAI work like Description: plain pass-throughs to the filter,
        /// with no trimming or validation here.
        /// </summary>
        public string UniqueCode
        {
            get { return this.Filter.UniqueCode; }
            set
            {
                if (this.Filter.UniqueCode != value)
                {
                    this.Filter.UniqueCode = value;
                    this.RaisePropertyChanged(() => this.UniqueCode);
                }
            }
        }

        public string UserCode
        {
            get { return this.Filter.UserCode; }
            set
            {
                if (this.Filter.UserCode != value)
                {
                    this.Filter.UserCode = value;
                    this.RaisePropertyChanged(() => this.UserCode);
                }
            }
        }

        public string GIAI
        {
            get { return this.Filter.GIAI; }
            set
            {
                if (this.Filter.GIAI != value)
                {
                    this.Filter.GIAI = value;
                    this.RaisePropertyChanged(() => this.GIAI);
                }
            }
        }

        public int? LotNumber
        {
            get { return this.Filter.LotNumber; }
            set
            {
                if (this.Filter.LotNumber != value)
                {
                    this.Filter.LotNumber = value;
                    this.RaisePropertyChanged(() => this.LotNumber);
                }
            }
        }

        /// <summary>
        /// Created in InitViewData with Equals, Like and StartsWith. Assigning a different
        /// collection through this setter replaces the choices and notifies the view.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    this.RaisePropertyChanged(() => this.DescriptionFilterList);
                }
            }
        }

        /// <summary>
        /// The view observes this request to open the multi-select dialog; ShowMultiSelect raises
        /// it.
        /// </summary>
        public IInteractionRequest SelectedItemRequest => _selectedItemRequest;

        #endregion // properties

        #region multi select methods

        /// <summary>
        /// Wraps the tick list in a Confirmation and raises the shared request. On cancel the
        /// callback does nothing, so the filter keeps its previous ids. On confirm the content is
        /// cast back to List&lt;SelectedItemViewModel&gt;, so whatever answers the dialog must
        /// return that type.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Dispatches on the picker recorded by the last Show call. A value outside the four
            // cases leaves the filter untouched.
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
        /// With reset true, all four id lists are cleared except the processing site, which becomes
        /// a one-item list holding the user's default site. With reset false, each empty list
        /// becomes null and non-empty lists are kept. For example, a confirmed dialog with nothing
        /// ticked stores an empty list, and this turns it into null. Returns at once when there is
        /// no filter.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (this.Filter == null)
            {
                return;
            }

            if (reset)
            {
                this.Filter.SpecialityIds = null;
                this.Filter.ProcessingSiteIds = new List<Guid>();
                // The same default site that CreateDefaultFilter puts into a new filter.
                this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
                this.Filter.OperatorIds = null;
                this.Filter.ItemTypeIds = null;
            }
            else
            {
                if (this.Filter.SpecialityIds != null && this.Filter.SpecialityIds.Count == 0)
                {
                    this.Filter.SpecialityIds = null;
                }
                if (this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count == 0)
                {
                    this.Filter.ProcessingSiteIds = null;
                }
                if (this.Filter.OperatorIds != null && this.Filter.OperatorIds.Count == 0)
                {
                    this.Filter.OperatorIds = null;
                }
                if (this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Count == 0)
                {
                    this.Filter.ItemTypeIds = null;
                }
            }
        }

        /// <summary>
        /// Receives the filter property name of a picker, nulls that id list and notifies the
        /// matching Is...Selected flag so the view drops its selected indicator. An unknown fieldId
        /// is ignored.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "SpecialityIds":
                    this.Filter.SpecialityIds = null;
                    this.RaisePropertyChanged(() => this.IsSpecialitySelected);
                    break;
                case "ProcessingSiteIds":
                    this.Filter.ProcessingSiteIds = null;
                    this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    this.Filter.OperatorIds = null;
                    this.RaisePropertyChanged(() => this.IsOperatorSelected);
                    break;
                case "ItemTypeIds":
                    this.Filter.ItemTypeIds = null;
                    this.RaisePropertyChanged(() => this.IsItemTypeSelected);
                    break;
            }
        }

        #endregion // multi select methods

        #region public filter properties

        #region SpecialityIds

        /// <summary>
        /// Builds the speciality tick list and opens the dialog.
        /// </summary>
        private void ShowSpeciality()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_specialityList == null)
            {
                return;
            }
            // Must be set before ShowMultiSelect, because the confirmation handler reads it to
            // know which filter list to update.
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                // show all
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // show only the active ones
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    // An inactive item stays in the list when it is already in the filter, so an
                    // existing choice can still be seen and unticked. For example, an inactive
                    // speciality whose Id is in SpecialityIds appears and is ticked below.
                    if (item.IsActive || (this.Filter != null && this.Filter.SpecialityIds != null &&
                        this.Filter.SpecialityIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-ticks every listed item whose Id is already in the filter, so the dialog opens
            // showing the current selection.
            if (this.Filter != null && this.Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => this.Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Speciality");
        }

        /// <summary>
        /// Replaces the ids with those ticked in the response; a null response changes nothing.
        /// Ticking nothing stores an empty list, which Search later turns into null.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => this.IsSpecialitySelected);
            }
        }

        /// <summary>
        /// True only when at least one speciality id is set; both null and an empty list count as
        /// no selection.
        /// </summary>
        public bool IsSpecialitySelected
        {
            get
            {
                return (this.Filter.SpecialityIds != null && this.Filter.SpecialityIds.Count > 0);
            }
        }

        #endregion // SpecialityIds

        #region ProcessingSiteIds

        /// <summary>
        /// Follows the same steps as ShowSpeciality over the processing site list, which
        /// InitViewData sorts by Description.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                // show all
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // show only the active ones

                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive || (this.Filter != null && this.Filter.ProcessingSiteIds != null &&
                        this.Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (this.Filter != null && this.Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => this.Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Processing Site");
        }

        /// <summary>
        /// Replaces ProcessingSiteIds with the ticked ids, including the default site that
        /// CreateDefaultFilter put there.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get
            {
                return (this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count > 0);
            }
        }

        #endregion // ProcessingSiteIds

        #region OperatorIds

        /// <summary>
        /// Can-execute check for the operator command; it is false until the operator list has been
        /// loaded.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Unlike the other Show methods, this one has no null check; ShowOperatorEnabled reports
        /// the command as unavailable while _operatorList is null. Otherwise it follows the same
        /// steps as ShowSpeciality.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                // show all
                foreach (ForeignKeyItem item in _operatorList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // show only the active ones

                foreach (ForeignKeyItem item in _operatorList)
                {
                    if (item.IsActive || (this.Filter != null && this.Filter.OperatorIds != null &&
                        this.Filter.OperatorIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (this.Filter != null && this.Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => this.Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Operator");
        }

        /// <summary>
        /// Same rules as UpdateSpecialityFilter, applied to OperatorIds.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => this.IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get
            {
                return (this.Filter.OperatorIds != null && this.Filter.OperatorIds.Count > 0);
            }
        }

        #endregion // OperatorIds

        #region ItemTypeIds

        /// <summary>
        /// Follows the same steps as ShowSpeciality over item types, which InitViewData limits to
        /// PackConfigure lookups.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                // show all
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // show only the active ones

                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    if (item.IsActive || (this.Filter != null && this.Filter.ItemTypeIds != null &&
                        this.Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (this.Filter != null && this.Filter.ItemTypeIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => this.Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => this.IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get
            {
                return (this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Count > 0);
            }
        }

        #endregion // ItemTypeIds

        #endregion // public filter properties

        #region ViewModelBase

        /// <summary>
        /// Runs the base setup first, then restores the time pickers, builds the description
        /// choices and requests the four lookup lists. Each list field stays null until its
        /// callback assigns it.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // date time from filter
            this.ConvertFilterTimeSpanToDate(this.Filter.TimeFrom, (value) => { this.TimeFrom = value; });
            // Both callbacks go through the TimeFrom and TimeTo setters, so the local picker
            // values and the filter's converted times are updated together.
            this.ConvertFilterTimeSpanToDate(this.Filter.TimeTo, (value) => { this.TimeTo = value; });

            // general
            if (_descriptionFilterList == null)
            {
                // The null check means repeated initialisation keeps the existing collection
                // instead of building a new one.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Like);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }

            // retrieve item type lookups
            _dataService.GetAllInstrumentPackItemTypes(
            list =>
            {
                // Keeps only lookups whose Name is PackConfigure; all other item type lookups are
                // dropped.
                _itemTypeList = new List<LookupHeaderDTO>(list.Where(x => x.Name == LookupNameEnum.PackConfigure));
            }, true);

            // retrieve processing site lookups
            _dataService.GetAllProcessingSiteLocations(
            list =>
            {
                // Sorted by Description for display in the picker.
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // retrieve speciality lookups
            _dataService.GetAllPackSpecialities(
            list =>
            {
                // Kept in the order the service returns.
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            // retrieve operator (tracking history) lookups
            List<TrackedEntityStatusEnum> listTypes = new List<TrackedEntityStatusEnum>();
            // Operators are limited to those in tracking history with the Packed or AutoPacked
            // status.
            listTypes.Add(TrackedEntityStatusEnum.Packed);
            listTypes.Add(TrackedEntityStatusEnum.AutoPacked);

            _dataService.GetAllTrackingHistoryOperatorsByStatus(listTypes,
            list =>
            {
                // Sorted by Description; the command is then queried again so the operator picker
                // becomes available.
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // bind
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        /// <summary>
        /// Turns empty id lists into null before the base search runs with the filter.
        /// </summary>
        protected override void Search()
        {
            this.ResetMultiSiteLists(false);

            base.Search();
        }

        /// <summary>
        /// The base callback runs first and clears the times and sets DateFrom to the start of
        /// today; the processing site is then replaced with the user's default site, so a fresh
        /// filter is limited to their own site. ResetSavedFilter runs last, after the site list is
        /// in place.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportIAPTyphoonPackingFilterDTO> callback)
        {
            // create default
            base.CreateDefaultFilter(
                filter =>
                {
                    // The times are cleared through the properties, so both the local picker
                    // values and the filter's times are reset. DateFrom is set on the filter
                    // passed to the callback.
                    this.TimeFrom = null;
                    this.TimeTo = null;
                    filter.DateFrom = DateTime.Today;

                    callback(filter);
                });

            // replace
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            // Notifies the view that a processing site is now selected.
            this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);

            base.ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.IAPTyphoonPacking;
        }

        /// <summary>
        /// Before saving, the concrete dates are cleared and the times are stored as ticks in
        /// TimeFromTicks and TimeToTicks; UpdateFilterSettingsAfterLoad turns the ticks back into
        /// times. The base step then runs with the amended filter.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Update filter class

            // we store the time span separately from the date time filter
            this.Filter.DateFrom = null;
            this.Filter.DateTo = null;

            // date time from filter
            this.Filter.TimeFromTicks = this.ConvertTimeSpanToTicks(this.Filter.TimeFrom);
            this.Filter.TimeToTicks = this.ConvertTimeSpanToTicks(this.Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Copies the current DateFrom and DateTo into _timeFrom and _timeTo, used here only as
        /// holders, so UpdateFilterSettingsAfterLoad can put the dates back after loading; saved
        /// filters carry no dates.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Force load dates

            _timeFrom = this.Filter.DateFrom;
            _timeTo = this.Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Order matters here: the held dates must be written back before the TimeFrom and TimeTo
        /// setters below overwrite _timeFrom and _timeTo.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Force set dates

            this.DateFrom = _timeFrom;
            this.DateTo = _timeTo;

            // Update

            // date time from filter
            this.Filter.TimeFrom = this.ConvertTicksToTimeSpan(this.Filter.TimeFromTicks);
            this.Filter.TimeTo = this.ConvertTicksToTimeSpan(this.Filter.TimeToTicks);

            // Rebuilds the DateTime picker values from the restored times; the setters also write
            // the converted times back to the filter.
            this.TimeFrom = this.ConvertTimeSpanToDate(this.Filter.TimeFrom);
            this.TimeTo = this.ConvertTimeSpanToDate(this.Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion // ViewModelBase

        #region private types

        /// <summary>
        /// Identifies which of the four pickers opened the shared dialog.
        /// </summary>
        private enum MultiSelectEnum
        {
            Speciality = 0,
            ProcessingSite = 1,
            Operator = 2,
            ItemType = 3
        }

        #endregion // private types
    }
}
