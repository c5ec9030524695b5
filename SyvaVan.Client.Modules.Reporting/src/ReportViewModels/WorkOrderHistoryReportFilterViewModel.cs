/*
 * Backs the filter form for the work order history report by exposing each field of a
 * ReportWorkOrderHistoryFilterDTO as a bindable property that writes straight into Filter and
 * raises change notification. Processing sites, operators and transfer points are picked in a
 * multi-select dialog raised through SelectedItemRequest. The confirmed picks are stored as id
 * lists on Filter, and the lookup lists they are built from arrive by callback during
 * InitViewData. Overrides of the base save, load, default and search steps convert between the
 * DateTime values the time pickers bind to, the TimeSpan values on Filter and the tick counts
 * stored in a saved filter.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Commands;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Report;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

    [Export(typeof(IWorkOrderHistoryReportFilterViewModel))]
    public sealed class WorkOrderHistoryReportFilterViewModel : ReportFilterSearchViewModel<ReportWorkOrderHistoryFilterDTO>, IWorkOrderHistoryReportFilterViewModel
    {
        /// <summary>
        /// Source of the three lookup lists requested in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectTransferPointCommand;
        /// <summary>
        /// Records which list the open dialog was built from, so HandleMultiSelectResponse can
        /// route the confirmed result to the matching filter field.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// The three lookup lists stay null until their callbacks run, and each is then replaced by
        /// a copy sorted by Description.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _processingSiteList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Time pickers bind to DateTime values, but Filter holds TimeSpan values, so the picker
        /// values are kept here and converted on each set.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        [ImportingConstructor]
        public WorkOrderHistoryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command has a CanExecute; it stays disabled until the operator
            // list has arrived.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region commands
        public System.Windows.Input.ICommand SelectProcessingSiteCommand
        {
            get {return _selectProcessingSiteCommand;}
        }
        public System.Windows.Input.ICommand SelectOperatorCommand
        {
            get {return _selectOperatorCommand;}
        }
        public System.Windows.Input.ICommand SelectTransferPointCommand
        {
            get {return _selectTransferPointCommand;}
        }
        #endregion
        #region public properties
        public string Title
        {
            get { return "Work Order History Report Filter"; }
        }

        /// <summary>
        /// These properties pass through to Filter and raise a notification only when the value
        /// actually changes, so rebinding the same value does not fire PropertyChanged.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set 
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(()=>DateFrom);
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
                    RaisePropertyChanged(()=>DateTo);
                }
            }
        }

        /// <summary>
        /// Keeps the picker's DateTime in _timeFrom and writes its converted TimeSpan into
        /// Filter.TimeFrom; null is passed to ConvertDateToTimeSpan as well.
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
                    RaisePropertyChanged(()=>TimeFrom);
                }
            }
        }

        /// <summary>
        /// Mirrors TimeFrom: the DateTime is kept locally and Filter.TimeTo gets the converted
        /// TimeSpan.
        /// </summary>
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set 
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(()=>TimeTo);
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
                    RaisePropertyChanged(()=>Description);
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
                    RaisePropertyChanged(()=>DescriptionFilterType);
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
                    RaisePropertyChanged(()=>UniqueCode);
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
                    RaisePropertyChanged(()=>UserCode);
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
                    RaisePropertyChanged(()=>GIAI);
                }
            }
        }
        
        public int? Quantity
        {
            get { return Filter.Quantity; }
            set
            {
                if (Filter.Quantity != value)
                {
                    Filter.Quantity = value;
                    RaisePropertyChanged(()=>Quantity);
                }
            }
        }

        public bool? IsOrderProcessed
        {
            get { return Filter.IsOrderProcessed; }
            set 
            {
                if (Filter.IsOrderProcessed != value)
                {
                    Filter.IsOrderProcessed = value;
                    RaisePropertyChanged(()=>IsOrderProcessed);
                }
            }
        }

        /// <summary>
        /// Holds the match modes offered for Description; InitViewData fills it with Contains,
        /// EndsWith and StartsWith when it is still null.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get {return _descriptionFilterList;}
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(()=>DescriptionFilterList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }
        #endregion
        #region private/protected methods
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs once the dialog closes; only a confirmed result changes the
            // filter, so cancelling leaves the stored ids as they were. Content is cast back to
            // the same list type that was passed in.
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
            // Relies on the Show method having set _selectedItemEnum before it raised the request;
            // an enum value with no case is ignored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
            }
        }

        /// <summary>
        /// A full reset puts back only the user's default processing site and drops operator and
        /// transfer point picks. Otherwise any list left empty by unticking every item is replaced
        /// with null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null) return;
            if (fullReset)
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.TransferPointIds = null;
            }
            else
            {
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
            }
        }

        /// <summary>
        /// fieldId is matched against the Filter property names; an unknown name does nothing. Each
        /// cleared list raises its Is...Selected property so bound indicators refresh.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(()=>IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(()=>IsOperatorSelected);
                    break;
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(()=>IsTransferPointSelected);
                    break;
            }
        }

        private void ShowProcessingSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_processingSiteList == null)
            {
                return;
            }
            // Set before the dialog is raised so the response handler knows which list it is
            // answering.
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> write = new List<SelectedItemViewModel>();
            // With IsShowInactive off, inactive sites are still listed if they are already in the
            // filter, so a saved pick is never hidden from the user.
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem processingSite in _processingSiteList)
                {
                    write.Add(new SelectedItemViewModel(processingSite));
                }
            }
            else
            {
                foreach (ForeignKeyItem processingSite in _processingSiteList)
                {
                    if (processingSite.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(processingSite.Id)))
                    {
                        write.Add(new SelectedItemViewModel(processingSite));
                    }
                }
            }
            // Pre-ticks the rows whose ids are already in the filter, so the dialog opens showing
            // the current selection.
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel site in write.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }
            ShowMultiSelect(write, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Only ticked rows are kept. For example, if rows A and B are shown and only A
                // stays ticked, ProcessingSiteIds becomes [A]. An inactive site that was not shown
                // and not selected cannot appear in the result.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(()=>IsProcessingSiteSelected);
            }
        }
        /// <summary>
        /// True only for a non-null list with at least one id; after Search, an empty list has
        /// already been turned into null.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get 
            {
                return (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0);
            }
        }

        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }
        
        /// <summary>
        /// Unlike the other two Show methods, this one has no null check on _operatorList and
        /// depends on ShowOperatorEnabled keeping the command disabled until the list arrives.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> write = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem processingSite in _operatorList)
                {
                    write.Add(new SelectedItemViewModel(processingSite));
                }
            }
            else
            {
                foreach (ForeignKeyItem processingSite in _operatorList)
                {
                    // Same rule as for sites: active operators, plus inactive ones already in
                    // OperatorIds.
                    if (processingSite.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(processingSite.Id)))
                    {
                        write.Add(new SelectedItemViewModel(processingSite));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel site in write.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }
            ShowMultiSelect(write, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Rebuilt from ticked rows only, replacing any earlier OperatorIds list.
                Filter.OperatorIds = response.Where(x=>x.IsSelected).Select(x=>x.Id).ToList();
                RaisePropertyChanged(()=>IsOperatorSelected);
            }
        }
        public bool IsOperatorSelected
        {
            get 
            {
                return (Filter.OperatorIds != null && Filter.OperatorIds.Count > 0);
            }
        }

        private void ShowTransferPoint()
        {
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> write = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem processingSite in _transferPointList)
                {
                    write.Add(new SelectedItemViewModel(processingSite));
                }
            }
            else
            {
                foreach (ForeignKeyItem processingSite in _transferPointList)
                {
                    // Same rule as for sites: active transfer points, plus inactive ones already
                    // in TransferPointIds.
                    if (processingSite.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(processingSite.Id)))
                    {
                        write.Add(new SelectedItemViewModel(processingSite));
                    }
                }
            }
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (SelectedItemViewModel site in write.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }
            ShowMultiSelect(write, "Select Transfer Point");
        }
        
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Rebuilt from ticked rows only, replacing any earlier TransferPointIds list.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }
        public bool IsTransferPointSelected
        {
            get 
            {
                return (Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0);
            }
        }

        #endregion

        protected override void InitViewData()
        {
            // The base call runs first, and Filter is read straight after it by the time
            // conversions below.
            base.InitViewData();
            // Pushes the stored TimeSpan values back through the TimeFrom and TimeTo setters, so
            // the pickers and _timeFrom/_timeTo line up with Filter.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => TimeTo = value);
            // The null guard stops a repeated InitViewData from adding the three options a second
            // time.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }
            // Lookups arrive through callbacks and are sorted by description for display. The site
            // and transfer-point commands open no dialog until these lists have arrived. The
            // operator command waits for its list through its CanExecute.
            _dataService.GetAllTransferPoints((list) => {_transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));}, true);
            _dataService.GetAllProcessingSiteLocations((list) => { _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Transporter, (list) => 
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Prism's DelegateCommand re-queries CanExecute only when told to. Without this
                // call, the operator button would stay disabled after its list arrives.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }


        protected override void Search()
        {
            // Empty id lists are sent to the search as null rather than as empty lists.
            ResetMultiSiteLists(false);
            base.Search();
        }
        protected override void CreateDefaultFilter(Action<ReportWorkOrderHistoryFilterDTO> callback)
        {
            // The callback sets TimeFrom and TimeTo to null. Those setters also clear
            // Filter.TimeFrom and Filter.TimeTo. The default start date is midnight today, so a
            // fresh filter starts today.
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
            // Runs after the base call, so a fresh default filter has exactly one processing site
            // selected: the user's default site location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(()=>IsProcessingSiteSelected);
            ResetSavedFilter();
        }
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ReportWorkOrderHistoryFilter;
        }
        /// <summary>
        /// Saved filters carry no dates, only times, and the times are stored as tick counts
        /// alongside the TimeSpan fields. The base save step runs after these changes.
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
        /// Before a load, the current dates are parked in _timeFrom and _timeTo;
        /// UpdateFilterSettingsAfterLoad reads them back from there.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Writes back the parked dates, since a saved filter has none. It then rebuilds the
        /// TimeSpan values from the stored ticks, and the TimeFrom and TimeTo setters then replace
        /// the parked values with the loaded times.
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
        /// <summary>
        /// Used only to tag which multi-select dialog is open; it is never stored on the filter.
        /// </summary>
        private enum MultiSelectEnum
        {
            ProcessingSite,
            Operator,
            TransferPoint
        }
    }    
}
