/*
 * Drives the SLA process report filter form. Each bindable property reads and writes a field of
 * the Filter DTO held by the base search view model, and raises a change notice only when the
 * value differs. Every multi-choice field shares one dialog request: a Show method sets
 * _selectedItemEnum, ticks the current selections and raises the dialog, and on confirmation
 * HandleMultiSelectResponse uses that mode to pick the Update method that rewrites the Filter
 * list. InitViewData fills the fixed choice lists and requests the others asynchronously. Time
 * pickers keep their own DateTime values, mirrored into Filter as time spans and, for saving, as
 * ticks.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.ViewModel;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Report;
    using System.Collections.ObjectModel;
    using System.Windows;
    using FluentValidation;

    /// <summary>
    /// Exported through MEF under ISLAProcessReportFilterViewModel, so importers receive this class
    /// by the interface; the generic base argument gives Filter its ReportSLAProcessFilterDTO type.
    /// </summary>
    [Export(typeof(ISLAProcessReportFilterViewModel))]
    public sealed class SLAProcessReportFilterViewModel : ReportFilterSearchViewModel<ReportSLAProcessFilterDTO>, ISLAProcessReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Lookup source for item types, transfer points, specialities and processing sites; it is
        /// called only from InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Each command is created once in the constructor and bound by the view to open one
        /// multi-select dialog.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectPriorityCommand;
        private DelegateCommand _selectStartPointCommand;
        private DelegateCommand _selectEndPointCommand;

        /// <summary>
        /// Records which list the open dialog is editing. It is set by each Show method just before
        /// raising the dialog and read later in the confirmation callback, so a second dialog
        /// raised before the first closes would redirect the first one's result.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One request is shared by all seven multi-select dialogs; the view listens to it through
        /// SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup results. They stay null until the matching asynchronous call in InitViewData
        /// completes, and each Show method that uses one returns early while it is null.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        /// <summary>
        /// Fixed choice lists, built once in InitViewData and kept for the life of this view model.
        /// </summary>
        private IList<PackPriorityEnum> _priorityList;
        /// <summary>
        /// Start and end point rows are reused across dialog openings rather than rebuilt, so their
        /// IsSelected flags carry over unless cleared first.
        /// </summary>
        private IList<SelectedItemViewModel> _startPointList;
        private IList<SelectedItemViewModel> _endPointList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// Picker values for the time fields. Filter holds only time spans, so the DateTime shown
        /// by each picker is kept here, while the date fields read and write Filter directly.
        /// </summary>
        private DateTime? _startTimeFrom;
        private DateTime? _startTimeTo;
        private DateTime? _endTimeFrom;
        private DateTime? _endTimeTo;
        #endregion Fields

        #region Constructor

        [ImportingConstructor]
        public SLAProcessReportFilterViewModel(ILookupsDataService dataService)
        {
            // The commands are built here with no CanExecute delegate, so they are always enabled;
            // a missing list is handled inside each Show method.
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectPriorityCommand = new DelegateCommand(ShowPriority);
            _selectStartPointCommand = new DelegateCommand(ShowStartPoint);
            _selectEndPointCommand = new DelegateCommand(ShowEndPoint);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion Constructor

        #region Commands

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectPriorityCommand
        {
            get { return _selectPriorityCommand; }
        }

        public ICommand SelectStartPointCommand
        {
            get { return _selectStartPointCommand; }
        }

        public ICommand SelectEndPointCommand
        {
            get { return _selectEndPointCommand; }
        }

        #endregion Commands

        #region Filter Properties

        /// <summary>
        /// Fixed caption for the filter view; no change notice is raised because it never changes.
        /// </summary>
        public string Title
        {
            get { return "SLA Process Report Filter"; }
        }

        /// <summary>
        /// Date properties pass straight through to Filter; the inequality check keeps a binding
        /// that writes back the same value from raising PropertyChanged again.
        /// </summary>
        public DateTime? StartDateFrom
        {
            get { return Filter.StartDateFrom; }
            set 
            {
                if (Filter.StartDateFrom != value)
                {
                    Filter.StartDateFrom = value;
                    RaisePropertyChanged(() => StartDateFrom);
                }
            }
        }

        public DateTime? StartDateTo
        {
            get { return Filter.StartDateTo; }
            set 
            {
                if (Filter.StartDateTo != value)
                {
                    Filter.StartDateTo = value;
                    RaisePropertyChanged(() => StartDateTo);
                }
            }
        }

        /// <summary>
        /// Stores the picker value locally and writes its time-span form into Filter. Both are
        /// updated together, so Filter.StartTimeFrom follows every accepted change, including a
        /// reset to null.
        /// </summary>
        public DateTime? StartTimeFrom
        {
            get { return _startTimeFrom; }
            set
            {
                if (_startTimeFrom != value)
                {
                    _startTimeFrom = value;
                    Filter.StartTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeFrom);
                }
            }
        }

        public DateTime? StartTimeTo
        {
            get { return _startTimeTo; }
            set
            {
                if (_startTimeTo != value)
                {
                    _startTimeTo = value;
                    Filter.StartTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeTo);
                }
            }
        }

        public DateTime? EndDateFrom
        {
            get { return Filter.EndDateFrom; }
            set 
            {
                if (Filter.EndDateFrom != value)
                {
                    Filter.EndDateFrom = value;
                    RaisePropertyChanged(() => EndDateFrom);
                }
            }
        }

        public DateTime? EndDateTo
        {
            get { return Filter.EndDateTo; }
            set 
            {
                if (Filter.EndDateTo != value)
                {
                    Filter.EndDateTo = value;
                    RaisePropertyChanged(() => EndDateTo);
                }
            }
        }

        public DateTime? EndTimeFrom
        {
            get { return _endTimeFrom; }
            set
            {
                if (_endTimeFrom != value)
                {
                    _endTimeFrom = value;
                    Filter.EndTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeFrom);
                }
            }
        }

        public DateTime? EndTimeTo
        {
            get { return _endTimeTo; }
            set
            {
                if (_endTimeTo != value)
                {
                    _endTimeTo = value;
                    Filter.EndTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeTo);
                }
            }
        }

        /// <summary>
        /// Text matched against descriptions, used together with DescriptionFilterType, which
        /// chooses None, StartsWith or Contains from DescriptionFilterList.
        /// </summary>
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

        /// <summary>
        /// Duration bounds are kept as separate hour and minute parts; DurationFilterType is stored
        /// next to them, and this class neither combines nor checks them.
        /// </summary>
        public int? DurationFromHours
        {
            get { return Filter.DurationFromHours; }
            set
            {
                if (Filter.DurationFromHours != value)
                {
                    Filter.DurationFromHours = value;
                    RaisePropertyChanged(() => DurationFromHours);
                }
            }
        }

        public int? DurationFromMins
        {
            get { return Filter.DurationFromMins; }
            set
            {
                if (Filter.DurationFromMins != value)
                {
                    Filter.DurationFromMins = value;
                    RaisePropertyChanged(() => DurationFromMins);
                }
            }
        }

        public int? DurationToHours
        {
            get { return Filter.DurationToHours; }
            set
            {
                if (Filter.DurationToHours != value)
                {
                    Filter.DurationToHours = value;
                    RaisePropertyChanged(() => DurationToHours);
                }
            }
        }

        public int? DurationToMins
        {
            get { return Filter.DurationToMins; }
            set
            {
                if (Filter.DurationToMins != value)
                {
                    Filter.DurationToMins = value;
                    RaisePropertyChanged(() => DurationToMins);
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
        /// Nullable so the form can express compliant, non-compliant, or no restriction when null.
        /// </summary>
        public bool? IsCompliant
        {
            get { return Filter.IsCompliant; }
            set 
            {
                if (Filter.IsCompliant != value)
                {
                    Filter.IsCompliant = value;
                    RaisePropertyChanged(() => IsCompliant);
                }
            }
        }

        public bool IncludeCancelledRecords
        {
            get { return Filter.IncludeCancelledRecords; }
            set
            {
                if (Filter.IncludeCancelledRecords != value)
                {
                    Filter.IncludeCancelledRecords = value;
                    RaisePropertyChanged(() => IncludeCancelledRecords);
                }
            }
        }

        /// <summary>
        /// Built in InitViewData with None, StartsWith and Contains; the setter lets the whole
        /// collection be replaced, raising a notice only for a different instance.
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
        /// Exposed as the interface type so the view can only subscribe to raised dialogs, not
        /// raise them.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #region SelectValues

        /// <summary>
        /// Opens the shared dialog with the row list as its Content. The callback casts Content
        /// back to a list of SelectedItemViewModel, so the dialog must return that same type. A
        /// cancelled dialog leaves Filter as it was.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse(((List<SelectedItemViewModel>)confirmation.Content));
                }
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Uses the mode saved by the Show method that opened the dialog; a mode with no case
            // would leave Filter unchanged.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Priority:
                    UpdatePriorityFilter(response);
                    break;
                case MultiSelectEnum.StartPoint:
                    UpdateStartPointFilter(response);
                    break;
                case MultiSelectEnum.EndPoint:
                    UpdateEndPointFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset the lists are cleared and processing sites fall back to the user's
        /// default site alone. Otherwise only empty lists become null, so a search sends null
        /// rather than an empty list, for example TransferPointIds [] becomes null while [a] is
        /// kept.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter != null)
            {
                if (fullReset)
                {
                    Filter.TransferPointIds = null;
                    Filter.SpecialityIds = null;
                    // Processing sites are reset to a single entry,
                    // AuthorizationService.DefaultSiteLocationId, rather than null, matching what
                    // CreateDefaultFilter sets up.
                    Filter.ProcessingSiteIds = new List<Guid>();
                    Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                    Filter.PriorityList = null;
                    Filter.StartPoints = null;
                    Filter.EndPoints = null;
                }
                else
                {
                    if ((Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count == 0))
                    {
                        Filter.TransferPointIds = null;
                    }
                    if ((Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count == 0))
                    {
                        Filter.SpecialityIds = null;
                    }
                    if ((Filter.PackItemTypeIds != null) && (Filter.PackItemTypeIds.Count == 0))
                    {
                        Filter.PackItemTypeIds = null;
                    }
                    if ((Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count == 0))
                    {
                        Filter.ProcessingSiteIds = null;
                    }
                    if ((Filter.PriorityList != null) && (Filter.PriorityList.Count == 0))
                    {
                        Filter.PriorityList = null;
                    }
                    if ((Filter.StartPoints != null) && (Filter.StartPoints.Count == 0))
                    {
                        Filter.StartPoints = null;
                    }
                    if ((Filter.EndPoints != null) && (Filter.EndPoints.Count == 0))
                    {
                        Filter.EndPoints = null;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a field id string to the list it clears and raises that list's IsXSelected flag so
        /// the view refreshes. The ids StartPointList and EndPointList clear StartPoints and
        /// EndPoints; an id with no case does nothing.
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
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected); 
                    break;
                case "PackItemTypeIds":
                    Filter.PackItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected); 
                    break;
                case "PriorityList":
                    Filter.PriorityList = null;
                    RaisePropertyChanged(() => IsPrioritySelected);
                    break;
                case "StartPointList":
                    Filter.StartPoints = null;
                    RaisePropertyChanged(() => IsStartPointSelected);
                    break;
                case "EndPointList":
                    Filter.EndPoints = null;
                    RaisePropertyChanged(() => IsEndPointSelected);
                    break;
            }
        }

        #endregion SelectValues

        #region TransferPoint

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // The mode is set only after the null check, so an early return leaves the previous
            // mode untouched.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> siteList = new List<SelectedItemViewModel>();
            // With IsShowInactive every transfer point is listed; otherwise inactive ones appear
            // only when already chosen in Filter, so a saved selection of a now-inactive point
            // stays visible and can be unticked.
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem tp in _transferPointList)
                {
                    siteList.Add(new SelectedItemViewModel(tp));
                }
            }
            else
            {
                foreach (ForeignKeyItem tp in _transferPointList)
                {
                    if (tp.IsActive || ((Filter != null) && (Filter.TransferPointIds != null) && (Filter.TransferPointIds.Contains(tp.Id))))
                    {
                        siteList.Add(new SelectedItemViewModel(tp));
                    }
                }
            }
            // Rows are ticked in a second pass against Filter.TransferPointIds, and rows for ids
            // not in the list stay unticked.
            if ((Filter != null) && (Filter.TransferPointIds != null))
            {
                foreach (SelectedItemViewModel site in siteList.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }
            ShowMultiSelect(siteList, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the whole id list with the ticked rows' ids, so unticking every row leaves an
        /// empty list, which Search later turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected)
                                                .Select(x => x.Id)
                                                .ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-empty list; both null and empty read as no selection.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get
            {
                return ((Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count > 0));
            }
        }

        #endregion TransferPoint

        #region Speciality

        /// <summary>
        /// Follows the same pattern as ShowTransferPoint, over the speciality lookups and
        /// Filter.SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO specialityItem in _specialityList)
                {
                    itemList.Add(new SelectedItemViewModel(specialityItem));
                }
            }
            else
            {
                foreach (LookupHeaderDTO specialityItem in _specialityList)
                {
                    if (specialityItem.IsActive || ((Filter != null) && (Filter.SpecialityIds != null) && (Filter.SpecialityIds.Contains(specialityItem.Id))))
                    {
                        itemList.Add(new SelectedItemViewModel(specialityItem));
                    }
                }
            }
            if ((Filter != null) && (Filter.SpecialityIds != null))
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(itemList, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected)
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

        #endregion Speciality

        #region ItemType

        /// <summary>
        /// Item types map to Filter.PackItemTypeIds, so that name is the one used both for the
        /// inactive check and for pre-ticking.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO itemType in _itemTypeList)
                {
                    itemList.Add(new SelectedItemViewModel(itemType));
                }
            }
            else
            {
                foreach (LookupHeaderDTO itemType in _itemTypeList)
                {
                    if (itemType.IsActive || ((Filter != null) && (Filter.PackItemTypeIds != null) && (Filter.PackItemTypeIds.Contains(itemType.Id))))
                    {
                        itemList.Add(new SelectedItemViewModel(itemType));
                    }
                }
            }
            if ((Filter != null) && (Filter.PackItemTypeIds != null))
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.PackItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(itemList, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PackItemTypeIds = response.Where(x => x.IsSelected)
                                                .Select(x => x.Id)
                                                .ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get
            {
                return ((Filter.PackItemTypeIds != null) && (Filter.PackItemTypeIds.Count > 0));
            }
        }

        #endregion ItemType

        #region ProcessingSite

        /// <summary>
        /// Processing sites start with the default site selected by CreateDefaultFilter, so that
        /// row normally opens ticked.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem itemType in _processingSiteList)
                {
                    itemList.Add(new SelectedItemViewModel(itemType));
                }
            }
            else
            {
                foreach (ForeignKeyItem itemType in _processingSiteList)
                {
                    if (itemType.IsActive || ((Filter != null) && (Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Contains(itemType.Id))))
                    {
                        itemList.Add(new SelectedItemViewModel(itemType));
                    }
                }
            }
            if ((Filter != null) && (Filter.ProcessingSiteIds != null))
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(itemList, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected)
                                                .Select(x => x.Id)
                                                .ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get
            {
                return ((Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count > 0));
            }
        }

        #endregion ProcessingSite

        #region Priority

        /// <summary>
        /// Priority rows are built fresh each time from _priorityList, using the enum's string form
        /// for both values passed to SelectedItemViewModel, so Name holds that string; for example
        /// Urgent gives Name "Urgent".
        /// </summary>
        private void ShowPriority()
        {
            _selectedItemEnum = MultiSelectEnum.Priority;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();
            foreach (PackPriorityEnum pack in _priorityList)
            {
                itemList.Add(new SelectedItemViewModel(pack.ToString(), pack.ToString(), true));
            }
            if ((Filter != null) && (Filter.PriorityList != null))
            {
                // Ticks the row whose Name equals each saved priority's string form, which relies
                // on every value in Filter.PriorityList having a row.
                foreach (PackPriorityEnum pack in Filter.PriorityList)
                {
                    itemList.FirstOrDefault(x => x.Name == (pack.ToString())).IsSelected = true;
                }
            }
            ShowMultiSelect(itemList, "Select Priority");
        }

        /// <summary>
        /// Converts each ticked row back with Enum.Parse on its Name, for example "Urgent" to
        /// PackPriorityEnum.Urgent, rebuilding the list from scratch rather than merging.
        /// </summary>
        private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PriorityList = new List<PackPriorityEnum>();
                foreach (SelectedItemViewModel item in response.Where(x => x.IsSelected))
                {
                    Filter.PriorityList.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
                }
                RaisePropertyChanged(() => IsPrioritySelected);
            }
        }

        public bool IsPrioritySelected
        {
            get
            {
                return ((Filter.PriorityList != null) && (Filter.PriorityList.Count > 0));
            }
        }

        #endregion Priority

        #region StartPoint

        private void ShowStartPoint()
        {
            // The rows are shared between openings, so every flag is cleared first; without this a
            // tick left on a cancelled dialog would reappear.
            _selectedItemEnum = MultiSelectEnum.StartPoint;
            foreach (var point in _startPointList)
            {
                point.IsSelected = false;
            }
            if ((Filter != null) && (Filter.StartPoints != null))
            {
                // Matching compares Name with the trigger point enum's string form, which
                // UpdateStartPointFilter also parses back, so Name must hold that string and not
                // the display text.
                foreach (SLATriggerPointEnum pack in Filter.StartPoints)
                {
                    _startPointList.FirstOrDefault(x => x.Name == (pack.ToString())).IsSelected = true;
                }
            }
            // The dialog gets a new list over the same row objects, so ticks made in the dialog
            // also change the rows in _startPointList.
            ShowMultiSelect(_startPointList.ToList(), "Select Start Points");
        }

        /// <summary>
        /// Rebuilds Filter.StartPoints from the ticked rows; a Name that is not a
        /// SLATriggerPointEnum member would make Enum.Parse throw.
        /// </summary>
        private void UpdateStartPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.StartPoints = new List<SLATriggerPointEnum>();
                foreach (SelectedItemViewModel item in response.Where(x => x.IsSelected))
                {
                    Filter.StartPoints.Add((SLATriggerPointEnum)Enum.Parse(typeof(SLATriggerPointEnum), item.Name));
                }
                RaisePropertyChanged(() => IsStartPointSelected);
            }
        }

        public bool IsStartPointSelected
        {
            get
            {
                return ((Filter.StartPoints != null) && (Filter.StartPoints.Count > 0));
            }
        }

        #endregion StartPoint

        #region EndPoint

        /// <summary>
        /// Works like ShowStartPoint over the five end points, clearing the reused rows before
        /// ticking those in Filter.EndPoints.
        /// </summary>
        private void ShowEndPoint()
        {
            _selectedItemEnum = MultiSelectEnum.EndPoint;
            foreach (var point in _endPointList)
            {
                point.IsSelected = false;
            }
            if ((Filter != null) && (Filter.EndPoints != null))
            {
                foreach (SLATriggerPointEnum pack in Filter.EndPoints)
                {
                    _endPointList.FirstOrDefault(x => x.Name == (pack.ToString())).IsSelected = true;
                }
            }
            ShowMultiSelect(_endPointList.ToList(), "Select End Points");
        }

        /// <summary>
        /// Rebuilds Filter.EndPoints from the ticked rows, parsing each Name back into
        /// SLATriggerPointEnum.
        /// </summary>
        private void UpdateEndPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.EndPoints = new List<SLATriggerPointEnum>();
                foreach (SelectedItemViewModel item in response.Where(x => x.IsSelected))
                {
                    Filter.EndPoints.Add((SLATriggerPointEnum)Enum.Parse(typeof(SLATriggerPointEnum), item.Name));
                }
                RaisePropertyChanged(() => IsEndPointSelected);
            }
        }

        public bool IsEndPointSelected
        {
            get
            {
                return ((Filter.EndPoints != null) && (Filter.EndPoints.Count > 0));
            }
        }

        #endregion EndPoint

        #endregion Filter Properties

        #region Filter Methods

        protected override void InitViewData()
        {
            // The base runs first; the lines below then read its Filter.
            base.InitViewData();
            // Each stored time span is turned into a picker DateTime and handed to the matching
            // setter, which also rewrites the Filter span and raises the change notice.
            ConvertFilterTimeSpanToDate(Filter.StartTimeFrom, value => StartTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.StartTimeTo, value => StartTimeTo = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeFrom, value => EndTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeTo, value => EndTimeTo = value); 

            // The null checks keep a repeated InitViewData from rebuilding fixed lists and
            // dropping the reused start and end point rows.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.None);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            if (_priorityList == null)
            {
                _priorityList = new List<PackPriorityEnum>();
                _priorityList.Add(PackPriorityEnum.Normal);
                _priorityList.Add(PackPriorityEnum.Urgent);
                _priorityList.Add(PackPriorityEnum.Low);
            }

            if (_startPointList == null)
            {
                // Start points offered are SSD return, transfer return and mobile route pickup;
                // each row's enum string is what the filter stores.
                _startPointList = new ObservableCollection<SelectedItemViewModel>();
                _startPointList.Add(new SelectedItemViewModel("SSD Return", SLATriggerPointEnum.SSDReturn.ToString(), true));
                _startPointList.Add(new SelectedItemViewModel("Transfer Return", SLATriggerPointEnum.TransferReturn.ToString(), true));
                _startPointList.Add(new SelectedItemViewModel("Mobile Route Picked Up", SLATriggerPointEnum.MobileRoutePickedUp.ToString(), true));
            }

            if (_endPointList == null)
            {
                _endPointList = new ObservableCollection<SelectedItemViewModel>();
                _endPointList.Add(new SelectedItemViewModel("Received into Despatch", SLATriggerPointEnum.ReceivedIntoDespatch.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Despatch Trolley Load", SLATriggerPointEnum.DespatchTrolleyLoad.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Despatched", SLATriggerPointEnum.Despatched.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Transfer Receive", SLATriggerPointEnum.TransferReceive.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Mobile Route Delivered To SSD", SLATriggerPointEnum.MobileRouteDeliveredToSSD.ToString(), true));
            }

            // The four lookups run asynchronously, and each callback replaces its whole list in
            // one assignment, so a Show method sees either null or a complete list.
            _dataService.GetAllCombinedPackItemTypes((list) =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllTransferPoints((list) =>
            {
                // Transfer points and processing sites are sorted by Description for the dialog;
                // item types and specialities keep the order the service returns.
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllPackSpecialities((list) =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
        }

        /// <summary>
        /// Empty lists are turned into null before the base search runs, so nothing in the search
        /// sees an empty selection.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The base builds the default filter and calls this delegate. The time pickers are reset
        /// through their setters, so Filter's time spans are cleared too, and the end date defaults
        /// to the start of today.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportSLAProcessFilterDTO> callback)
        {
            // The delegate clears the pickers through their setters and sets the end-date lower
            // bound before passing the filter on to the caller's callback.
            base.CreateDefaultFilter(delegate(ReportSLAProcessFilterDTO filter)
            {
                StartTimeFrom = null;
                StartTimeTo = null;
                EndTimeFrom = null;
                EndTimeTo = null;
                filter.EndDateFrom = DateTime.Today;
                callback(filter);
            });
            // These lines run after the base call returns and act on Filter: processing sites
            // become just the default site, and the flag is raised so the view shows it as
            // selected.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies this filter when the base saves or loads named filter settings.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.SLAProcessReport;
        }

        /// <summary>
        /// Dates are cleared before saving so a saved filter carries no fixed dates; the four time
        /// spans are also copied into tick fields, which UpdateFilterSettingsAfterLoad turns back
        /// into spans.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.StartDateFrom = null;
            Filter.StartDateTo = null;
            Filter.EndDateFrom = null;
            Filter.EndDateTo = null;
            Filter.StartTimeFromTicks = ConvertTimeSpanToTicks(Filter.StartTimeFrom);
            Filter.StartTimeToTicks = ConvertTimeSpanToTicks(Filter.StartTimeTo);
            Filter.EndTimeFromTicks = ConvertTimeSpanToTicks(Filter.EndTimeFrom);
            Filter.EndTimeToTicks = ConvertTimeSpanToTicks(Filter.EndTimeTo);
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// The current Filter dates are stashed in the four time backing fields, with no notice
        /// raised, before the base load runs.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _startTimeFrom = Filter.StartDateFrom;
            _startTimeTo = Filter.StartDateTo;
            _endTimeFrom = Filter.EndDateFrom;
            _endTimeTo = Filter.EndDateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The stashed dates are written back first, through the date setters; the time setters
            // below overwrite those same backing fields, so running them earlier would lose the
            // dates.
            StartDateFrom = _startTimeFrom;
            StartDateTo = _startTimeTo;
            EndDateFrom = _endTimeFrom;
            EndDateTo = _endTimeTo;
            // Ticks are turned back into spans and then into picker values; the setters write the
            // spans into Filter again and raise notices for the view.
            Filter.StartTimeFrom = ConvertTicksToTimeSpan(Filter.StartTimeFromTicks);
            Filter.StartTimeTo = ConvertTicksToTimeSpan(Filter.StartTimeToTicks);
            StartTimeFrom = ConvertTimeSpanToDate(Filter.StartTimeFrom);
            StartTimeTo = ConvertTimeSpanToDate(Filter.StartTimeTo);
            Filter.EndTimeFrom = ConvertTicksToTimeSpan(Filter.EndTimeFromTicks);
            Filter.EndTimeTo = ConvertTicksToTimeSpan(Filter.EndTimeToTicks);
            EndTimeFrom = ConvertTimeSpanToDate(Filter.EndTimeFrom);
            EndTimeTo = ConvertTimeSpanToDate(Filter.EndTimeTo);
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion Filter Methods

        #region Misc

        // Mode for multi-select GUI operation
        private enum MultiSelectEnum
        {
            /// <summary>
            /// The mode recorded in _selectedItemEnum for each multi-select dialog;
            /// HandleMultiSelectResponse has a case for every member.
            /// </summary>
            TransferPoint,
            Speciality,
            ProcessingSite,
            ItemType,
            Priority,
            StartPoint,
            EndPoint
        };

        #endregion Misc
    }
}
