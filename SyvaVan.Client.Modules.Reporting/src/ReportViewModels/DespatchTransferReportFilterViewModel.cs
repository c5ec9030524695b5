/*
 * Builds the filter for the Despatch Transfer Item report by binding its properties straight onto
 * the inherited Filter object, so every edit in the view lands in the filter that is searched,
 * saved and loaded. Six multi-select commands share one flow: a Show method builds a checklist
 * from a lookup list, records which field it serves in _selectedItemEnum, and raises one shared
 * interaction request, whose confirmed answer HandleMultiSelectResponse routes back to the
 * matching Update method. InitViewData fills the lookup lists through asynchronous service
 * callbacks. The base-class overrides set defaults, collapse empty selections before a search, and
 * convert the time fields around saving and loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.ObjectModel;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported under its interface, so consumers import it through
    /// IDespatchTransferReportFilterViewModel and build it with the importing constructor.
    /// </summary>
    [Export(typeof(IDespatchTransferReportFilterViewModel))]
    public sealed class DespatchTransferReportFilterViewModel :
        ReportFilterSearchViewModel<ReportDespatchTransferFilterDTO>, IDespatchTransferReportFilterViewModel
    {
        #region members

        /// <summary>
        /// Lookup service that InitViewData uses to load the transfer point, site, speciality, item
        /// type and operator lists.
        /// </summary>
        readonly ILookupsDataService _dataService;
        DelegateCommand _selectSentTransferPointCommand;
        DelegateCommand _selectDestTransferPointCommand;
        DelegateCommand _selectSpecialityCommand;
        DelegateCommand _selectProcessingSiteCommand;
        DelegateCommand _selectOperatorCommand;
        DelegateCommand _selectItemTypeCommand;
        /// <summary>
        /// Records which multi-select dialog is open, so the single shared confirmation callback
        /// can send the user's choices to the right filter field.
        /// </summary>
        MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The one request shared by all six multi-select dialogs; a confirmed answer is routed
        /// through _selectedItemEnum.
        /// </summary>
        InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Lookup lists stay null until their InitViewData callback runs; the Show methods and
        /// ShowOperatorEnabled treat null as not yet loaded.
        /// </summary>
        IList<ForeignKeyItem> _transferPointList;
        IList<LookupHeaderDTO> _specialityList;
        IList<ForeignKeyItem> _operatorList;
        IList<ForeignKeyItem> _processingSiteList;
        IList<LookupHeaderDTO> _itemTypeList;
        /// <summary>
        /// Choices for the Description and Requestor match-type selectors, built once in
        /// InitViewData.
        /// </summary>
        ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        ObservableCollection<ReportFilterTypeEnum> _requestorFilterList;
        /// <summary>
        /// View-side DateTime copies of the filter's time bounds; the setters keep Filter.TimeFrom
        /// and Filter.TimeTo in step, and CheckFilterSettingsBeforeLoad also borrows these fields
        /// to hold the dates while a saved filter loads.
        /// </summary>
        DateTime? _timeFrom;
        DateTime? _timeTo;

        #endregion members
        #region constructor

        /// <summary>
        /// MEF supplies the lookup service; only commands and the request are built here, because
        /// the lists load later in InitViewData.
        /// </summary>
        [ImportingConstructor]
        public DespatchTransferReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectSentTransferPointCommand = new DelegateCommand(ShowSentTransferPoint);
            _selectDestTransferPointCommand = new DelegateCommand(ShowDestTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command has a CanExecute check; the InitViewData operator callback
            // calls RaiseCanExecuteChanged so the button is re-queried once its list exists.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);

            // Created once and reused for every dialog, so the view binds to a single request
            // through SelectedItemRequest.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }
        #endregion constructor
        #region public

        public ICommand SelectSentTransferPointCommand { get { return _selectSentTransferPointCommand; } }
        public ICommand SelectDestTransferPointCommand { get { return _selectDestTransferPointCommand; } }
        public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }
        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }
        public ICommand SelectOperatorCommand { get { return _selectOperatorCommand; } }
        public ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }
        public string Title { get { return "Despatch Transfer Item Report Filter"; } }
        /// <summary>
        /// Like most properties below, this one has no backing field and reads and writes the
        /// Filter directly, raising a change only when the value really changes.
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
        /// The view edits a DateTime, but the filter stores a time span, so the setter keeps its
        /// own copy and passes the value through ConvertDateToTimeSpan.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Null is passed through the converter as well, which is how
                    // CreateDefaultFilter clears both time bounds by assigning null.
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
        /// This flag and IsTimeIndependentFromDate are a pair; each setter notifies both names so a
        /// view bound to either one refreshes when the other changes.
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
        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    // UpdateFilterSettingsAfterLoad repairs the pair when both flags come back
                    // equal, picking independent as the default.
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
        public int? LotNumber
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
        public string Requestor
        {
            get { return Filter.Requestor; }
            set
            {
                if (Filter.Requestor != value)
                {
                    Filter.Requestor = value;
                    RaisePropertyChanged(() => Requestor);
                }
            }
        }
        public ReportFilterTypeEnum RequestorFilterType
        {
            get { return Filter.RequestorFilterType; }
            set
            {
                if (Filter.RequestorFilterType != value)
                {
                    Filter.RequestorFilterType = value;
                    RaisePropertyChanged(() => RequestorFilterType);
                }
            }
        }
        public bool IsStillOffsite
        {
            get { return Filter.IsStillOffsite; }
            set
            {
                if (Filter.IsStillOffsite != value)
                {
                    Filter.IsStillOffsite = value;
                    RaisePropertyChanged(() => IsStillOffsite);
                }
            }
        }
        /// <summary>
        /// Kept settable so the view can receive a replacement list; InitViewData fills the backing
        /// field only when it is still null.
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
        public ObservableCollection<ReportFilterTypeEnum> RequestorFilterList
        {
            get { return _requestorFilterList; }
            set
            {
                if (_requestorFilterList != value)
                {
                    _requestorFilterList = value;
                    RaisePropertyChanged(() => RequestorFilterList);
                }
            }
        }
        /// <summary>
        /// Exposed as IInteractionRequest so the view can attach the trigger that shows the
        /// checklist dialog and completes the callback.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion public
        #region multi-site handlers

        /// <summary>
        /// The callback runs when the dialog closes; only a confirmed answer is applied, so
        /// cancelling leaves the filter's IDs unchanged.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title) {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation => {
                if (confirmation.Confirmed) {
                    // The content is cast back to the list type it was sent as, and that list
                    // carries the IsSelected state the dialog ends with.
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }
        /// <summary>
        /// Depends on each Show method setting _selectedItemEnum before raising the request; any
        /// enum value without a case is ignored.
        /// </summary>
        void HandleMultiSelectResponse(List<SelectedItemViewModel> response) {
            switch (_selectedItemEnum) {
                case MultiSelectEnum.SentTransferPoint:
                    UpdateSentTransferPointFilter(response);
                    break;
                case MultiSelectEnum.DestTransferPoint:
                    UpdateDestTransferPointFilter(response);
                    break;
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
        /// With reset true, the selections go back to the default state: all lists null except
        /// processing sites, which hold only the user's default site location.
        /// </summary>
        void ResetMultiSiteLists(bool reset) {
            if (Filter == null) {
                return;
            }
            if (reset) {
                Filter.SentTransferPointIds = null;
                Filter.DestTransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
            } else {
                // Without reset, only empty lists are turned into null, so "nothing ticked"
                // reaches the search as an absent list rather than an empty one.
                if (Filter.SentTransferPointIds != null && Filter.SentTransferPointIds.Count == 0) {
                    Filter.SentTransferPointIds = null;
                }
                if (Filter.DestTransferPointIds != null && Filter.DestTransferPointIds.Count == 0) {
                    Filter.DestTransferPointIds = null;
                }
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0) {
                    Filter.SpecialityIds = null;
                }
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0) {
                    Filter.ProcessingSiteIds = null;
                }
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0) {
                    Filter.OperatorIds = null;
                }
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0) {
                    Filter.ItemTypeIds = null;
                }
            }
        }
        /// <summary>
        /// Called with a filter property name; each known name nulls that list and notifies its
        /// Is...Selected flag, and an unknown name does nothing.
        /// </summary>
        protected override void ClearMultiSelection(String fieldId) {
            switch (fieldId) {
                case "SentTransferPointIds":
                    Filter.SentTransferPointIds = null;
                    RaisePropertyChanged(() => IsSentTransferPointSelected);
                    break;
                case "DestTransferPointIds":
                    Filter.DestTransferPointIds = null;
                    RaisePropertyChanged(() => IsDestTransferPointSelected);
                    break;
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
        void ShowSentTransferPoint() {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null) {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.SentTransferPoint;
            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();
            // With IsShowInactive on, the whole list is offered; otherwise inactive entries appear
            // only when they are already in the filter, so a saved selection is never hidden.
            if (IsShowInactive) {
                foreach (ForeignKeyItem item in _transferPointList) {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            } else {
                // Example: entries A active, B inactive but already in SentTransferPointIds, C
                // inactive and unselected give a dialog of A and B, with B ticked by the next
                // step.
                foreach (ForeignKeyItem item in _transferPointList) {
                    if (item.IsActive || (Filter != null && Filter.SentTransferPointIds != null && Filter.SentTransferPointIds.Contains(item.Id))) {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Pre-ticks the entries whose Id is already in the filter, so the dialog opens showing
            // the current selection.
            if (Filter != null && Filter.SentTransferPointIds != null) {
                foreach (SelectedItemViewModel vm in selectedItems.Where(x => Filter.SentTransferPointIds.Contains(x.Id))) {
                    vm.IsSelected = true;
                }
            }
            ShowMultiSelect(selectedItems, "Select Source Transfer Point");
        }
        /// <summary>
        /// A null response is ignored; otherwise the list is rebuilt from the ticked items only, in
        /// dialog order.
        /// </summary>
        void UpdateSentTransferPointFilter(List<SelectedItemViewModel> response) {
            if (response != null) {
                // If everything is unticked, this stores an empty list, which
                // IsSentTransferPointSelected reports as false and Search turns into null.
                Filter.SentTransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSentTransferPointSelected);
            }
        }
        /// <summary>
        /// True only for a non-null list with at least one ID, so null and empty both read as no
        /// selection.
        /// </summary>
        public bool IsSentTransferPointSelected
        {
            get { return Filter.SentTransferPointIds != null && Filter.SentTransferPointIds.Count > 0; }
        }
        void ShowDestTransferPoint() {
            if (_transferPointList == null) {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DestTransferPoint;
            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();
            if (IsShowInactive) {
                foreach (ForeignKeyItem item in _transferPointList) {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            } else {
                foreach (ForeignKeyItem item in _transferPointList) {
                    if (item.IsActive || (Filter != null && Filter.DestTransferPointIds != null && Filter.DestTransferPointIds.Contains(item.Id))) {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.DestTransferPointIds != null) {
                foreach (SelectedItemViewModel vm in selectedItems.Where(x => Filter.DestTransferPointIds.Contains(x.Id))) {
                    vm.IsSelected = true;
                }
            }
            ShowMultiSelect(selectedItems, "Select Destination Transfer Point");
        }
        void UpdateDestTransferPointFilter(List<SelectedItemViewModel> response) {
            if (response != null) {
                Filter.DestTransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDestTransferPointSelected);
            }
        }
        public bool IsDestTransferPointSelected
        {
            get { return Filter.DestTransferPointIds != null && Filter.DestTransferPointIds.Count > 0; }
        }
        void ShowSpeciality() {
            if (_specialityList == null) {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();
            if (IsShowInactive) {
                foreach (LookupHeaderDTO item in _specialityList) {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            } else {
                foreach (LookupHeaderDTO item in _specialityList) {
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id))) {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.SpecialityIds != null) {
                foreach (SelectedItemViewModel vm in selectedItems.Where(x => Filter.SpecialityIds.Contains(x.Id))) {
                    vm.IsSelected = true;
                }
            }
            ShowMultiSelect(selectedItems, "Select Speciality");
        }
        void UpdateSpecialityFilter(List<SelectedItemViewModel> response) {
            if (response != null) {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }
        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }
        void ShowProcessingSite() {
            if (_processingSiteList == null) {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();
            if (IsShowInactive) {
                foreach (ForeignKeyItem item in _processingSiteList) {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            } else {
                foreach (ForeignKeyItem item in _processingSiteList) {
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id))) {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ProcessingSiteIds != null) {
                foreach (SelectedItemViewModel vm in selectedItems.Where(x => Filter.ProcessingSiteIds.Contains(x.Id))) {
                    vm.IsSelected = true;
                }
            }
            ShowMultiSelect(selectedItems, "Select Processing Site");
        }
        void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response) {
            if (response != null) {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }
        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }
        /// <summary>
        /// Used as the command's CanExecute, which keeps ShowOperator from running before
        /// _operatorList is loaded.
        /// </summary>
        bool ShowOperatorEnabled() {
            return _operatorList != null;
        }
        /// <summary>
        /// Unlike the other Show methods, there is no null check here; it relies on the command's
        /// CanExecute guard.
        /// </summary>
        void ShowOperator() {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();
            if (IsShowInactive) {
                foreach (ForeignKeyItem item in _operatorList) {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            } else {
                foreach (ForeignKeyItem item in _operatorList) {
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id))) {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null) {
                foreach (SelectedItemViewModel vm in selectedItems.Where(x => Filter.OperatorIds.Contains(x.Id))) {
                    vm.IsSelected = true;
                }
            }
            ShowMultiSelect(selectedItems, "Select Operator");
        }
        void UpdateOperatorFilter(List<SelectedItemViewModel> response) {
            if (response != null) {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }
        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }
        void ShowItemType() {
            if (_itemTypeList == null) {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();
            if (IsShowInactive) {
                foreach (LookupHeaderDTO item in _itemTypeList) {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            } else {
                foreach (LookupHeaderDTO item in _itemTypeList) {
                    if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id))) {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ItemTypeIds != null) {
                foreach (SelectedItemViewModel vm in selectedItems.Where(x => Filter.ItemTypeIds.Contains(x.Id))) {
                    vm.IsSelected = true;
                }
            }
            ShowMultiSelect(selectedItems, "Select Item Type");
        }
        void UpdateItemTypeFilter(List<SelectedItemViewModel> response) {
            if (response != null) {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }
        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        #endregion multi-site handlers
        #region base overrides

        /// <summary>
        /// Runs the base setup first, so the time conversions below read whatever Filter the base
        /// has prepared.
        /// </summary>
        protected override void InitViewData() {
            base.InitViewData();

            // The stored time spans are turned back into DateTime values and assigned through the
            // properties, so the view's copies and the filter match.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => { TimeTo = value; });

            // The null checks keep the same collections across repeated InitViewData calls instead
            // of replacing the ones the view is bound to.
            if (_descriptionFilterList == null) {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Like);
                _descriptionFilterList.Add(ReportFilterTypeEnum.BeginsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }
            if (_requestorFilterList == null) {
                _requestorFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _requestorFilterList.Add(ReportFilterTypeEnum.Like);
                _requestorFilterList.Add(ReportFilterTypeEnum.BeginsWith);
                _requestorFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // The lookup loads fill the lists through callbacks. The other Show commands have no
            // CanExecute guard, but they open no dialog until these lists have loaded.
            _dataService.GetAllCombinedPackItemTypes(list => {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllProcessingSiteLocations(list => {
                    // Transfer points, processing sites and operators are sorted by Description;
                    // item types and specialities keep the order the service returns.
                    _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllTransferPoints(list => {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllPackSpecialities(list => {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            // Operators are requested only for the DespatchSent and DespatchReceived statuses, so
            // the dialog offers operators with despatch tracking history.
            List<TrackedEntityStatusEnum> operatorStatusList = new List<TrackedEntityStatusEnum>();
            operatorStatusList.Add(TrackedEntityStatusEnum.DespatchSent);
            operatorStatusList.Add(TrackedEntityStatusEnum.DespatchReceived);
            _dataService.GetAllTrackingHistoryOperatorsByStatus(operatorStatusList, list => {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Re-queries ShowOperatorEnabled, which now returns true, so the operator command
                // becomes usable.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }
        /// <summary>
        /// Empty selection lists are collapsed to null before the base search runs, so they do not
        /// reach it as empty ID lists.
        /// </summary>
        protected override void Search() {
            ResetMultiSiteLists(false);
            base.Search();
        }
        /// <summary>
        /// Defaults are applied inside the base callback before the caller's callback sees the
        /// filter: no time bounds, today as the start date, and time independent of date.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchTransferFilterDTO> callback) {
            base.CreateDefaultFilter(filter => {
                // These go through the property setters, so they also clear Filter.TimeFrom and
                // Filter.TimeTo through ConvertDateToTimeSpan.
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });
            // We will prefill the Processing Site(s) with the user's Default Site Location
            Filter.ProcessingSiteIds = new List<Guid>();
            // Written to Filter after the base call returns, with notifications raised for the
            // selection flag and both time flags so the view shows the new defaults.
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged(() => IsTimeLinkedToDate);
            // Called last, after all default values are in place.
            ResetSavedFilter();
        }
        /// <summary>
        /// The value the base class receives as this report's filter name.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName() {
            return ReportFilterNameEnum.DespatchTransferFilter;
        }
        /// <summary>
        /// Before saving, the dates are cleared so they are not kept with the saved filter, and the
        /// time spans are copied into tick fields through ConvertTimeSpanToTicks.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave() {
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            base.AmendFilterSettingsBeforeSave();
        }
        /// <summary>
        /// Puts the dates present before loading into _timeFrom and _timeTo;
        /// UpdateFilterSettingsAfterLoad reads them back into DateFrom and DateTo before the time
        /// values overwrite these fields.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad() {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }
        /// <summary>
        /// The order matters: the dates are restored from _timeFrom and _timeTo first, and only
        /// then do the TimeFrom and TimeTo setters reuse those fields for the time values.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad() {
            DateFrom = _timeFrom;;
            DateTo = _timeTo;;
            // Rebuilds the time spans from the saved tick fields, then turns them into DateTime
            // values through the setters, which write the spans back to Filter.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // Both flags true or both false is treated as an unusable state and reset to the
            // default of time independent from date.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate) {
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion base overrides
        #region private

        /// <summary>
        /// One value for each multi-select Show method; it tags the open dialog so
        /// HandleMultiSelectResponse can pick the Update method.
        /// </summary>
        enum MultiSelectEnum
        {
            SentTransferPoint,
            DestTransferPoint,
            Speciality,
            ProcessingSite,
            Operator,
            ItemType,
        }

        #endregion private
    }
}
