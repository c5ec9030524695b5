/*
 * A view model for the legacy audit report filter, exported for composition, that keeps the search
 * settings in the base class's Filter object. Every bound property reads and writes a field of
 * Filter directly and raises a change notice only when the value really changes. On start it fills
 * the match-type lists and asks the lookup service for item types and data sources. Choosing a
 * data source fetches the positions and machines of that source through callbacks. A position or
 * machine choice goes out through one shared interaction request, and only a confirmed reply is
 * written back into Filter.Positions or Filter.Machines.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Filter must be set before any getter runs, since IsPositionSelected and IsMachineSelected
    /// read it without a null check.
    /// </summary>
    [Export(typeof(ILegacyAuditReportFilterViewModel))]
    public sealed class LegacyAuditReportFilterViewModel : ReportFilterSearchViewModel<ReportLegacyAuditFilterDTO>, ILegacyAuditReportFilterViewModel
    {
        /// <summary>
        /// Every lookup call on this service hands its result to a callback instead of returning
        /// it, so the lists below fill in later.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectPositionCommand;
        private DelegateCommand _selectMachineCommand;
        /// <summary>
        /// Records which dialog was opened last, so that the one shared reply handler knows whether
        /// the reply holds positions or machines.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Both the position and the machine dialog are raised through this single request.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Holds null until the fetch callback for the chosen source has run, and again after the
        /// source is cleared; the two Show methods open no dialog while their list is null.
        /// </summary>
        private IList<string> _positionList;
        private IList<int> _machineList;
        private ObservableCollection<ReportFilterTypeEnum> _codeFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _userCodeFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<ForeignKeyItem> _dataSetConnectionList;

        /// <summary>
        /// Only the commands and the request are built here; the lookup lists load later in
        /// InitViewData.
        /// </summary>
        [ImportingConstructor]
        public LegacyAuditReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectPositionCommand = new DelegateCommand(ShowPosition);
            _selectMachineCommand = new DelegateCommand(ShowMachine);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectPositionCommand
        {
            get { return _selectPositionCommand; }
        }

        public ICommand SelectMachineCommand
        {
            get { return _selectMachineCommand; }
        }
       
        public string Title
        {
            get { return "Legacy Audit Report Filter"; }
        }

        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
            set
            {
                // Each setter compares before it assigns, so binding a value back that equals the
                // current one raises no change notice.
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        /// <summary>
        /// Exposes the shared constant to the view; nothing in this class checks Cycle against it.
        /// </summary>
        public int MaxCycleNumber
        {
            get { return Constants.MaxCycleNumber; }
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

        /// <summary>
        /// The bound name differs from the DTO field it writes, which is OperatorName.
        /// </summary>
        public string Operator
        {
            get
            {
                return Filter.OperatorName;
            }
            set
            {
                if (Filter.OperatorName != value)
                {
                    Filter.OperatorName = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        public string Code
        {
            get
            {
                return Filter.Code;
            }
            set
            {
                if (Filter.Code != value)
                {
                    Filter.Code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        public ReportFilterTypeEnum CodeFilterType
        {
            get
            {
                return Filter.CodeFilterType;
            }
            set
            {
                if (Filter.CodeFilterType != value)
                {
                    Filter.CodeFilterType = value;
                    RaisePropertyChanged(() => CodeFilterType);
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

        public ReportFilterTypeEnum UserCodeFilterType
        {
            get
            {
                return Filter.UserCodeFilterType;
            }
            set
            {
                if (Filter.UserCodeFilterType != value)
                {
                    Filter.UserCodeFilterType = value;
                    RaisePropertyChanged(() => UserCodeFilterType);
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

        public Guid? ItemTypeId
        {
            get
            {
                return Filter.ItemTypeId;
            }
            set
            {
                if (Filter.ItemTypeId != value)
                {
                    Filter.ItemTypeId = value;
                    RaisePropertyChanged(() => ItemTypeId);
                }
            }
        }

        public int? Cycle
        {
            get { return Filter.Cycle; }
            set
            {
                if (Filter.Cycle != value)
                {
                    Filter.Cycle = value;
                    RaisePropertyChanged(() => Cycle);
                }
            }
        }

        /// <summary>
        /// The only property whose setter does more than store a value: a change reloads the source
        /// lists and clears earlier selections.
        /// </summary>
        public Guid? DataSetConnection
        {
            get
            {
                return Filter.DataSetConnection;
            }
            set
            {
                if (Filter.DataSetConnection != value)
                {
                    Filter.DataSetConnection = value;
                    RaisePropertyChanged(() => DataSetConnection);
                    // The display name follows the id: an id that isn't in the list, or a null id,
                    // stores a null name in the filter.
                    var connection = _dataSetConnectionList.FirstOrDefault(x => x.Id == value);
                    Filter.DataSetConnectionName = connection != null ? connection.Description : null;
                    // Both source lists are fetched again whenever the data source changes,
                    // because positions and machines belong to one source, and the positions and
                    // machines chosen for the old source are cleared. The lists are loaded through
                    // callbacks, so the dialogs only show the new lists after those callbacks have
                    // run.
                    GetPositionList();
                    GetMachineList();
                    // Passing true clears both lists whatever they hold, because positions and
                    // machines picked for another source no longer apply.
                    ResetMultiSiteLists(true);
                    // Both notices are raised here because the reset above cleared the two lists
                    // without going through the update methods.
                    RaisePropertyChanged(() => IsPositionSelected);
                    RaisePropertyChanged(() => IsMachineSelected);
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

        public ObservableCollection<ReportFilterTypeEnum> CodeFilterList
        {
            get { return _codeFilterList; }
            set
            {
                if (_codeFilterList != value)
                {
                    _codeFilterList = value;
                    RaisePropertyChanged(() => CodeFilterList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> UserCodeFilterList
        {
            get { return _userCodeFilterList; }
            set
            {
                if (_userCodeFilterList != value)
                {
                    _userCodeFilterList = value;
                    RaisePropertyChanged(() => UserCodeFilterList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get
            {
                return _itemTypeList;
            }
            set
            {
                if (_itemTypeList != value)
                {
                    _itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> DataSetConnectionList
        {
            get { return _dataSetConnectionList; }
            set
            {
                if (_dataSetConnectionList != value)
                {
                    _dataSetConnectionList = value;
                    RaisePropertyChanged(() => DataSetConnectionList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The callback runs when the view closes the dialog, and it casts Content back to a list,
        /// so the view must return the same list type it was given.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation()
                {
                    Title = title,
                    Content = content
                },
                (confirmation) =>
                {
                    if (confirmation.Confirmed)
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    // do not handle unconfirmed callback
                });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // A reply arrives with no marker of its own, so it is routed by the last dialog
            // opened; any other enum value is ignored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Position:
                    UpdatePositionFilter(response);
                    break;
                case MultiSelectEnum.Machine:
                    UpdateMachineFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset false the lists are kept, but an empty one becomes null, so that "nothing
        /// chosen" has a single form.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null) return;

            if (reset)
            {
                Filter.Positions = null;
                Filter.Machines = null;
            }
            else
            {
                // For example, an empty list becomes null, while a list holding one position stays
                // as it is.
                if (Filter.Positions != null && Filter.Positions.Count == 0)
                    Filter.Positions = null;

                if (Filter.Machines != null && Filter.Machines.Count == 0)
                    Filter.Machines = null;
            }
        }

        private void ShowPosition()
        {
            // The lists arrive asynchronously once a source is chosen; until then no dialog is opened.
            if (_positionList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Position;
            var items = new List<SelectedItemViewModel>();
            // No dialog opens while the position list is null, which happens when no source is
            // chosen or the fetch has not finished yet.
            foreach (var item in _positionList)
            {
                // Each row gets a new random Guid that nothing reads back; selection is matched
                // and returned by its Description text alone.
                var selected = new ForeignKeyItem();
                selected.Id = Guid.NewGuid();
                selected.Description = item;
                selected.IsActive = true;

                items.Add(new SelectedItemViewModel(selected));
            }
            if (Filter != null && Filter.Positions != null)
            {
                // Rows are ticked by exact text match, so a stored position missing from the new
                // list shows no row and is dropped when the dialog is confirmed.
                foreach (var item in items.Where(x => Filter.Positions.Contains(x.Description)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(items, "Select Position");
        }

        private void UpdatePositionFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The whole list is replaced: confirming with nothing ticked stores an empty list,
                // not null, and IsPositionSelected then reports false.
                Filter.Positions = response.Where(x => x.IsSelected).Select(x => x.Description).ToList();
                RaisePropertyChanged(() => IsPositionSelected);
            }
        }

        public bool IsPositionSelected
        {
            // A null list and an empty list both count as no selection.
            get { return Filter.Positions != null && Filter.Positions.Count > 0; }
        }

        private void ShowMachine()
        {
            if (_machineList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Machine;
            var items = new List<SelectedItemViewModel>();
            // No dialog opens while the machine list is null, which happens when no source is
            // chosen or the fetch has not finished yet.
            foreach (var item in _machineList)
            {
                var selected = new ForeignKeyItem();
                selected.Id = Guid.NewGuid();
                // Machine numbers are shown as text and turned back into numbers when matched and
                // saved, so 12 becomes "12" and then 12 again.
                selected.Description = item.ToString();
                selected.IsActive = true;

                items.Add(new SelectedItemViewModel(selected));
            }
            if (Filter != null && Filter.Machines != null)
            {
                foreach (var item in items)
                {
                    // Every row is parsed back to a number and looked up in the stored machine
                    // list.
                    if (Filter.Machines.Contains(int.Parse(item.Description)))
                    {
                        item.IsSelected = true;
                    }
                }
            }
            ShowMultiSelect(items, "Select Machine");
        }

        private void UpdateMachineFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                var selectedMachineNumbers = response.Where(x => x.IsSelected).Select(x => x.Description).ToList();
                // Only ticked rows are parsed, and the result replaces the earlier machine list in
                // full.
                Filter.Machines = selectedMachineNumbers.Select(int.Parse).ToList();
                RaisePropertyChanged(() => IsMachineSelected);
            }
        }

        public bool IsMachineSelected
        {
            get { return Filter.Machines != null && Filter.Machines.Count > 0; }
        }

        private void GetPositionList()
        {
            // With no source chosen the list is set to null at once, so the position dialog stays
            // shut and no fetch is made.
            if (!Filter.DataSetConnection.HasValue)
            {
                _positionList = null;
                return;
            }

            // The callback stores its own copy of the list it is given.
            _dataService.GetAllLegacyPositions(Filter.DataSetConnection, list =>
            {
                _positionList = new List<string>(list);
            });
        }

        private void GetMachineList()
        {
            if (!Filter.DataSetConnection.HasValue)
            {
                _machineList = null;
                return;
            }

            _dataService.GetAllLegacyMachines(Filter.DataSetConnection, list =>
            {
                _machineList = new List<int>(list);
            });
        }

        /// <summary>
        /// The guarded lists are built only once, but the item type and data source requests go out
        /// again on every call.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            #region search and report filter lists

            // The three match-type lists hold the same three choices, but each is a separate
            // collection, so each field gets its own.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            if (_codeFilterList == null)
            {
                _codeFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _codeFilterList.Add(ReportFilterTypeEnum.Contains);
                _codeFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _codeFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            if (_userCodeFilterList == null)
            {
                _userCodeFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _userCodeFilterList.Add(ReportFilterTypeEnum.Contains);
                _userCodeFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _userCodeFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }


            _dataService.GetAllInstrumentPackItemTypes(list =>
            {
                // The list is set through the property so that the view receives a change notice.
                ItemTypeList = new ObservableCollection<LookupHeaderDTO>(list);
            }, false);

            #endregion

            #region legacy filters

            _dataService.GetAllDataSetConnections(list =>
            {
                // Sorting by description fixes which source counts as first, and
                // CreateDefaultFilter relies on the same order.
                DataSetConnectionList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Every change to DataSetConnection reloads the position and machine lists, so
                // setting the property here, after the list is built, loads them for the first
                // source alphabetically. An empty result leaves no data source chosen.
                var firstConnection = _dataSetConnectionList.FirstOrDefault();
                // Because the setter compares values, a first source equal to the one already
                // chosen causes no reload and no reset.
                DataSetConnection = firstConnection != null ? (Guid?)firstConnection.Id : null;
            }, true);

            #endregion
        }

        /// <summary>
        /// ResetSavedFilter is called after the base method returns, not inside the callback.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportLegacyAuditFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) => 
            {
                // The default filter points at the first data source in the same ordered list. Until
                // that list has arrived, or when it is empty, no data source is chosen.
                var firstConnection = _dataSetConnectionList == null ? null : _dataSetConnectionList.FirstOrDefault();
                // The DTO field is written directly, not through the property, so no lists are
                // fetched, no name is set and no notices are raised here.
                filter.DataSetConnection = firstConnection != null ? (Guid?)firstConnection.Id : null;

                callback(filter);
            });

            ResetSavedFilter();
        }

        /// <summary>
        /// Gives the base class the name that marks this filter as the legacy audit one.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.LegacyAudit;
        }

        /// <summary>
        /// The dates are cleared on the live Filter before the base save, so a saved filter never
        /// keeps a date range, and no notice is raised for either date.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// The field ids are exact strings; only "Positions" and "Machines" clear anything, and any
        /// other id is ignored.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "Positions":
                    Filter.Positions = null;
                    RaisePropertyChanged(() => IsPositionSelected);
                    break;
                case "Machines":
                    Filter.Machines = null;
                    RaisePropertyChanged(() => IsMachineSelected);
                    break;
            }
        }

        /// <summary>
        /// Values for the shared dialog marker; its default, Position, is the value before any
        /// dialog has been opened.
        /// </summary>
        private enum MultiSelectEnum
        {
            Position = 0,
            Machine = 1
        }
    }
}
