/*
 * Backs the filter screen of the IAP packing summary report by exposing the fields of the
 * inherited ReportIAPPackingFilterDTO Filter as bindable properties, plus six multi-select pickers
 * whose chosen Ids go into the filter's Id lists. InitViewData loads the lookup lists
 * asynchronously through ILookupsDataService callbacks. Each picker records which list it is in
 * _selectedItemEnum and opens a dialog through one shared InteractionRequest; on confirmation,
 * HandleMultiSelectResponse routes the result to the matching Update method. Search turns empty Id
 * lists into null first. Saving clears the dates and stores times as ticks, and loading keeps the
 * current dates and rebuilds the times from those ticks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports the class under its interface, so consumers resolve it by
    /// IIAPPackingSummaryReportFilterViewModel rather than by the concrete type.
    /// </summary>
    [Export(typeof(IIAPPackingSummaryReportFilterViewModel))]
    public sealed class IAPPackingSummaryReportFilterViewModel : ReportFilterSearchViewModel<ReportIAPPackingFilterDTO>, IIAPPackingSummaryReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Supplies every lookup list; it is called only from InitViewData and answers through
        /// callbacks, not return values.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// One command per picker; each command opens the matching Show method's dialog.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectCategoryCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectItemTypeCommand;

        /// <summary>
        /// Records which picker opened the pending dialog, because all six share
        /// _selectedItemRequest and its callback has no other way to know where the answer belongs.
        /// It is set just before each dialog is raised.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The single interaction request that the view listens to for every multi-select dialog.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// The lookup lists stay null until their data service callbacks run, and each Show method
        /// (or the operator command's CanExecute) checks that null before opening a dialog.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _categoryList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// These hold the time pickers' DateTime values, while the filter itself holds the
        /// converted form in Filter.TimeFrom and Filter.TimeTo. Around a load they briefly hold the
        /// dates instead; see CheckFilterSettingsBeforeLoad.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Constructors

        /// <summary>
        /// MEF calls this constructor and supplies the lookups data service. The commands and the
        /// request are created here once and reused for the lifetime of the view model.
        /// </summary>
        [ImportingConstructor]
        public IAPPackingSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command has a CanExecute predicate, so it stays disabled until the
            // operator list arrives. The other pickers guard with a null check inside their Show
            // method instead.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Commands

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }
        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }
        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
        }
        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }
        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }
        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The fixed title shown for this filter screen.
        /// </summary>
        public string Title { get { return "IAP Packing Item History Report Filter"; } }

        /// <summary>
        /// Each of these properties reads and writes the matching Filter member directly and raises
        /// PropertyChanged only when the value actually differs, so setting the same value again
        /// raises no event.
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
        /// Unlike the date properties, the time pickers keep their own DateTime field and also
        /// write a converted value into Filter.TimeFrom. Setting null passes null to
        /// ConvertDateToTimeSpan.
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

        public Int32? LotNumber
        {
            get { return Filter.LotNumber; }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        public Boolean? IsTrackable
        {
            get { return Filter.IsTrackable; }
            set
            {
                if (Filter.IsTrackable != value)
                {
                    Filter.IsTrackable = value;
                    RaisePropertyChanged(() => IsTrackable);
                }
            }
        }

        /// <summary>
        /// The choices offered for how Description is matched. InitViewData fills it once with
        /// StartsWith, Contains and EndsWith, in that order.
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

        /// <summary>
        /// The view binds to this property to show the multi-select dialog raised by
        /// ShowMultiSelect.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        #endregion

        #region Multi Select

        /// <summary>
        /// Raises the shared dialog with the prepared items as its content. Only a confirmed dialog
        /// reaches HandleMultiSelectResponse, so a cancelled one leaves the filter's Id lists as
        /// they were.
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
                        // The cast expects the confirmation's Content to come back as a
                        // List<SelectedItemViewModel>, which is the type that was passed in.
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                }
             );
        }

        /// <summary>
        /// Dispatches on _selectedItemEnum, which the Show method set before raising the dialog. A
        /// value not listed here would leave the filter untouched.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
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
        /// With reset true, all six Id lists are cleared, except that processing sites are reset to
        /// the single default site location, matching CreateDefaultFilter. With false, only lists
        /// that exist but are empty become null.
        /// </summary>
        private void ResetMultiSiteLists(Boolean reset)
        {
            if (Filter == null)
                return;

            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.CategoryIds = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
            }
            else
            {
                // A picker confirmed with nothing ticked leaves an empty list. Turning it into
                // null here means the search gets the same value as a picker that was never used.
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }
                if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0)
                {
                    Filter.CategoryIds = null;
                }
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }
            }
        }

        /// <summary>
        /// The fieldId strings match the filter's Id property names, and any other string is
        /// ignored. Unlike confirming a picker with nothing ticked, clearing sets the list to null,
        /// and the matching IsXSelected property is raised so the view updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "CategoryIds":
                    Filter.CategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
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

        #region HUB

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // This must be set before ShowMultiSelect, so the dialog's callback routes its answer
            // to UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            var content = new List<SelectedItemViewModel>();
            // When IsShowInactive is true, every transfer point is listed. Otherwise, inactive
            // ones appear only if they are already in the filter, so an existing choice stays
            // visible and can be unticked.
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
                    // Example: A is active, B is inactive and already in TransferPointIds, and C
                    // is inactive and not chosen. The dialog then lists A and B, and B is
                    // pre-ticked below.
                    if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Pre-ticks the items already in the filter, so the dialog opens showing the current
            // selection.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var item in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(
                content,
                "Select Transfer Point"
                );
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole list with the Ids ticked in the dialog. Ticking nothing gives
                // an empty list, which makes IsTransferPointSelected false.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-empty list, so both null and empty count as no selection.
        /// </summary>
        public Boolean IsTransferPointSelected
        {
            get
            {
                return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0;
            }
        }

        private void ShowSpeciality()
        {
            // Returns quietly while the speciality lookup has not arrived. Otherwise this follows
            // the same list, pre-tick and raise steps as ShowTransferPoint.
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
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(
                content,
                "Select Speciality"
                );
        }

        /// <summary>
        /// Overwrites SpecialityIds with the ticked Ids and raises IsSpecialitySelected so the view
        /// updates.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public Boolean IsSpecialitySelected
        {
            get
            {
                return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern as ShowTransferPoint, applied to _categoryList and Filter.CategoryIds.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;

            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _categoryList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _categoryList)
                {
                    if (item.IsActive || (Filter != null && Filter.CategoryIds != null && Filter.CategoryIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.CategoryIds != null)
            {
                foreach (var item in content.Where(x => Filter.CategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(
                content,
                "Select Category"
                );
        }

        /// <summary>
        /// Overwrites CategoryIds with the ticked Ids, which is empty when nothing was ticked.
        /// </summary>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public Boolean IsCategorySelected
        {
            get
            {
                return Filter.CategoryIds != null && Filter.CategoryIds.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern, applied to processing sites. Because CreateDefaultFilter pre-fills the
        /// default site location, that site usually opens already ticked.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(
                content,
                "Select Processing Site"
                );
        }

        /// <summary>
        /// Overwrites ProcessingSiteIds with the ticked Ids, which can drop the default site that
        /// CreateDefaultFilter put there.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public Boolean IsProcessingSiteSelected
        {
            get
            {
                return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// CanExecute for the operator command. It turns true once InitViewData's operator callback
        /// sets the list and raises CanExecuteChanged.
        /// </summary>
        private Boolean ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Unlike the other pickers, this one has no null check on its list; it relies on
        /// ShowOperatorEnabled to keep the command disabled until _operatorList is set.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _operatorList)
                {
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var item in content.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(
                content,
                "Select Operator"
                );
        }

        /// <summary>
        /// Overwrites OperatorIds with the ticked operator Ids and raises IsOperatorSelected.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public Boolean IsOperatorSelected
        {
            get
            {
                return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern as the other pickers, applied to _itemTypeList and Filter.ItemTypeIds.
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
                    if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var item in content.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(
                content,
                "Select Item Type"
                );
        }

        /// <summary>
        /// Overwrites ItemTypeIds with the ticked Ids and raises IsItemTypeSelected.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public Boolean IsItemTypeSelected
        {
            get
            {
                return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The lookup lists load through callbacks. A picker opened before its callback has run
        /// opens no dialog, and the operator command is enabled only once _operatorList is set.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // This goes through the TimeFrom and TimeTo setters, so the time pickers show the
            // filter's times and Filter.TimeFrom and Filter.TimeTo are rewritten from the
            // converted value.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Built only on the first call, so later InitViewData calls keep the same collection
            // instance the view is bound to.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // Each callback replaces its list wholesale. Item types, specialities and categories
            // keep the order the service returns, while processing sites, transfer points and
            // operators are sorted by Description.
            _dataService.GetAllCombinedPackItemTypes((list) =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllTransferPoints((list) =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllPackSpecialities((list) =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllPackCategories((list) =>
            {
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);

            // Get the operators but filtered on ony those statuses we are interested in. i.e. packing / decontamiation
            var reportTypeList = new List<TrackedEntityStatusEnum>();
            reportTypeList.Add(TrackedEntityStatusEnum.IAPDecontaminated);
            reportTypeList.Add(TrackedEntityStatusEnum.IAPDecontaminationPass);
            reportTypeList.Add(TrackedEntityStatusEnum.IAPDecontaminationFail);
            reportTypeList.Add(TrackedEntityStatusEnum.IAPDecontaminationQuarantine);
            reportTypeList.Add(TrackedEntityStatusEnum.IAPPacked);
            reportTypeList.Add(TrackedEntityStatusEnum.IAPPackingPass);
            reportTypeList.Add(TrackedEntityStatusEnum.IAPPackingFail);
            // Only this callback raises CanExecuteChanged, because the operator command is the
            // only one whose availability depends on its list.
            _dataService.GetAllTrackingHistoryOperatorsByStatus(reportTypeList, (list) =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        protected override void Search()
        {
            // Empty Id lists must become null before the base search runs; see
            // ResetMultiSiteLists.
            ResetMultiSiteLists(false);

            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportIAPPackingFilterDTO> callback)
        {
            // Inside the callback, the time pickers are cleared and the default start date is set
            // to today before the filter is passed on to the caller's callback.
            base.CreateDefaultFilter(filter =>
            {
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;

                callback(filter);
            });

            // Only Tracked entities from the IAP can be processed!
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            // Raising IsProcessingSiteSelected makes the processing site picker show as selected
            // right away.
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies which report the saved filter settings belong to.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.IAPPackingSummaryReport;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // The date range is cleared before saving, so a saved filter carries no dates. The
            // times are kept as ticks in TimeFromTicks and TimeToTicks.
            Filter.DateFrom = null;
            Filter.DateTo = null;

            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Holds the current dates in the time fields for the duration of the load, so
            // UpdateFilterSettingsAfterLoad can put them back.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Restores the dates kept by CheckFilterSettingsBeforeLoad, because the saved settings
            // had them cleared.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // Rebuilds the filter's times from the saved ticks, then sets the time pickers from
            // them. Those setters overwrite the dates held in _timeFrom and _timeTo.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

        #region Enums

        /// <summary>
        /// One value per picker. It tells the shared dialog callback which Update method should
        /// receive the result.
        /// </summary>
        enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            Category,
            ProcessingSite,
            Operator,
            ItemType
        }

        #endregion
    }
}
