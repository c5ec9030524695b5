/*
 * Backs the filter panel of the out-of-service report. Scalar criteria such as out and return
 * dates, duration and machine type are read and written straight through to the inherited Filter
 * object, while reasons, processing sites, operators and machines are chosen in multi-select
 * dialogs. Each dialog command builds a list of SelectedItemViewModel entries, ticks those already
 * in Filter, records which dialog is open in _selectedItemEnum and raises the shared
 * SelectedItemRequest; a confirmed reply is routed back by that field to the matching Update
 * method, which overwrites the Filter list. The lookup lists behind the dialogs are filled by
 * callbacks started in InitViewData: the reason and site dialogs return early until their data
 * arrive, and the operator command stays disabled until then. Before a search, empty selection
 * lists are turned into null, and the out dates held before a saved filter is loaded are written
 * back after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Washer;
using Enums = SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under IOutOfServiceReportFilterViewModel and built by the importing
    /// constructor, which receives the lookup service that InitViewData queries.
    /// </summary>
    [Export(typeof (IOutOfServiceReportFilterViewModel))]
    public sealed class OutOfServiceReportFilterViewModel : ReportFilterSearchViewModel<ReportOutOfServiceFilterDTO>,
        IOutOfServiceReportFilterViewModel
    {
        /// <summary>
        /// Source of every lookup list used here; all its calls are made from InitViewData and
        /// answer through callbacks.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Backing fields for the five command properties below, each created once in the
        /// constructor.
        /// </summary>
        private DelegateCommand _selectOutReasonCommand;
        private DelegateCommand _selectReturnReasonCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectMachineNameCommand;

        /// <summary>
        /// Remembers which dialog was opened last, because all five dialogs share
        /// _selectedItemRequest and one confirmation callback; HandleMultiSelectResponse reads it
        /// to decide which Filter list the reply updates.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// The machines offered by the machine dialog: a copy of _fullMachineNameList narrowed to
        /// Filter.MachineType, rebuilt by SetMachineNameList each time that dialog opens.
        /// </summary>
        private IList<OutOfServiceReportModel> _machineNameList;
        /// <summary>
        /// Every washer, autoclave and trolley appended by the three machine lookup callbacks in
        /// InitViewData, in the order those callbacks run.
        /// </summary>
        private List<OutOfServiceReportModel> _fullMachineNameList;
        /// <summary>
        /// Reason texts in use; the reason dialogs match and store these by their text, not by any
        /// id.
        /// </summary>
        private IList<string> _outReasonList;
        private IList<string> _returnReasonList;

        /// <summary>
        /// Sorted by Description when loaded; inactive entries are hidden unless IsShowInactive is
        /// set or they are already selected in Filter.
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<ForeignKeyItem> _operatorList;
        /// <summary>
        /// Fixed choices for the machine type selector, created once in InitViewData with the three
        /// device types in sterilisation, wash, despatch order.
        /// </summary>
        private ObservableCollection<TrackedEntityTypeEnum> _machineTypeList;

        /// <summary>
        /// Out dates captured by CheckFilterSettingsBeforeLoad and written back by
        /// UpdateFilterSettingsAfterLoad.
        /// </summary>
        private DateTime? _timeFrom, _timeTo;

        [ImportingConstructor]
        public OutOfServiceReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectOutReasonCommand = new DelegateCommand(ShowOutReason);
            _selectReturnReasonCommand = new DelegateCommand(ShowReturnReason);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // ShowOperator has no null check of its own; ShowOperatorEnabled keeps this command
            // disabled until the operator callback in InitViewData fills _operatorList and calls
            // RaiseCanExecuteChanged.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectMachineNameCommand = new DelegateCommand(ShowMachineName);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }


        #region Public Properties

        public ICommand SelectOutReasonCommand
        {
            get { return _selectOutReasonCommand; }
        }

        public ICommand SelectReturnReasonCommand
        {
            get { return _selectReturnReasonCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        public ICommand SelectMachineNameCommand
        {
            get { return _selectMachineNameCommand; }
        }


        public string Title
        {
            get { return "Out Of Service Report Filter"; }
        }

        /// <summary>
        /// Like the other criteria properties below, this holds no value of its own and reads and
        /// writes Filter directly; the setter raises a change notification only when the value
        /// differs, so setting the same date twice notifies once.
        /// </summary>
        public DateTime? OutDateFrom
        {
            get { return Filter.OutDateFrom; }
            set
            {
                if (Filter.OutDateFrom != value)
                {
                    Filter.OutDateFrom = value;
                    RaisePropertyChanged(() => OutDateFrom);
                }
            }
        }

        public DateTime? OutDateTo
        {
            get { return Filter.OutDateTo; }
            set
            {
                if (Filter.OutDateTo != value)
                {
                    Filter.OutDateTo = value;
                    RaisePropertyChanged(() => OutDateTo);
                }
            }
        }

        /// <summary>
        /// CreateDefaultFilter sets this to the start of today in every new default filter.
        /// </summary>
        public DateTime? ReturnDateFrom
        {
            get { return Filter.ReturnDateFrom; }
            set
            {
                if (Filter.ReturnDateFrom != value)
                {
                    Filter.ReturnDateFrom = value;
                    RaisePropertyChanged(() => ReturnDateFrom);
                }
            }
        }

        public DateTime? ReturnDateTo
        {
            get { return Filter.ReturnDateTo; }
            set
            {
                if (Filter.ReturnDateTo != value)
                {
                    Filter.ReturnDateTo = value;
                    RaisePropertyChanged(() => ReturnDateTo);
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

        public bool IsStillOutOfService
        {
            get { return Filter.IsStillOutOfService; }
            set
            {
                if (Filter.IsStillOutOfService != value)
                {
                    Filter.IsStillOutOfService = value;
                    RaisePropertyChanged(() => IsStillOutOfService);
                }
            }
        }

        /// <summary>
        /// Changing the type touches neither MachineIds nor the machine list right away;
        /// SetMachineNameList applies it the next time the machine dialog opens.
        /// </summary>
        public TrackedEntityTypeEnum? MachineType
        {
            get { return Filter.MachineType; }
            set
            {
                if (Filter.MachineType != value)
                {
                    Filter.MachineType = value;
                    RaisePropertyChanged(() => MachineType);
                }
            }
        }

        /// <summary>
        /// Choices for MachineType; InitViewData fills it only while it is still null, so a list
        /// assigned here beforehand is kept.
        /// </summary>
        public ObservableCollection<TrackedEntityTypeEnum> MachineTypeList
        {
            get { return _machineTypeList; }
            set
            {
                if (_machineTypeList != value)
                {
                    _machineTypeList = value;
                    RaisePropertyChanged(() => MachineTypeList);
                }
            }
        }

        /// <summary>
        /// The view listens to this request to show the multi-select dialog; it carries a
        /// Confirmation whose Content is the item list.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Passes the items as Content and, only when the user confirms, reads the edited list back
        /// from that same Content; a cancelled dialog leaves Filter untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation {Title = title, Content = content},
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>) confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Routes a confirmed reply by _selectedItemEnum, which the Show method set just before
        /// raising the dialog; each Update method replaces one Filter list.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.OutReason:
                    UpdateOutReasonFilter(response);
                    break;
                case MultiSelectEnum.ReturnReason:
                    UpdateReturnReasonFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.MachineName:
                    UpdateMachineNameFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, the selection lists go back to their starting state: processing sites
        /// become just the user's default site and the other four lists become null. With reset
        /// false, each list that exists but is empty becomes null; for example an empty
        /// OutReasonTextList becomes null while one holding two reasons is kept.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            // Must have a site
            if (reset)
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.OutReasonTextList = null;
                Filter.ReturnReasonTextList = null;
                Filter.OperatorIds = null;
                Filter.MachineIds = null;
            }
            else
            {
                if (Filter.OutReasonTextList != null && Filter.OutReasonTextList.Count == 0)
                {
                    Filter.OutReasonTextList = null;
                }

                if (Filter.ReturnReasonTextList != null && Filter.ReturnReasonTextList.Count == 0)
                {
                    Filter.ReturnReasonTextList = null;
                }

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }

                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }

                if (Filter.MachineIds != null && Filter.MachineIds.Count == 0)
                {
                    Filter.MachineIds = null;
                }
            }
        }

        /// <summary>
        /// Drops one multi-selection named by fieldId, nulling its Filter list and refreshing its
        /// Is...Selected flag; the id "MachineNameList" is the one that clears MachineIds, and an
        /// id matching no case changes nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "OutReasonTextList":
                    Filter.OutReasonTextList = null;
                    RaisePropertyChanged(() => IsOutReasonSelected);
                    break;
                case "ReturnReasonTextList":
                    Filter.ReturnReasonTextList = null;
                    RaisePropertyChanged(() => IsReturnReasonSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "MachineNameList":
                    Filter.MachineIds = null;
                    RaisePropertyChanged(() => IsMachineNameSelected);
                    break;
            }
        }

        #endregion

        #region OutReason

        private void ShowOutReason()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_outReasonList == null)
            {
                return;
            }
            // Set before the dialog is raised so the confirmation callback knows which list to
            // update.
            _selectedItemEnum = MultiSelectEnum.OutReason;
            var items = new List<SelectedItemViewModel>();
            foreach (var item in _outReasonList)
            {
                // Each reason text is wrapped in a ForeignKeyItem with a fresh Guid only so it
                // fits SelectedItemViewModel; matching below and in UpdateOutReasonFilter uses
                // Description, so these Guids never reach Filter.
                var fkItem = new ForeignKeyItem
                    {
                        Id = Guid.NewGuid(),
                        Description = item,
                        IsActive = true
                    };
                items.Add(new SelectedItemViewModel(fkItem));
            }

            if (Filter != null && Filter.OutReasonTextList != null)
            {
                // A previously chosen reason that is no longer in _outReasonList gets no entry, so
                // it is dropped from the filter if the dialog is confirmed.
                foreach (var selectedItem in items.Where(x => Filter.OutReasonTextList.Contains(x.Description)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Out Reason");
        }

        /// <summary>
        /// Replaces the list with the ticked descriptions; unticking everything leaves an empty
        /// list, which makes IsOutReasonSelected false and which Search later turns into null.
        /// </summary>
        private void UpdateOutReasonFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OutReasonTextList =
                    response.Where(x => x.IsSelected).Select(x => x.Description).ToList();

                RaisePropertyChanged(() => IsOutReasonSelected);
            }
        }

        /// <summary>
        /// Null and empty both count as not selected, so the flag is true only when at least one
        /// reason is set.
        /// </summary>
        public bool IsOutReasonSelected
        {
            get
            {
                return Filter.OutReasonTextList != null && Filter.OutReasonTextList.Count > 0;
            }
        }

        #endregion

        #region ReturnReason

        /// <summary>
        /// Same flow as ShowOutReason, using the return-to-service reasons and
        /// Filter.ReturnReasonTextList.
        /// </summary>
        private void ShowReturnReason()
        {
            if (_returnReasonList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ReturnReason;
            var items = new List<SelectedItemViewModel>();
            foreach (var item in _returnReasonList)
            {
                var fkItem = new ForeignKeyItem
                    {
                        Id = Guid.NewGuid(),
                        Description = item,
                        IsActive = true
                    };
                items.Add(new SelectedItemViewModel(fkItem));
            }

            if (Filter != null && Filter.ReturnReasonTextList != null)
            {
                foreach (var selectedItem in items.Where(x => Filter.ReturnReasonTextList.Contains(x.Description)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Return Reason");
        }

        /// <summary>
        /// Stores the ticked return reason texts; an empty result is kept until Search nulls it.
        /// </summary>
        private void UpdateReturnReasonFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ReturnReasonTextList =
                    response.Where(x => x.IsSelected).Select(x => x.Description).ToList();

                RaisePropertyChanged(() => IsReturnReasonSelected);
            }
        }

        public bool IsReturnReasonSelected
        {
            get
            {
                return Filter.ReturnReasonTextList != null && Filter.ReturnReasonTextList.Count > 0;
            }
        }

        #endregion

        #region ProcessingSite

        /// <summary>
        /// Unlike the reason dialogs, these items come straight from ForeignKeyItem lookups, so
        /// Filter stores their real ids.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // Outside IsShowInactive an inactive site is still listed while it is in
                    // ProcessingSiteIds, so an existing selection stays visible and survives a
                    // confirm; for example an inactive selected site A is shown and ticked, while
                    // an inactive unselected site B is hidden.
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var selectedItem in items.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Processing Site");
        }

        /// <summary>
        /// Stores the ids of the ticked sites; unticking all of them leaves an empty list until
        /// Search nulls it.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get
            {
                return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;
            }
        }

        #endregion

        /// <summary>
        /// Can-execute check for SelectOperatorCommand; true once the operator lookup has answered.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        #region Operator

        /// <summary>
        /// Relies on the command's can-execute check instead of an early return, so it expects
        /// _operatorList to be set whenever it runs.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _operatorList)
                {
                    // Same rule as the site dialog: inactive operators stay listed only while they
                    // are already selected.
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var selectedItem in items.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Operator");
        }

        /// <summary>
        /// Stores the ids of the ticked operators and refreshes IsOperatorSelected.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get
            {
                return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0;
            }
        }
     

        #endregion

        #region MachineName

        /// <summary>
        /// Rebuilds _machineNameList from the current MachineType before the items are built, so
        /// the dialog reflects the type chosen at the moment it opens.
        /// </summary>
        private void ShowMachineName()
        {
            _selectedItemEnum = MultiSelectEnum.MachineName;
            SetMachineNameList();
            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _machineNameList)
                {
                    // Each model is converted with ToForeignKeyItem to fit SelectedItemViewModel;
                    // the Id of the resulting item is what the matching below and
                    // UpdateMachineNameFilter use.
                    items.Add(new SelectedItemViewModel(item.ToForeignKeyItem()));
                }
            }
            else
            {
                foreach (var item in _machineNameList)
                {
                    if (item.IsActive || (Filter != null && Filter.MachineIds != null && Filter.MachineIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item.ToForeignKeyItem()));
                    }
                }
            }
            // Machines of another type that are in MachineIds have no entry in items, so they are
            // not ticked here and are left out of MachineIds if the dialog is confirmed.
            if (Filter != null && Filter.MachineIds != null)
            {
                foreach (var selectedItem in items.Where(x => Filter.MachineIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Machine/Tolley");
        }

        /// <summary>
        /// Stores the ids of the ticked machines and refreshes IsMachineNameSelected.
        /// </summary>
        private void UpdateMachineNameFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.MachineIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsMachineNameSelected);
            }
        }

        public bool IsMachineNameSelected
        {
            get
            {
                return Filter.MachineIds != null && Filter.MachineIds.Count > 0;
            }
        }

        /// <summary>
        /// Tags each washer as WashLoadDevice; the three Add methods only append, so they depend on
        /// InitViewData having created a fresh _fullMachineNameList first.
        /// </summary>
        private void AddWasherNames(IList<WasherHeaderDTO> washerList)
        {
            foreach (var washer in washerList)
            {
                _fullMachineNameList.Add(new OutOfServiceReportModel(TrackedEntityTypeEnum.WashLoadDevice, washer.Id, washer.Name, washer.IsActive, "Washer"));
            }
        }

        /// <summary>
        /// Tags each autoclave as SterilisationLoadDevice.
        /// </summary>
        private void AddAutoclaveNames(IList<AutoclaveHeaderDTO> autoclaveList)
        {
            foreach (var autoclave in autoclaveList)
            {
                _fullMachineNameList.Add(new OutOfServiceReportModel(TrackedEntityTypeEnum.SterilisationLoadDevice, autoclave.Id, autoclave.Name, autoclave.IsActive, "Autoclave"));
            }
        }

        /// <summary>
        /// Tags each trolley as DespatchLoadDevice, using its Description as the machine name.
        /// </summary>
        private void AddTrolleyNames(IList<ForeignKeyItem> trolleyList)
        {
            foreach (var trolley in trolleyList)
            {
                _fullMachineNameList.Add(new OutOfServiceReportModel(TrackedEntityTypeEnum.DespatchLoadDevice, trolley.Id, trolley.Description, trolley.IsActive, "Trolley"));
            }
        }

        /// <summary>
        /// Copies _fullMachineNameList into a new _machineNameList narrowed by Filter.MachineType;
        /// with no type every machine is copied. For example, with two washers, one autoclave and
        /// three trolleys loaded, WashLoadDevice yields the two washers and no type yields all six.
        /// If either list is still null, or the type matches no case, _machineNameList keeps its
        /// previous value.
        /// </summary>
        private void SetMachineNameList()
        {
            if (_fullMachineNameList == null || _machineTypeList == null)
            {
                return;
            }
            if (Filter == null || !Filter.MachineType.HasValue)
            {
                _machineNameList = new List<OutOfServiceReportModel>(_fullMachineNameList);
                return;
            }

            switch (Filter.MachineType.Value)
            {
                case TrackedEntityTypeEnum.SterilisationLoadDevice:
                    _machineNameList = new List<OutOfServiceReportModel>(_fullMachineNameList.Where(x => x.Type == TrackedEntityTypeEnum.SterilisationLoadDevice));
                    break;
                case TrackedEntityTypeEnum.WashLoadDevice:
                    _machineNameList = new List<OutOfServiceReportModel>(_fullMachineNameList.Where(x => x.Type == TrackedEntityTypeEnum.WashLoadDevice));
                    break;
                case TrackedEntityTypeEnum.DespatchLoadDevice:
                    _machineNameList = new List<OutOfServiceReportModel>(_fullMachineNameList.Where(x => x.Type == TrackedEntityTypeEnum.DespatchLoadDevice));
                    break;
            }
        }
        
        #endregion 
   

        /// <summary>
        /// Requests every lookup through callbacks; each callback fills only its own field when it
        /// runs, so a dialog sees its data only after that callback. _fullMachineNameList is
        /// recreated here so the three machine lookups append to an empty list.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();


            _fullMachineNameList = new List<OutOfServiceReportModel>();
            if (_machineTypeList == null)
            {
                _machineTypeList = new ObservableCollection<TrackedEntityTypeEnum>();
                _machineTypeList.Add(TrackedEntityTypeEnum.SterilisationLoadDevice);
                _machineTypeList.Add(TrackedEntityTypeEnum.WashLoadDevice);
                _machineTypeList.Add(TrackedEntityTypeEnum.DespatchLoadDevice);
            }

            _dataService.GetAllDespatchTrolleyList(list =>
            {
                AddTrolleyNames(list);
            }, true);

            _dataService.GetAllWasherList(list =>
            {
                AddWasherNames(list);

            }, true);

            _dataService.GetAllAutoclaveList(list =>
            {
                AddAutoclaveNames(list);

            }, true);

            _dataService.GetAllProcessingSiteLocations(list =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllOutOfServiceReasonsUsed(list =>
            {
                _outReasonList = new List<string>(list);
            });

            _dataService.GetAllReturnToServiceReasonsUsed(list =>
            {
                _returnReasonList = new List<string>(list);
            });

            // Operators are gathered from tracking history for these three statuses only.
            var statusList = new List<TrackedEntityStatusEnum>();
            statusList.Add(TrackedEntityStatusEnum.OutOfService);
            statusList.Add(TrackedEntityStatusEnum.Sterilising);
            statusList.Add(TrackedEntityStatusEnum.DecontamWash);

            _dataService.GetAllTrackingHistoryOperatorsByStatus(
                statusList, list =>
                {
                    // Sorted by Description, then the operator command is told to re-check
                    // ShowOperatorEnabled so it can become enabled.
                    _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    _selectOperatorCommand.RaiseCanExecuteChanged();
                }, true);
        }

        /// <summary>
        /// Empty selection lists are turned into null before the base search runs, so a search
        /// never carries an empty selection list.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

      

        protected override void CreateDefaultFilter(Action<ReportOutOfServiceFilterDTO> callback)
        {
            // The default filter from the base class gets ReturnDateFrom set to the start of today
            // before it is handed to the caller.
            base.CreateDefaultFilter(filter =>
            {
                filter.ReturnDateFrom = DateTime.Today;
                callback.Invoke(filter);
            });

            // After the base call returns, processing sites are set to just the user's default
            // site, as ResetMultiSiteLists(true) also does, so a new default filter starts with
            // one site selected.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            ResetSavedFilter();
        }

        /// <summary>
        /// Names this report to the base class as OutOfServiceReport.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.OutOfServiceReport;
        }

  
        /// <summary>
        /// Adds nothing to the base step before saving.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Captures the out dates before the base load check runs; UpdateFilterSettingsAfterLoad
        /// writes them back.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.OutDateFrom;
            _timeTo = Filter.OutDateTo;

            base.CheckFilterSettingsBeforeLoad();
        }


        /// <summary>
        /// Writes the captured out dates through the property setters before the base update runs,
        /// so the values held before the load replace any loaded ones and the view is notified when
        /// they differ.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            OutDateFrom = _timeFrom;
            OutDateTo = _timeTo;

            base.UpdateFilterSettingsAfterLoad();
        }

        /// <summary>
        /// Which multi-select dialog is open; one value per Show method and one case in
        /// HandleMultiSelectResponse.
        /// </summary>
        private enum MultiSelectEnum
        {
            OutReason,
            ReturnReason,
            ProcessingSite,
            Operator,
            MachineName
        }
    }
}
