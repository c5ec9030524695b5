/*
 * Backs the filter panel of the wash area status report, and each bound field writes straight
 * through to the inherited Filter object. Six pickers share one flow: a command builds
 * SelectedItemViewModel rows from a cached lookup list, ticks the rows already in the filter and
 * raises SelectedItemRequest. On confirmation, _selectedItemEnum routes the ticked rows back into
 * the matching filter list. Washer, extra process and site lists load asynchronously in
 * InitViewData, while operator and reason lists are fetched from DateFrom on first use or after
 * the range widens, and each fetch publishes ReportFilterDataEvent to reopen its picker while the
 * view is active. Saving strips the dates and stores times as ticks, and loading restores both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IWashAreaStatusReportFilterViewModel))]
    public sealed class WashAreaStatusReportFilterViewModel : ReportFilterSearchViewModel<ReportWashAreaStatusFilterDTO>, IWashAreaStatusReportFilterViewModel
    {
        /// <summary>
        /// Identifies which picker is open. The Operator and Reason names also travel as
        /// ReportFilterDataEvent payload strings and are matched literally in OnRefreshFilterData,
        /// so renaming them breaks the reopen step.
        /// </summary>
        private enum MultiSelectEnum
        {
            Washer,
            ExtraProcess,
            Reason,
            ProcessingSite,
            Operator,
            WasherProcess
        }

        /// <summary>
        /// Source of the three preloaded lookup lists and of the operator and reason fetches.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        #region Field defines

        private DelegateCommand _selectWasherCommand;
        private DelegateCommand _selectExtraProcessCommand;
        private DelegateCommand _selectReasonCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectWasherProcessCommand;

        /// <summary>
        /// Set by each Show method before the dialog is raised and read in the confirmation
        /// callback. It is a single field, so it routes the result of whichever picker was opened
        /// last.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Cached lookup lists. The washer, extra process and site lists stay null until their
        /// service callbacks in InitViewData run, and the washer process list is built in place.
        /// </summary>
        private IList<WasherHeaderDTO> _washerList;
        private IList<LookupHeaderDTO> _extraProcessList;
        private IList<string> _reasonList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<WasherProcessReport> _washerProcessList;

        /// <summary>
        /// When true, the next operator or reason picker request fetches fresh data instead of
        /// opening a dialog. The flags are set on init and whenever the date range widens, and each
        /// is cleared once its fetch returns.
        /// </summary>
        private bool _refreshOperatorList;
        private bool _refreshReasonList;
        
        private ObservableCollection<ReportFilterTypeEnum> _noteFilterList;
        /// <summary>
        /// DateTime forms of the time filters for binding, while Filter holds the converted values.
        /// CheckFilterSettingsBeforeLoad also parks the dates here across a settings load.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public WashAreaStatusReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectWasherCommand = new DelegateCommand(ShowWasher);
            _selectExtraProcessCommand = new DelegateCommand(ShowExtraProcess);
            _selectReasonCommand = new DelegateCommand(ShowReason);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectOperatorCommand = new DelegateCommand(ShowOperator);
            _selectWasherProcessCommand = new DelegateCommand(ShowWasherProcess);

            // One interaction request is shared by all six pickers.
            _selectedItemRequest = new InteractionRequest<Confirmation>();

            // ShowReason and ShowOperator iterate these lists without a null check, so starting
            // them empty lets those methods run before any fetch. The refresh flags are still
            // false here and stay so until InitViewData sets them.
            _reasonList = new List<string>();
            _operatorList = new List<ForeignKeyItem>();
            
        }

        #endregion

        #region Command handling

        public ICommand SelectWasherCommand
        {
            get { return _selectWasherCommand; }
        }
        public ICommand SelectExtraProcessCommand
        {
            get { return _selectExtraProcessCommand; }
        }
        public ICommand SelectReasonCommand
        {
            get { return _selectReasonCommand; }
        }
        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }
        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }
        public ICommand SelectWasherProcessCommand
        {
            get { return _selectWasherProcessCommand; }
        }
        #endregion

        #region Interface properties

        public string Title
        {
            get { return "Wash Area Status Report Filter"; }
        }

        #region Filters

        /// <summary>
        /// Reads and writes Filter.DateFrom directly. Clearing it is refused. Moving it earlier
        /// marks the operator and reason lists stale, because both are fetched from DateFrom
        /// onward; a later DateFrom only narrows the range, so lists fetched from the earlier date
        /// still cover it.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    // A notification explains the rule, and its callback sets DateFrom to the
                    // current value plus one millisecond. That value differs from the stored one,
                    // so the setter stores it and raises PropertyChanged for DateFrom.
                    if (value == null)
                    {
                        RaiseNotificationRequest("Date From filter field", "Date From is mandatory and cannot be cleared",
                            () => DateFrom = ((DateTime)DateFrom).AddMilliseconds(1));
                        return;
                    }
                    // The lifted comparison is false when either side is null, so a first
                    // assignment onto a null DateFrom sets no flags.
                    if (value < Filter.DateFrom)
                    {
                        _refreshOperatorList = true;
                        _refreshReasonList = true;
                    }   
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }
        /// <summary>
        /// Unlike DateFrom, DateTo may be cleared. A later DateTo flags the operator and reason
        /// lists for refetch. An earlier one, or a change to or from null, does not, because the
        /// lifted comparison is false when either side is null.
        /// </summary>
        public DateTime? DateTo
        {
            get { return Filter.DateTo; }
            set
            {
                if (Filter.DateTo != value)
                {
                    if (value > Filter.DateTo)
                    {
                        _refreshOperatorList = true;
                        _refreshReasonList = true;
                    }
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// Keeps the bound DateTime in _timeFrom and stores the result of ConvertDateToTimeSpan in
        /// Filter.TimeFrom. TimeTo below works the same way on Filter.TimeTo.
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

        public int? CycleNumber
        {
            get { return Filter.CycleNumber; }
            set
            {
                if (Filter.CycleNumber != value)
                {
                    Filter.CycleNumber = value;
                    RaisePropertyChanged(() => CycleNumber);
                }
            }
        }

        public string NoteText
        {
            get { return Filter.NoteText; }
            set
            {
                if (Filter.NoteText != value)
                {
                    Filter.NoteText = value;
                    RaisePropertyChanged(() => NoteText);
                }
            }
        }
        public ReportFilterTypeEnum NoteFilterType
        {
            get { return Filter.NoteFilterType; }
            set
            {
                if (Filter.NoteFilterType != value)
                {
                    Filter.NoteFilterType = value;
                    RaisePropertyChanged(() => NoteFilterType);
                }
            }
        }

        public string LotBatchNumber
        {
            get { return Filter.LotBatchNumber; }
            set
            {
                if (Filter.LotBatchNumber != value)
                {
                    Filter.LotBatchNumber = value;
                    RaisePropertyChanged(() => LotBatchNumber);
                }
            }
        }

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
        /// Choices for NoteFilterType, filled once in InitViewData.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> NoteFilterList
        {
            get { return _noteFilterList; }
            set
            {
                if (_noteFilterList != value)
                {
                    _noteFilterList = value;
                    RaisePropertyChanged(() => NoteFilterList);
                }
            }
        }

        #endregion

        /// <summary>
        /// Every picker raises its dialog through this one request.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        #endregion

        /// <summary>
        /// The row list travels as Confirmation.Content and is read back from it after the dialog
        /// closes, so the cast in the callback needs Content to still be a
        /// List&lt;SelectedItemViewModel&gt;. A dialog closed without confirming leaves the filter
        /// untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Dispatches on _selectedItemEnum, which the Show method set before raising the request.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Washer:
                    UpdateWasherFilter(response);
                    break;
                case MultiSelectEnum.ExtraProcess:
                    UpdateExtraProcessFilter(response);
                    break;
                case MultiSelectEnum.Reason:
                    UpdateReasonFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.WasherProcess:
                    UpdateWasherProcessFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset, clears every picker list and restricts processing site to the default
        /// site location from AuthorizationService. Otherwise it only turns empty lists into null,
        /// so a picker confirmed with nothing ticked leaves the filter holding null, as if it were
        /// never used. Does nothing while no Filter exists.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
            {
                return;
            }
            if (fullReset)
            {
                Filter.WasherIds = null;
                Filter.ExtraProcessIds = null;
                Filter.ReasonTextList = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
                if(Filter.WasherIds != null && Filter.WasherIds.Count == 0) Filter.WasherIds = null;
                if(Filter.ExtraProcessIds != null && Filter.ExtraProcessIds.Count == 0) Filter.ExtraProcessIds = null;
                if(Filter.ReasonTextList != null && Filter.ReasonTextList.Count == 0) Filter.ReasonTextList = null;
                if(Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0) Filter.ProcessingSiteIds = null;
                if(Filter.OperatorIds != null && Filter.OperatorIds.Count == 0) Filter.OperatorIds = null;
                if(Filter.WasherStatusList != null && Filter.WasherStatusList.Count == 0) Filter.WasherStatusList = null;
            }
        }

        /// <summary>
        /// fieldId is matched against the filter's list property names. Each matching case nulls
        /// that list and raises the picker's selected flag so the view updates, and an unknown id
        /// is ignored.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "WasherIds":
                    Filter.WasherIds = null;
                    RaisePropertyChanged(() => IsWasherSelected);
                    break;
                case "ExtraProcessIds":
                    Filter.ExtraProcessIds = null;
                    RaisePropertyChanged(() => IsExtraProcessSelected);
                    break;
                case "ReasonTextList":
                    Filter.ReasonTextList = null;
                    RaisePropertyChanged(() => IsReasonSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "WasherStatusList":
                    Filter.WasherStatusList = null;
                    RaisePropertyChanged(() => IsWasherProcessSelected);
                    break;
            }
        }

        /// <summary>
        /// Handler for ReportFilterDataEvent. When GetOperators or GetFailureReasons finishes, it
        /// clears its refresh flag and publishes "Operator" or "Reason". Calling the Show method
        /// again then takes the branch that builds and opens the dialog with the new list. Other
        /// payloads are ignored.
        /// </summary>
        private void OnRefreshFilterData(string filterType)
        {
            switch (filterType)
            {
                case "Operator":
                    ShowOperator();
                    break;
                case "Reason":
                    ShowReason();
                    break;
            }
        }

        #region Washer Filter

        /// <summary>
        /// Builds washer rows from WasherHeaderDTO and uses Name as the row description. With
        /// IsShowInactive off, inactive washers are hidden unless they are already in
        /// Filter.WasherIds, so a saved selection of an inactive washer stays visible and can be
        /// unticked.
        /// </summary>
        private void ShowWasher()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_washerList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Washer;

            List<SelectedItemViewModel> selectedItemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _washerList)
                {
                    var fkItem = new ForeignKeyItem
                    {
                        Id = item.Id,
                        Description = item.Name,
                        IsActive = item.IsActive
                    };
                    selectedItemList.Add(new SelectedItemViewModel(fkItem));
                }
            }
            else
            {
                foreach (var item in _washerList)
                {
                    // need to add item if disabled but selected in results filter
                    if (item.IsActive || (Filter != null && Filter.WasherIds != null && Filter.WasherIds.Contains(item.Id)))
                    {
                        var fkItem = new ForeignKeyItem
                        {
                            Id = item.Id,
                            Description = item.Name,
                            IsActive = item.IsActive
                        };
                        selectedItemList.Add(new SelectedItemViewModel(fkItem));
                    }
                }
            }

            // Ticking is a separate pass over the built rows, so a washer id in the filter that is
            // missing from the list is simply not shown.
            if (Filter != null && Filter.WasherIds != null)
                foreach (var selectedItem in selectedItemList.Where(x => Filter.WasherIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }

            ShowMultiSelect(selectedItemList, "Select Washer");
        }

        /// <summary>
        /// Replaces WasherIds with the ticked ids. Confirming with nothing ticked leaves an empty
        /// list, which ResetMultiSiteLists turns into null at search time.
        /// </summary>
        private void UpdateWasherFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.WasherIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsWasherSelected);
            }
        }

        /// <summary>
        /// True only for a non-empty list, so null and empty both read as no washer filter.
        /// </summary>
        public bool IsWasherSelected
        {
            get { return Filter.WasherIds != null && Filter.WasherIds.Count > 0; }
        }

        #endregion

        #region Extra Process Filter

        /// <summary>
        /// Same scheme as ShowWasher, but LookupHeaderDTO items are wrapped directly with no
        /// mapping step.
        /// </summary>
        private void ShowExtraProcess()
        {
            if (_extraProcessList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ExtraProcess;

            List<SelectedItemViewModel> selectedItemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _extraProcessList)
                {
                    selectedItemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _extraProcessList)
                {
                    // need to add item if disabled but selected in results filter
                    if (item.IsActive || (Filter != null && Filter.ExtraProcessIds != null && Filter.ExtraProcessIds.Contains(item.Id)))
                    {
                        selectedItemList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ExtraProcessIds != null)
                foreach (var selectedItem in selectedItemList.Where(x => Filter.ExtraProcessIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }

            ShowMultiSelect(selectedItemList, "Select Extra Process");
        }

        private void UpdateExtraProcessFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ExtraProcessIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsExtraProcessSelected);
            }
        }

        public bool IsExtraProcessSelected
        {
            get { return Filter.ExtraProcessIds != null && Filter.ExtraProcessIds.Count > 0; }
        }


        #endregion

        #region Reason Filter

        /// <summary>
        /// While the reason list is stale this only starts a fetch, and the dialog opens later
        /// through the event round trip via OnRefreshFilterData. Each call gives every reason text
        /// a fresh Guid, so selection is matched and saved by text, not by id.
        /// </summary>
        private void ShowReason()
        {
            if (_refreshReasonList)
            {
                GetFailureReasons();
            }
            else
            {
                _selectedItemEnum = MultiSelectEnum.Reason;

                List<SelectedItemViewModel> selectedItemList = new List<SelectedItemViewModel>();
                foreach (var text in _reasonList)
                {
                    // Reasons carry no id or active flag of their own, so every row is active and
                    // IsShowInactive has no effect here.
                    var fkItem = new ForeignKeyItem
                    {
                        Id = Guid.NewGuid(),
                        Description = text,
                        IsActive = true
                    };
                    selectedItemList.Add(new SelectedItemViewModel(fkItem));
                }

                // Matching is on Description, so if the same text appears twice, both rows are
                // ticked.
                if (Filter != null && Filter.ReasonTextList != null)
                    foreach (var selectedItem in selectedItemList.Where(x => Filter.ReasonTextList.Contains(x.Description)))
                    {
                        selectedItem.IsSelected = true;
                    }

                ShowMultiSelect(selectedItemList, "Select Reason");
            }
        }

        /// <summary>
        /// Stores the ticked reason texts, because the generated ids do not outlive the dialog.
        /// </summary>
        private void UpdateReasonFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ReasonTextList = response.Where(x => x.IsSelected).Select(x => x.Description).ToList();
                RaisePropertyChanged(() => IsReasonSelected);
            }
        }

        public bool IsReasonSelected
        {
            get { return Filter.ReasonTextList != null && Filter.ReasonTextList.Count > 0; }
        }

        #endregion

        #region Processing Site

        /// <summary>
        /// Same scheme as ShowWasher over ForeignKeyItem site entries. Unlike the other lists, the
        /// site filter starts with the default site selected, as set in CreateDefaultFilter.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> selectedItemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    selectedItemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // need to add item if disabled but selected in results filter
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        selectedItemList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
                foreach (var selectedItem in selectedItemList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }

            ShowMultiSelect(selectedItemList, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion

        #region Operator Filter

        /// <summary>
        /// Works in two phases like ShowReason: while _refreshOperatorList is set only GetOperators
        /// runs, and its completion event calls back here to open the dialog. Inactive operators
        /// are hidden unless IsShowInactive is on or they are already in Filter.OperatorIds.
        /// </summary>
        private void ShowOperator()
        {
            if (_refreshOperatorList)
            {
                GetOperators();
            }
            else
            {
                _selectedItemEnum = MultiSelectEnum.Operator;

                List<SelectedItemViewModel> selectedItemList = new List<SelectedItemViewModel>();
                if (IsShowInactive)
                {
                    foreach (var item in _operatorList)
                    {
                        selectedItemList.Add(new SelectedItemViewModel(item));
                    }
                }
                else
                {
                    foreach (var item in _operatorList)
                    {
                        // need to add item if disabled but selected in results filter
                        if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                        {
                            selectedItemList.Add(new SelectedItemViewModel(item));
                        }
                    }
                }

                if (Filter != null && Filter.OperatorIds != null)
                    foreach (var selectedItem in selectedItemList.Where(x => Filter.OperatorIds.Contains(x.Id)))
                    {
                        selectedItem.IsSelected = true;
                    }

                ShowMultiSelect(selectedItemList, "Select Operator");
            }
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

        #region Washer Process Filter

        /// <summary>
        /// Has no null guard because _washerProcessList is built synchronously in InitViewData. The
        /// filter stores statuses rather than ids, so rows are labelled from WasherProcessReport
        /// and mapped back through WasherStatusIncluded.
        /// </summary>
        private void ShowWasherProcess()
        {
            _selectedItemEnum = MultiSelectEnum.WasherProcess;

            List<SelectedItemViewModel> selectedItemList = new List<SelectedItemViewModel>();
            foreach (var item in _washerProcessList)
            {
                var fkItem = new ForeignKeyItem
                    {
                        Id = item.Id,
                        Description = item.WasherProcess,
                        IsActive = true
                    };
                selectedItemList.Add(new SelectedItemViewModel(fkItem));
            }

            // For each stored status, the first WasherProcessReport with that status gives the id
            // of the row to tick. A status with no entry in the list is skipped.
            if (Filter != null && Filter.WasherStatusList != null)
                foreach (var status in Filter.WasherStatusList)
                {
                    var wpr = _washerProcessList.Where(w => w.WasherStatusIncluded == status).FirstOrDefault();
                    if (wpr != null)
                        selectedItemList.Where(s => s.Id == wpr.Id).First().IsSelected = true;
                }

            ShowMultiSelect(selectedItemList, "Select Washer Process");
        }

        /// <summary>
        /// Translates ticked row ids back to statuses through the same list. For example, ticking
        /// the rows labelled "Wash Fail" and "Extra Process Cancel" stores WasherProcessFail and
        /// WasherExtraProcessCancel, in the order the rows appear in the response.
        /// </summary>
        private void UpdateWasherProcessFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                var selectedIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                Filter.WasherStatusList = new List<TrackedEntityStatusEnum>();
                foreach (var id in selectedIds)
                {
                    Filter.WasherStatusList.Add(_washerProcessList.Where(x => x.Id == id).Select(x => x.WasherStatusIncluded).FirstOrDefault());
                }
                RaisePropertyChanged(() => IsWasherProcessSelected);
            }
        }

        public bool IsWasherProcessSelected
        {
            get { return Filter.WasherStatusList != null && Filter.WasherStatusList.Count > 0; }
        }

        #endregion

        /// <summary>
        /// Fixed labels for the seven washer statuses this report can filter on. The list order is
        /// the row order in the Washer Process picker.
        /// </summary>
        private List<WasherProcessReport> CreateWasherProcessList()
        {
            return new List<WasherProcessReport>()
            {
                new WasherProcessReport("Wash Pass", TrackedEntityStatusEnum.WasherProcessPass),
                new WasherProcessReport("Wash Fail", TrackedEntityStatusEnum.WasherProcessFail),
                new WasherProcessReport("Out of Service- Put Out of Service", TrackedEntityStatusEnum.WasherBeginDowntime),
                new WasherProcessReport("Out of Service- Return", TrackedEntityStatusEnum.WasherEndDowntime),
                new WasherProcessReport("Extra Process Pass", TrackedEntityStatusEnum.WasherExtraProcessPass),
                new WasherProcessReport("Extra Process Fail", TrackedEntityStatusEnum.WasherExtraProcessFail),
                new WasherProcessReport("Extra Process Cancel", TrackedEntityStatusEnum.WasherExtraProcessCancel)
            };
        }

        #region Data call

        /// <summary>
        /// Requests the failure reasons for ModuleEnum.WasherMachineCtrl from the date part of
        /// DateFrom. The callback stores a copy, clears the stale flag and publishes "Reason" so
        /// OnRefreshFilterData reopens the picker. DateFrom.Value throws if DateFrom is null; the
        /// DateFrom setter refuses to clear it.
        /// </summary>
        private void GetFailureReasons()
        {
            _dataService.GetAllMachineFailureReasonsUsedFromDate(ModuleEnum.WasherMachineCtrl, DateFrom.Value.Date, (list) =>
            {
                _reasonList = new List<string>(list);
                _refreshReasonList = false;
                EventAggregator.GetEvent<ReportFilterDataEvent>().Publish(MultiSelectEnum.Reason.ToString());
            });
        }

        /// <summary>
        /// Requests tracking history operators for the seven statuses listed below, from the date
        /// part of DateFrom. The callback sorts them by Description, clears the stale flag and
        /// publishes "Operator" so OnRefreshFilterData reopens the picker.
        /// </summary>
        private void GetOperators()
        {
            // not all statuses relevant
            var trackedEntityStatus = new List<TrackedEntityStatusEnum>();
            trackedEntityStatus.Add(TrackedEntityStatusEnum.WasherBeginDowntime);
            trackedEntityStatus.Add(TrackedEntityStatusEnum.WasherEndDowntime);
            trackedEntityStatus.Add(TrackedEntityStatusEnum.WasherProcessPass);
            trackedEntityStatus.Add(TrackedEntityStatusEnum.WasherProcessFail);
            trackedEntityStatus.Add(TrackedEntityStatusEnum.WasherExtraProcessPass);
            trackedEntityStatus.Add(TrackedEntityStatusEnum.WasherExtraProcessFail);
            trackedEntityStatus.Add(TrackedEntityStatusEnum.ExtraProcessCancel);

            _dataService.GetAllTrackingHistoryOperatorsByStatusAndDateFrom(trackedEntityStatus, (list) =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _refreshOperatorList = false;
                EventAggregator.GetEvent<ReportFilterDataEvent>().Publish(MultiSelectEnum.Operator.ToString());
            },
            true, DateFrom.Value.Date);
        }
        #endregion

        /// <summary>
        /// Runs the base setup first, because the time conversions below read Filter.TimeFrom and
        /// Filter.TimeTo. The three lookup lists are requested asynchronously and stored, sorted,
        /// only when their callbacks run; until then their pickers ignore clicks. Both refresh
        /// flags are set so the first operator or reason request fetches data for the current
        /// DateFrom.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Converts the stored time spans back into DateTime values for binding. The TimeFrom
            // and TimeTo setters then write the converted value back to Filter.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => { TimeTo = value; });

            // The guard keeps repeated initialisation from rebuilding the list.
            if (_noteFilterList == null)
            {
                _noteFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _noteFilterList.Add(ReportFilterTypeEnum.Contains);
                _noteFilterList.Add(ReportFilterTypeEnum.DoesNotContain);
            }

            // Get from services
            _dataService.GetAllWasherList((list) =>
            {
                _washerList = new List<WasherHeaderDTO>(list.OrderBy(x => x.Name));
            }, true);
            _dataService.GetAllWasherExtraProcessActions((list) =>
            {
                _extraProcessList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _washerProcessList = CreateWasherProcessList();

            _refreshOperatorList = true;
            _refreshReasonList = true;
        }

        /// <summary>
        /// Normalises empty picker lists to null before the inherited search runs.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The base builds the filter and hands it to this wrapper, which clears the times and sets
        /// DateFrom to today before passing it on. Afterwards the processing site filter is reset
        /// to only the default site location, and the view is told through
        /// IsProcessingSiteSelected.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWashAreaStatusFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                callback.Invoke(filter);
            });
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        /// <summary>
        /// ReportFilterDataEvent is handled only while the view is active, so a fetch that finishes
        /// after deactivation opens no dialog.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<ReportFilterDataEvent>().Subscribe(OnRefreshFilterData);
        }

        /// <summary>
        /// Unsubscribes before the base deactivation, the reverse of the order in OnViewActivated.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<ReportFilterDataEvent>().Unsubscribe(OnRefreshFilterData);
            base.OnViewDeactivated();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.WashAreaStatusReport;
        }

        /// <summary>
        /// Saved settings carry no dates, so a loaded filter keeps the dates currently on screen.
        /// Times are saved as ticks in TimeFromTicks and TimeToTicks.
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
        /// Parks the current dates in the time backing fields before the base load step, and
        /// UpdateFilterSettingsAfterLoad reads them back.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// The dates must be restored from the parked values first, because setting TimeFrom and
        /// TimeTo afterwards overwrites those same fields. Times are then rebuilt from the saved
        /// ticks and converted to DateTime for binding.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
