/*
 * Backs the filter screen of the autoclave status report. Its properties read and write fields of
 * the inherited Filter object and raise change notifications only when a value actually differs.
 * Six pick lists (autoclaves, extra processes, failure reasons, processing sites, operators and
 * process statuses) share one interaction request: each Show method records which list is open in
 * _selectedItemEnum and builds items with the current selections ticked, and the shared
 * confirmation callback routes the result to the matching Update method. Autoclaves, extra
 * processes and sites are fetched in InitViewData. Operators and reasons are fetched on demand
 * from the Date From day onward, and fetched again after the date range widens; their callbacks
 * publish ReportFilterDataEvent, which reopens the dialog while the view is subscribed. Saving
 * strips the absolute dates and stores times as ticks, and loading puts back the dates that were
 * in force before the load.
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
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// A class that represents a view model for the Autoclave Status report filter screen
    /// </summary>
    [Export(typeof(IAutoclaveStatusReportFilterViewModel))]
    public sealed class AutoclaveStatusReportFilterViewModel : ReportFilterSearchViewModel<ReportAutoclaveStatusFilterDTO>,
                                                            IAutoclaveStatusReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Source of the lookup lists and of the date-dependent operator and failure-reason lists;
        /// each call here delivers its result through a callback rather than a return value.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Each command opens one pick list and has no can-execute check. The autoclave,
        /// extra-process and site Show methods instead return early while their lists are still
        /// null.
        /// </summary>
        private DelegateCommand _selectAutoclaveCommand;
        private DelegateCommand _selectExtraProcessCommand;
        private DelegateCommand _selectReasonCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectAutoclaveProcessCommand;
        /// <summary>
        /// Set by each Show method before the dialog is raised, so the shared callback in
        /// ShowMultiSelect knows which filter field the response belongs to.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One request object serves all six dialogs and is exposed as SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// The autoclave, extra-process and site lists stay null until their fetch callbacks in
        /// InitViewData assign sorted copies.
        /// </summary>
        private IList<AutoclaveHeaderDTO> _autoclaveList;
        private IList<LookupHeaderDTO> _extraProcessList;
        /// <summary>
        /// The reason and operator lists start empty in the constructor and are replaced wholesale
        /// by GetFailureReasons and GetOperators.
        /// </summary>
        private IList<string> _reasonList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<ForeignKeyItem> _operatorList;
        /// <summary>
        /// Fixed label-to-status table from CreateAutoclaveProcessList. Item ids taken from it are
        /// mapped back to statuses when a dialog is confirmed.
        /// </summary>
        private IList<AutoclaveProcessReport> _autoclaveProcessList;
        /// <summary>
        /// While set, the next ShowOperator or ShowReason fetches fresh data instead of opening the
        /// dialog. The flags are set in InitViewData and whenever Date From moves earlier or Date
        /// To moves later, and each is cleared in its fetch callback.
        /// </summary>
        bool _refreshOperatorList;
        bool _refreshReasonList;
        /// <summary>
        /// Choices for the note match type, built once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _noteFilterList;

        /// <summary>
        /// Hold the picked times of day as DateTime values for binding, while Filter keeps the
        /// TimeSpan form. Between CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad
        /// they instead hold the date range being preserved across the load.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;
        #endregion

        #region Constructor

        /// <summary>
        /// Reason and operator lists start empty rather than null, so ShowReason and ShowOperator
        /// can iterate them before any fetch has run.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveStatusReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectAutoclaveCommand = new DelegateCommand(ShowAutoclave);
            _selectExtraProcessCommand = new DelegateCommand(ShowExtraProcess);
            _selectReasonCommand = new DelegateCommand(ShowReason);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectOperatorCommand = new DelegateCommand(ShowOperator);
            _selectAutoclaveProcessCommand = new DelegateCommand(ShowAutoclaveProcess);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            this._reasonList = new List<string>();
            this._operatorList = new List<ForeignKeyItem>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the value of the select autoclave command
        /// </summary>
        public ICommand SelectAutoclaveCommand
        {
            get { return _selectAutoclaveCommand; }
        }

        /// <summary>
        /// Returns the value of the select extra process command
        /// </summary>
        public ICommand SelectExtraProcessCommand
        {
            get { return _selectExtraProcessCommand; }
        }

        /// <summary>
        /// Returns the value of the select reason command
        /// </summary>
        public ICommand SelectReasonCommand
        {
            get { return _selectReasonCommand; }
        }

        /// <summary>
        /// Returns the value of the select processing site command
        /// </summary>
        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        /// <summary>
        /// Returns the value of the select operator command
        /// </summary>
        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        /// <summary>
        /// Returns the value of the select autoclave Status command
        /// </summary>
        public ICommand SelectAutoclaveProcessCommand
        {
            get { return _selectAutoclaveProcessCommand; }
        }

        /// <summary>
        /// Get the view model title.
        /// </summary>
        public string Title
        {
            get { return "Autoclave Status Report Filter"; }
        }

        /// <summary>
        /// Get/set the date from in the filter
        /// </summary>
        public DateTime? DateFrom
        {
            set
            {
                if (Filter.DateFrom != value)
                {
                    // Date From must stay set, because GetOperators and GetFailureReasons
                    // dereference DateFrom.Value; a null is never written to Filter. The callback
                    // nudges the still-stored value by one millisecond, so the setter sees a
                    // change and raises PropertyChanged, and the bound control shows the kept date
                    // again. For example, 08:00:00.000 becomes 08:00:00.001. That value is later,
                    // not earlier, so it sets no refresh flag.
                    if (!value.HasValue)
                    {
                        RaiseNotificationRequest("Date From filter field",
                                                 "Date From is mandatory and cannot be cleared",
                                                 () => { DateFrom = DateFrom.Value.AddMilliseconds(1); });
                    }
                    else
                    {
                        // An earlier start widens the range, so the cached operators and reasons
                        // may be incomplete and are fetched again on the next open. A later start
                        // only narrows the range and keeps the cache. If Filter.DateFrom is null,
                        // the lifted comparison is false and no flag is set.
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
            get { return Filter.DateFrom; }
        }

        /// <summary>
        /// Get/set the date to in the filter
        /// </summary>
        public DateTime? DateTo
        {
            set
            {
                if (Filter.DateTo != value)
                {
                    // A later end widens the range and marks the operator and reason lists for
                    // refetch. An earlier end, or a null on either side, leaves the flags alone,
                    // because a lifted comparison with null is false.
                    if (value > Filter.DateTo)
                    {
                        _refreshOperatorList = true;
                        _refreshReasonList = true;
                    }
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
            get { return Filter.DateTo; }
        }
        /// <summary>
        /// Get/set the time from in the filter
        /// </summary>
        public DateTime? TimeFrom
        {
            set
            {
                // Only the converted TimeSpan goes into Filter, and that is the value
                // AmendFilterSettingsBeforeSave turns into ticks. The DateTime itself stays in
                // _timeFrom for the picker.
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
            get
            {
                return _timeFrom;
            }
        }
        /// <summary>
        /// Get/set the time to in the filter
        /// </summary>
        public DateTime? TimeTo
        {
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
            get
            {
                return _timeTo;
            }
        }
        /// <summary>
        /// Get/set the cycle number in the filter
        /// </summary>
        public int? CycleNumber
        {
            // This and the other plain filter properties below write straight through to Filter
            // and notify only on a change; none of them touches the refresh flags.
            set 
            {
                if (Filter.CycleNumber != value)
                {
                    Filter.CycleNumber = value;
                    RaisePropertyChanged(() => CycleNumber);
                }
            }
            get { return Filter.CycleNumber; }
        }
        /// <summary>
        /// Get/set the search text for Notes
        /// </summary>
        public string NoteText
        {
            set
            {
                if (Filter.NoteText != value)
                {
                    Filter.NoteText = value;
                    RaisePropertyChanged(() => NoteText);
                }
            }
            get
            {
                return Filter.NoteText;
            }
        }
        /// <summary>
        /// Get/set the type of filter for Notes 
        /// </summary>
        public ReportFilterTypeEnum NoteFilterType
        {
            set
            {
                if (Filter.NoteFilterType != value)
                {
                    Filter.NoteFilterType = value;
                    RaisePropertyChanged(() => NoteFilterType);
                }
            }
            get { return Filter.NoteFilterType; }
        }
        /// <summary>
        /// Get/set the Lot/Batch number for the report
        /// </summary>
        public string LotBatchNumber
        {
            set
            {
                if (Filter.LotBatchNumber != value)
                {
                    Filter.LotBatchNumber = value;
                    RaisePropertyChanged(() => LotBatchNumber);
                }
            }
            get { return Filter.LotBatchNumber; }
        }
        /// <summary>
        /// Get/set the duration in hours for the report
        /// </summary>
        public int? DurationHours
        {
            set 
            {
                if (Filter.DurationHours != value)
                {
                    Filter.DurationHours = value;
                    RaisePropertyChanged(() => DurationHours);
                }
            }
            get { return Filter.DurationHours; }
        }
        /// <summary>
        /// Get/set the duration in minutes for the report
        /// </summary>
        public int? DurationMins
        {
            set 
            {
                if (Filter.DurationMins != value)
                {
                    Filter.DurationMins = value;
                    RaisePropertyChanged(() => DurationMins);
                }
            }
            get { return Filter.DurationMins; }
        }

        /// <summary>
        /// Get/set the duration filter type (Eg., All, =, !=, <, <=, >, >=)
        /// </summary>
        public ReportNumericFilterTypeEnum DurationFilterType
        {
            set
            {
                if (Filter.DurationFilterType != value)
                {
                    Filter.DurationFilterType = value;
                    RaisePropertyChanged(() => DurationFilterType);
                }
            }
            get { return Filter.DurationFilterType; }
        }

        /// <summary>
        /// InitViewData fills the backing field directly, so the first assignment raises no change
        /// notification through this setter.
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

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// On confirmation, the dialog content is cast back to List&lt;SelectedItemViewModel&gt;,
        /// so the dialog must return that type, with IsSelected flags as the user left them. A
        /// dialog that is not confirmed leaves the filter untouched.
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

        void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Dispatches on the list recorded by the most recent Show call; a value with no case
            // does nothing.
            switch (_selectedItemEnum)
            {
                //Autoclave Selection
                case MultiSelectEnum.Autoclave:
                    UpdateAutoclaveFilter(response);
                    break;
                //Extra Process Selection
                case MultiSelectEnum.ExtraProcess:
                    UpdateExtraProcessFilter(response);
                    break;
                //Reason Selection
                case MultiSelectEnum.Reason:
                    UpdateReasonFilter(response);
                    break;
                //Processing Site Selection
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                //Operator Selection
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                //Status Selection
                case MultiSelectEnum.AutoclaveProcess:
                    UpdateAutoclaveProcessFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, drops every pick-list selection except processing sites, which go back
        /// to just the default site location; AutoclaveStatusList is left as it is. With reset
        /// false, each list that is present but empty becomes null, so a field the user emptied in
        /// a dialog ends up in the same state as one never set.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // Without a filter there is nothing to normalise.
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                Filter.AutoclaveIds = null;
                Filter.ExtraProcessIds = null;
                Filter.ReasonTextList = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                return;
            }

            // Example: the user opens Select Autoclave, unticks everything and confirms.
            // UpdateAutoclaveFilter stores an empty list, and this step turns it into null.
            if (Filter.AutoclaveIds != null && Filter.AutoclaveIds.Count == 0)
            {
                Filter.AutoclaveIds = null;
            }

            if (Filter.ExtraProcessIds != null && Filter.ExtraProcessIds.Count == 0)
            {
                Filter.ExtraProcessIds = null;
            }

            if (Filter.ReasonTextList != null && Filter.ReasonTextList.Count == 0)
            {
                Filter.ReasonTextList = null;
            }

            if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
            {
                Filter.ProcessingSiteIds = null;
            }

            if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
            {
                Filter.OperatorIds = null;
            }

            if (Filter.AutoclaveStatusList != null && Filter.AutoclaveStatusList.Count == 0)
            {
                Filter.AutoclaveStatusList = null;
            }
        }

        protected override void ClearMultiSelection(string fieldId)
        {
            // Keys are the Filter property names as strings, so renaming a property means updating
            // its case here; an unknown key is ignored. Each case raises the matching Is*Selected
            // property so bindings on it re-read false.
            switch (fieldId)
            {
                case "AutoclaveIds":
                    Filter.AutoclaveIds = null;
                    RaisePropertyChanged(() => IsAutoclaveSelected);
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
                case "AutoclaveStatusList":
                    Filter.AutoclaveStatusList = null;
                    RaisePropertyChanged(() => IsAutoclaveProcessSelected);
                    break;
                default:
                    break;
            }
        }

        void OnRefreshFilterData(string filterType)
        {
            // Handles ReportFilterDataEvent published by GetOperators and GetFailureReasons. The
            // payload is the MultiSelectEnum member name, and any other text is ignored. By the
            // time this runs the refresh flag has been cleared, so the Show call opens the dialog
            // instead of fetching again.
            if (filterType == MultiSelectEnum.Operator.ToString())
            {
                ShowOperator();
            }
            else if (filterType == MultiSelectEnum.Reason.ToString())
            {
                ShowReason();
            }
        }
        #endregion

        #region Multi-Select Methods

        //Autoclave Select
        void ShowAutoclave()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_autoclaveList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Autoclave;
            List<SelectedItemViewModel> itemSource = new List<SelectedItemViewModel>();
            // With inactive items shown, every autoclave is listed. Otherwise only active ones are
            // listed, plus inactive ones already chosen, so an earlier selection stays visible and
            // can be unticked. Autoclave headers are wrapped in ForeignKeyItem, with Name as the
            // description.
            if (IsShowInactive)
            {
                foreach (AutoclaveHeaderDTO autoclave in _autoclaveList)
                {
                    var dto = new ForeignKeyItem { Id = autoclave.Id, Description = autoclave.Name, IsActive = autoclave.IsActive };
                    itemSource.Add(new SelectedItemViewModel(dto));
                }
            }
            else
            {
                //Add the selected autoclaves if already been selected
                foreach (AutoclaveHeaderDTO autoclave in _autoclaveList)
                {
                    // Example: with IsShowInactive false, active A, inactive B and inactive C,
                    // where only C is in AutoclaveIds, the dialog lists A and C, and C is ticked
                    // below.
                    if (autoclave.IsActive ||
                        Filter != null && Filter.AutoclaveIds != null && Filter.AutoclaveIds.Contains(autoclave.Id))
                    {
                        var dto = new ForeignKeyItem { Id = autoclave.Id, Description = autoclave.Name, IsActive = autoclave.IsActive };
                        itemSource.Add(new SelectedItemViewModel(dto));
                    }
                }
            }

            // Ids in the filter that are not offered in the dialog are simply not shown here; they
            // stay in the filter until the user confirms the dialog.
            if (Filter != null && Filter.AutoclaveIds != null)
            {
                foreach (SelectedItemViewModel item in itemSource.Where(x => Filter.AutoclaveIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemSource, "Select Autoclave");
        }

        void UpdateAutoclaveFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole selection with the ticked ids, so any id not offered in the
                // dialog is dropped; confirming with nothing ticked stores an empty list.
                Filter.AutoclaveIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsAutoclaveSelected);
            }
        }

        public bool IsAutoclaveSelected
        {
            // Reads Filter without a null check; true only when at least one id is chosen.
            get { return Filter.AutoclaveIds != null && Filter.AutoclaveIds.Count > 0; }
        }

        //Extra Process Select
        void ShowExtraProcess()
        {
            // Same scheme as ShowAutoclave, except that LookupHeaderDTO items are passed to
            // SelectedItemViewModel without wrapping.
            if (_extraProcessList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ExtraProcess;
            List<SelectedItemViewModel> itemSource = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO extraAction in _extraProcessList)
                {
                    itemSource.Add(new SelectedItemViewModel(extraAction));
                }
            }
            else
            {
                //Add the selected ExtraActions if already been selected
                foreach (LookupHeaderDTO extraAction in _extraProcessList)
                {
                    if (extraAction.IsActive ||
                        Filter != null && Filter.ExtraProcessIds != null && Filter.ExtraProcessIds.Contains(extraAction.Id))
                    {
                        itemSource.Add(new SelectedItemViewModel(extraAction));
                    }
                }
            }

            if (Filter != null && Filter.ExtraProcessIds != null)
            {
                foreach (SelectedItemViewModel item in itemSource.Where(x => Filter.ExtraProcessIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemSource, "Select Extra Process");
        }

        void UpdateExtraProcessFilter(List<SelectedItemViewModel> response)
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

        //Failure Reason Select
        void ShowReason()
        {
            // While stale, fetches instead of opening. The fetch callback publishes
            // ReportFilterDataEvent, and OnRefreshFilterData calls back here with the flag
            // cleared. If the view is not subscribed at that moment, nothing opens, and the next
            // click opens the dialog from the fetched list.
            if (_refreshReasonList)
            {
                GetFailureReasons();
                return;
            }

            _selectedItemEnum = MultiSelectEnum.Reason;
            List<SelectedItemViewModel> itemSource = new List<SelectedItemViewModel>();
            // Reasons are plain strings, so each one gets a throwaway Guid for the dialog;
            // selection is matched and stored by text, never by these ids. No active/inactive
            // filtering applies to reasons.
            foreach (String reasonText in _reasonList)
            {
                var dto = new ForeignKeyItem { Id = Guid.NewGuid(), Description = reasonText, IsActive = true};
                itemSource.Add(new SelectedItemViewModel(dto));
            }

            if (Filter != null && Filter.ReasonTextList != null)
            {
                // Matching is by text, so two entries with the same text would both be ticked.
                foreach (SelectedItemViewModel item in itemSource.Where(x => Filter.ReasonTextList.Contains(x.Description)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemSource, "Select Reason");
        }

        void UpdateReasonFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores the reason texts, not ids, matching the lookup in ShowReason.
                Filter.ReasonTextList = response.Where(x => x.IsSelected).Select(x => x.Description).ToList();
                RaisePropertyChanged(() => IsReasonSelected);
            }
        }

        public bool IsReasonSelected
        {
            get { return Filter.ReasonTextList != null && Filter.ReasonTextList.Count > 0; }
        }

        //Processing Site Select
        void ShowProcessingSite()
        {
            // Same scheme as ShowAutoclave; sites are already ForeignKeyItems. The default site
            // seeded by CreateDefaultFilter appears ticked if it is in the fetched list.
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> itemSource = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem processingSite in _processingSiteList)
                {
                    itemSource.Add(new SelectedItemViewModel(processingSite));
                }
            }
            else
            {
                //Add the selected Sites if already been selected
                foreach (ForeignKeyItem processingSite in _processingSiteList)
                {
                    if (processingSite.IsActive ||
                        Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(processingSite.Id))
                    {
                        itemSource.Add(new SelectedItemViewModel(processingSite));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel item in itemSource.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemSource, "Select Processing Site");
        }

        void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unticking every site stores an empty list, which Search turns into null rather
                // than restoring the default site.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        //Operator Select
        void ShowOperator()
        {
            // Same fetch-then-reopen path as ShowReason; inactive operators are hidden unless
            // IsShowInactive is set or the operator is already selected.
            if (_refreshOperatorList)
            {
                GetOperators();
                return;
            }

            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> itemSource = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem op in _operatorList)
                {
                    itemSource.Add(new SelectedItemViewModel(op));
                }
            }
            else
            {
                //Add the selected operators if already been selected
                foreach (ForeignKeyItem op in _operatorList)
                {
                    if (op.IsActive ||
                        Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(op.Id))
                    {
                        itemSource.Add(new SelectedItemViewModel(op));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel item in itemSource.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemSource, "Select Operator");
        }

        void UpdateOperatorFilter(List<SelectedItemViewModel> response)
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

        //Autoclave Status Select
        void ShowAutoclaveProcess()
        {
            // Unlike the fetched lists, this list is built synchronously in InitViewData and is
            // iterated here without a null check.
            _selectedItemEnum = MultiSelectEnum.AutoclaveProcess;
            List<SelectedItemViewModel> itemSource = new List<SelectedItemViewModel>();

            //Populate the Status List 
            foreach (AutoclaveProcessReport apr in _autoclaveProcessList)
            {
                var dto = new ForeignKeyItem { Id = apr.Id, Description = apr.AutoclaveProcess, IsActive = true };
                itemSource.Add(new SelectedItemViewModel(dto));
            }
            //Select the statuses already chosen in the filter
            if (Filter != null && Filter.AutoclaveStatusList != null)
            {
                // The filter holds statuses and the dialog holds items, so each status is mapped
                // to its table entry and then to the item with the same Id. Both come from
                // _autoclaveProcessList, so the First call finds a match whenever apr is found. A
                // status absent from the table is skipped.
                foreach (TrackedEntityStatusEnum status in Filter.AutoclaveStatusList)
                {
                    AutoclaveProcessReport apr = _autoclaveProcessList.Where(a => a.AutoclaveStatusIncluded == status).FirstOrDefault();
                    if (apr != null)
                    {
                        itemSource.Where(s => s.Id == apr.Id).First().IsSelected = true;
                    }
                }
            }

            ShowMultiSelect(itemSource, "Select Autoclave Process");
        }

        void UpdateAutoclaveProcessFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Maps each ticked item id back to its status. Example: ticking Autoclave Fail and
                // Out of Service- Return stores AutoclaveFail and Idle_Start. A new list replaces
                // the old one, and confirming with nothing ticked leaves it empty.
                List<Guid> statusIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                Filter.AutoclaveStatusList = new List<TrackedEntityStatusEnum>();
                foreach (Guid id in statusIds)
                {
                    Filter.AutoclaveStatusList.Add(_autoclaveProcessList.Where(x => x.Id == id).Select(x=>x.AutoclaveStatusIncluded).FirstOrDefault());
                }
                RaisePropertyChanged(() => IsAutoclaveProcessSelected);
            }
        }

        public bool IsAutoclaveProcessSelected
        {
            get { return Filter.AutoclaveStatusList != null && Filter.AutoclaveStatusList.Count > 0; }
        }

        private List<AutoclaveProcessReport> CreateAutoclaveProcessList()
        {
            // Seven labels with one status each. The label Put Out of Service maps to Idle and the
            // label Return maps to Idle_Start. Labels appear in the dialog, while statuses go into
            // Filter.AutoclaveStatusList.
            List<AutoclaveProcessReport> processList = new List<AutoclaveProcessReport>();
            processList.Add(new AutoclaveProcessReport("Autoclave Pass", TrackedEntityStatusEnum.AutoclavePass));
            processList.Add(new AutoclaveProcessReport("Autoclave Fail", TrackedEntityStatusEnum.AutoclaveFail));
            processList.Add(new AutoclaveProcessReport("Out of Service- Put Out of Service", TrackedEntityStatusEnum.Idle));
            processList.Add(new AutoclaveProcessReport("Out of Service- Return", TrackedEntityStatusEnum.Idle_Start));
            processList.Add(new AutoclaveProcessReport("Extra Process Pass", TrackedEntityStatusEnum.ExtraProcessPass));
            processList.Add(new AutoclaveProcessReport("Extra Process Fail", TrackedEntityStatusEnum.ExtraProcessFail));
            processList.Add(new AutoclaveProcessReport("Extra Process Cancel", TrackedEntityStatusEnum.ExtraProcessCancel));
            return processList;
        }

        private void GetFailureReasons()
        {
            // Asks for autoclave-module failure reasons used from midnight of Date From onward;
            // for example, 14:30 on some day becomes 00:00 of that day. DateTo is not passed. The
            // callback replaces the list, clears the flag and publishes the event that reopens the
            // dialog.
            _dataService.GetAllMachineFailureReasonsUsedFromDate(ModuleEnum.Autoclave, DateFrom.Value.Date, (list)=>
                {
                    _reasonList = new List<string>(list);
                    _refreshReasonList = false;
                    EventAggregator.GetEvent<ReportFilterDataEvent>().Publish(MultiSelectEnum.Reason.ToString());
                });
        }

        private void GetOperators()
        {
            // Operators are those with tracking history in these seven statuses, covering
            // out-of-service moves, autoclave pass and fail, extra-process pass and fail, and
            // created tracking notes. The result is sorted by description and, like the reasons,
            // bounded only by the day of Date From.
            List<TrackedEntityStatusEnum> trackingStatusList = new List<TrackedEntityStatusEnum>();
            trackingStatusList.Add(TrackedEntityStatusEnum.Idle);
            trackingStatusList.Add(TrackedEntityStatusEnum.Idle_Start);

            trackingStatusList.Add(TrackedEntityStatusEnum.AutoclavePass);
            trackingStatusList.Add(TrackedEntityStatusEnum.AutoclaveFail);

            trackingStatusList.Add(TrackedEntityStatusEnum.ExtraProcessPass);
            trackingStatusList.Add(TrackedEntityStatusEnum.ExtraProcessFail);

            trackingStatusList.Add(TrackedEntityStatusEnum.TrackingNoteCreated);

            _dataService.GetAllTrackingHistoryOperatorsByStatusAndDateFrom(trackingStatusList, (list) =>
                {
                    _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    _refreshOperatorList = false;
                    EventAggregator.GetEvent<ReportFilterDataEvent>().Publish(MultiSelectEnum.Operator.ToString());
                }, true, DateFrom.Value.Date);
        }

        #endregion

        #region Overrides

        protected override void InitViewData()
        {
            // Filter is read right after the base call, so it must be set by the time
            // base.InitViewData returns.
            base.InitViewData();
            //Set date to the correct values
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => TimeTo = value);
            // Built only on the first initialisation, so running InitViewData again keeps the same
            // collection.
            if (_noteFilterList == null)
            {
                _noteFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _noteFilterList.Add(ReportFilterTypeEnum.Like);
                _noteFilterList.Add(ReportFilterTypeEnum.NotLike);
            }

            // The lookup lists arrive asynchronously and stay null until their callbacks run. The
            // Show methods iterate them, so they open no dialog until the fetch has completed.
            _dataService.GetAllAutoclaveList((list) => 
            {
                _autoclaveList = new List<AutoclaveHeaderDTO>(list.OrderBy(x => x.Name));
            }, true);

            _dataService.GetAllAutoclaveExtraProcessActions((list) =>
            {
                _extraProcessList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            // Built in place, not fetched, so it is ready when this method returns.
            _autoclaveProcessList = CreateAutoclaveProcessList();
            
            // Forces the first open of the operator and reason dialogs to fetch, since those lists
            // depend on Date From.
            _refreshOperatorList = true;
            _refreshReasonList = true;
        }

        protected override void Search()
        {
            // Empty selections become null before the base search runs. Passing false keeps the
            // user's choices instead of resetting them.
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportAutoclaveStatusFilterDTO> callback)
        {
            // Each new default filter starts at the start of today, with no time-of-day
            // limits.
            base.CreateDefaultFilter((filter) =>
            {
                // Time of day is cleared through the properties, so Filter.TimeFrom and TimeTo are
                // rewritten and the pickers are notified; each setter acts only if its time was
                // not already null.
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                
                // The filter is handed back to the caller only after these defaults are applied to
                // it.
                callback(filter);
            });
            //Add the default site
            Filter.ProcessingSiteIds = new List<Guid>();
            // The site list starts with just the default site location from AuthorizationService,
            // so a fresh filter is narrowed to that site until the user changes it.
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        protected override void OnViewActivated()
        {
            // The subscription exists only while the view is active; OnViewDeactivated removes the
            // same handler, so a fetch that finishes while the view is inactive opens no dialog.
            base.OnViewActivated();
            //Subscribe to the event for when new items created and have to refresh the operator and/or reason filter lists
            EventAggregator.GetEvent<ReportFilterDataEvent>().Subscribe(OnRefreshFilterData);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<ReportFilterDataEvent>().Unsubscribe(OnRefreshFilterData);
            base.OnViewDeactivated();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.AutoclaveStatus;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // Saved filters keep no absolute dates, only times of day, and the TimeSpans are
            // stored as ticks in their own fields. This writes to Filter itself;
            // UpdateFilterSettingsAfterLoad puts dates back after a load.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Stashes the current date range in the time fields before the base load runs. Because
            // the fields are reused this way, nothing may set TimeFrom or TimeTo until
            // UpdateFilterSettingsAfterLoad has read the dates back.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Dates come back first, from the stash, because the TimeFrom and TimeTo setters below
            // overwrite _timeFrom and _timeTo. Going through the properties raises change
            // notifications and applies the same refresh-flag rules as user edits.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            //Set the time spans
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            // The ticks saved by AmendFilterSettingsBeforeSave become TimeSpans again, then
            // DateTime values for the pickers. Those setters write Filter.TimeFrom and TimeTo once
            // more through ConvertDateToTimeSpan.
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            //Set dates again from the time span
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

        /// <summary>
        /// Member names double as ReportFilterDataEvent payloads through ToString, so
        /// OnRefreshFilterData depends on them staying as they are; only Operator and Reason are
        /// published.
        /// </summary>
        private enum MultiSelectEnum
        {
            Autoclave,
            ExtraProcess,
            Reason,
            ProcessingSite,
            Operator,
            AutoclaveProcess
        }
    }
}
