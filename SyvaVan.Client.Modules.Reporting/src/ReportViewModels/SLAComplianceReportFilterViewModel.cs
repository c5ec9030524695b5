/*
 * Holds the editable search criteria for the SLA compliance report. Date, text, duration and flag
 * fields bind straight onto the inherited Filter object, and the class builds pick lists for the
 * multi-select criteria. Each Select…Command records in _selectedItemEnum which list it is opening
 * and raises SelectedItemRequest; on confirmation HandleMultiSelectResponse reads that value to
 * write the ticked items into the matching Filter list and refresh its Is…Selected flag.
 * InitViewData builds the fixed lists once and requests the lookup lists from ILookupsDataService,
 * whose callbacks fill fields the dialogs read later. Time pickers work on DateTime values kept in
 * local fields and mirrored into Filter, converted to ticks before a save and back after a load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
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
    /// Provides a view model for the <see cref="SLAComplianceReportFilterView"/>.
    /// </summary>
    [Export(typeof(ISLAComplianceReportFilterViewModel))]
    public sealed class SLAComplianceReportFilterViewModel
        : ReportFilterSearchViewModel<ReportSLAComplianceFilterDTO>, ISLAComplianceReportFilterViewModel
    {
        #region Private Members

        /// <summary>
        /// Source of the four lookup lists requested in InitViewData; each call hands its result to
        /// a callback that replaces the matching list field.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectPriorityCommand;
        private DelegateCommand _selectStartPointCommand;
        private DelegateCommand _selectEndPointCommand;
        /// <summary>
        /// Shared state between the Show… methods and HandleMultiSelectResponse: the Show method
        /// sets it just before raising the dialog, and the confirmation callback reads it to decide
        /// which Filter list receives the answer, so it must be set before ShowMultiSelect is
        /// called.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The single interaction request used by every multi-select dialog; the view listens to it
        /// through SelectedItemRequest and returns the Confirmation whose Content is the edited
        /// item list.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Null until the GetAllTransferPoints callback runs; ShowTransferPoint checks for null and
        /// returns without opening a dialog while it is unset, and the same pattern holds for the
        /// speciality, processing site and item type lists below.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        /// <summary>
        /// Fixed set of priorities built in InitViewData; ShowPriority iterates it with no null
        /// check, so it depends on InitViewData having run first.
        /// </summary>
        private IList<PackPriorityEnum> _priorityList;
        /// <summary>
        /// Start and end point lists are kept between dialog openings and their item objects are
        /// handed to the dialog directly, so their IsSelected flags carry over until the Show
        /// method clears them.
        /// </summary>
        private IList<SelectedItemViewModel> _startPointList;
        private IList<SelectedItemViewModel> _endPointList;
        /// <summary>
        /// Choices for how Description is matched, bound by the view; InitViewData fills it with
        /// Contains, Starts and Ends when it is still null.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Picker-facing time values; Filter holds only the converted form, so these fields are the
        /// source for the time getters and for the change checks in their setters.
        /// </summary>
        private DateTime? _startTimeFrom;
        private DateTime? _startTimeTo;
        private DateTime? _endTimeFrom;
        private DateTime? _endTimeTo;

        #endregion Private Members

        /// <summary>
        /// Initializes a new instance of the <see cref="SLAComplianceReportFilterViewModel"/> class.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        [ImportingConstructor]
        public SLAComplianceReportFilterViewModel(ILookupsDataService dataService)
        {
            // Every command is created once here and never replaced, so the getters below can
            // return the same instance for bindings.
            _dataService = dataService;

            // Initialize all delegate commands
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectPriorityCommand = new DelegateCommand(ShowPriority);
            _selectStartPointCommand = new DelegateCommand(ShowStartPoint);
            _selectEndPointCommand = new DelegateCommand(ShowEndPoint);

            // Initialize all interaction requests
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region DelegateCommand
        /// <summary>
        /// Exposed as ICommand for binding; DelegateCommand is created without a can-execute
        /// delegate, so the buttons stay enabled and the null checks inside the Show methods decide
        /// whether a dialog opens.
        /// </summary>
        public System.Windows.Input.ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }

        public System.Windows.Input.ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }

        public System.Windows.Input.ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }

        public System.Windows.Input.ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }

        public System.Windows.Input.ICommand SelectPriorityCommand { get { return _selectPriorityCommand; } }

        public System.Windows.Input.ICommand SelectStartPointCommand { get { return _selectStartPointCommand; } }

        public System.Windows.Input.ICommand SelectEndPointCommand { get { return _selectEndPointCommand; } }
        #endregion DelegateCommand

        /// <summary>
        /// Gets the title of the view.
        /// </summary>
        public string Title { get { return "SLA Compliance Report Filter"; } }

        /// <summary>
        /// Gets or sets the StartDateFrom.
        /// </summary>
        public DateTime? StartDateFrom
        {
            // Dates have no local field: Filter is the only store, so these getters and setters
            // need Filter to be non-null when bound.
            get { return Filter.StartDateFrom; }
            set
            {
                // The equality check stops repeated notifications when a binding writes back the
                // value it already holds, and the same pattern is used by the scalar properties
                // that follow.
                if (Filter.StartDateFrom != value)
                {
                    Filter.StartDateFrom = value;
                    RaisePropertyChanged(() => StartDateFrom);
                }
            }
        }

        /// <summary>
        /// Gets or sets the StartDateTo.
        /// </summary>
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
        /// Gets or sets the StartTimeFrom.
        /// </summary>
        public DateTime? StartTimeFrom
        {
            // The getter returns the picker's DateTime from the local field rather than reading
            // Filter, because Filter keeps only the converted time value.
            get { return _startTimeFrom; }
            set
            {
                if (_startTimeFrom != value)
                {
                    _startTimeFrom = value;
                    // Filter is kept in step on every change by converting the picker value with
                    // ConvertDateToTimeSpan, so a search uses the new time without any further
                    // step; a null picker value is passed straight to the converter.
                    Filter.StartTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeFrom);
                }
            }
        }

        /// <summary>
        /// Gets or sets the StartTimeTo.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the EndDateFrom.
        /// </summary>
        public DateTime? EndDateFrom
        {
            // End dates follow the same direct-to-Filter pattern as the start dates;
            // CreateDefaultFilter sets EndDateFrom on a fresh filter to the start of today.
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

        /// <summary>
        /// Gets or sets the EndDateTo.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the EndTimeFrom.
        /// </summary>
        public DateTime? EndTimeFrom
        {
            get { return _endTimeFrom; }
            set
            {
                if (_endTimeFrom != value)
                {
                    _endTimeFrom = value;
                    // Same mirroring as the start times: the picker value stays in _endTimeFrom
                    // and its converted form goes to Filter.EndTimeFrom.
                    Filter.EndTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeFrom);
                }
            }
        }

        /// <summary>
        /// Gets or sets the EndTimeTo.
        /// </summary>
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
        /// Gets or sets the Description.
        /// </summary>
        public string Description
        {
            // Free-text criteria are stored as typed; how Description is matched is chosen
            // separately by DescriptionFilterType.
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
        /// Gets or sets the DescriptionFilterType.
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

        /// <summary>
        /// Gets or sets the UniqueCode.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the UserCode.
        /// </summary>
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
        /// Gets or sets the GIAI.
        /// </summary>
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
        /// Gets or sets the DurationFromHours.
        /// </summary>
        public int? DurationFromHours
        {
            // Duration bounds are split into hours and minutes and stored as entered; nothing here
            // combines them or checks the ranges, and DurationFilterType chooses how the bounds
            // are applied.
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

        /// <summary>
        /// Gets or sets the DurationFromMins.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the DurationToHours.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the DurationToMins.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the DurationFilterType.
        /// </summary>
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
        /// Gets or sets the IsCompliant.
        /// </summary>
        public bool? IsCompliant
        {
            // Nullable tri-state: null leaves compliance unfiltered, while true or false is passed
            // through to Filter unchanged.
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

        /// <summary>
        /// Gets or sets a value indicating whether to include cancelled records.
        /// </summary>
        public bool IncludeCancelledRecords
        {
            // Plain flag copied to Filter; unlike IsCompliant it cannot be null, so it is always
            // sent as either true or false.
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
        /// Gets or sets the description filter list.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            // Bound by the view as the item source for the description match type; replacing the
            // collection raises a change notice, while InitViewData fills it through the field
            // without one.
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
        /// Exposed as the non-generic interface so the view's trigger can subscribe; the typed
        /// field is kept for Raise.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        /// <summary>
        /// Shows a multi-select dialog.
        /// </summary>
        /// <param name="content">The selectable items.</param>
        /// <param name="title">The title.</param>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The list goes out as Content and comes back through the same Confirmation, so the
            // dialog's ticks are read from the item objects it was given.
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    // A cancelled dialog leaves Filter untouched; only a confirmed one reaches
                    // HandleMultiSelectResponse, and the cast requires the dialog to hand back a
                    // List of SelectedItemViewModel.
                    if (confirmation.Confirmed)
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                });
        }

        /// <summary>
        /// Handles the pick list response.
        /// </summary>
        /// <param name="response">The response.</param>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Chooses the target list from the value the last Show method stored, for example
            // StartPoint after ShowStartPoint, which routes the response to
            // UpdateStartPointFilter.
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
        /// With fullReset false it turns each empty selection list into null, so an empty list and
        /// an untouched criterion look the same to the search; with fullReset true it clears most
        /// lists and puts processing sites back to the default site.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Returns early on a missing Filter because every step below dereferences it.
            if (Filter == null)
                return;

            if (fullReset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                // A full reset leaves one processing site selected, the application's default
                // site, instead of clearing it; PackItemTypeIds is not touched in this branch.
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.PriorityList = null;
                Filter.StartPoints = null;
                Filter.EndPoints = null;
            }
            else
            {
                // Example: the user confirms the transfer point dialog with nothing ticked,
                // leaving an empty list; this turns it back to null just before the base search
                // runs.
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0) Filter.TransferPointIds = null;
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0) Filter.SpecialityIds = null;
                if (Filter.PackItemTypeIds != null && Filter.PackItemTypeIds.Count == 0) Filter.PackItemTypeIds = null;
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0) Filter.ProcessingSiteIds = null;
                if (Filter.PriorityList != null && Filter.PriorityList.Count == 0) Filter.PriorityList = null;
                if (Filter.StartPoints != null && Filter.StartPoints.Count == 0) Filter.StartPoints = null;
                if (Filter.EndPoints != null && Filter.EndPoints.Count == 0) Filter.EndPoints = null;
            }
        }

        /// <summary>
        /// Clears a multi selection filter.
        /// </summary>
        /// <param name="fieldId">The field ID.</param>
        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId is the key the base class passes for a cleared criterion; each case nulls
            // the Filter list and raises its Is…Selected flag so the view updates.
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
                // The key here is StartPointList while the Filter property is StartPoints, and
                // EndPointList maps to EndPoints the same way, so callers must use these exact
                // strings.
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

        #region TransferPoint

        /// <summary>
        /// Builds the transfer point choices from the loaded lookup, marks those already in Filter,
        /// and opens the dialog; the speciality, item type and processing site methods follow the
        /// same steps.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Set after the null check, so a call that returns early leaves the previous dialog's
            // value in place.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // _transferPointList is filled asynchronously in InitViewData. If it is used
                // before the callback runs, it is still null and no dialog opens.
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    // When inactive items are hidden, an inactive item is still listed if its Id
                    // is already in Filter, so a saved selection of a retired transfer point stays
                    // visible and can be unticked.
                    if (item.IsActive
                        || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Items are new SelectedItemViewModel objects on every call, so the ticks are rebuilt
            // from Filter each time; for example, if TransferPointIds holds two Ids, exactly the
            // listed items with those Ids start ticked.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            this.ShowMultiSelect(list, "Select Transfer Point");
        }

        /// <summary>
        /// A null response leaves the filter as it was; otherwise the ticked Ids replace the whole
        /// previous list, which may leave it empty until Search runs.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only when at least one Id is held; it reads Filter without a null check.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        #endregion TransferPoint

        #region Speciality

        /// <summary>
        /// Same flow as ShowTransferPoint over the speciality lookup, matched against
        /// Filter.SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    if (item.IsActive
                        || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            this.ShowMultiSelect(list, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The ticked Ids replace the whole list, so items no longer ticked drop out of the
                // filter.
                Filter.SpecialityIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion Speciality

        #region ItemType

        /// <summary>
        /// Same flow over the combined pack item types; the selection is kept in
        /// Filter.PackItemTypeIds, whose clear key in ClearMultiSelection is PackItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    if (item.IsActive
                        || (Filter != null && Filter.PackItemTypeIds != null && Filter.PackItemTypeIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.PackItemTypeIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.PackItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            this.ShowMultiSelect(list, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PackItemTypeIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.PackItemTypeIds != null && Filter.PackItemTypeIds.Count > 0; }
        }

        #endregion ItemType

        #region ProcessingSite

        /// <summary>
        /// Same flow over processing sites; after CreateDefaultFilter runs, the default site's Id
        /// is in Filter.ProcessingSiteIds, so it shows ticked when the dialog opens.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive
                        || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            this.ShowMultiSelect(list, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion ProcessingSite

        #region Priority

        /// <summary>
        /// Unlike the lookup dialogs there is no null guard and no active filter: every priority in
        /// _priorityList is offered.
        /// </summary>
        private void ShowPriority()
        {
            _selectedItemEnum = MultiSelectEnum.Priority;

            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            foreach (PackPriorityEnum item in _priorityList)
            {
                // The enum name is passed for both text arguments so that the matching below and
                // the Enum.Parse in UpdatePriorityFilter can rely on Name holding the member name.
                list.Add(new SelectedItemViewModel(item.ToString(), item.ToString(), true));
            }

            if (Filter != null && Filter.PriorityList != null)
            {
                foreach (PackPriorityEnum item in Filter.PriorityList)
                {
                    // Each stored priority is found by its name and ticked; this relies on every
                    // value in Filter.PriorityList appearing in _priorityList.
                    list.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
                }
            }

            this.ShowMultiSelect(list, "Select Priority");
        }

        private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // A new list is built on each confirmed response, so the previous priorities are
                // discarded; ticking Emergency and Urgent leaves exactly those two values.
                Filter.PriorityList = new List<PackPriorityEnum>();
                foreach (var item in response.Where(x => x.IsSelected == true))
                {
                    // Turns the item name back into the enum value; Enum.Parse throws
                    // ArgumentException if Name is not a PackPriorityEnum member name.
                    Filter.PriorityList.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
                }
                RaisePropertyChanged(() => IsPrioritySelected);
            }
        }

        public bool IsPrioritySelected
        {
            get { return Filter.PriorityList != null && Filter.PriorityList.Count > 0; }
        }

        #endregion Priority

        #region StartPoint

        /// <summary>
        /// Reuses the persistent _startPointList objects rather than creating new ones, which is
        /// why their ticks are cleared first.
        /// </summary>
        private void ShowStartPoint()
        {
            _selectedItemEnum = MultiSelectEnum.StartPoint;

            // The dialog edits these same objects, so ticks left from an earlier cancelled dialog
            // would otherwise show even though Filter never took them.
            foreach (SelectedItemViewModel item in _startPointList)
            {
                item.IsSelected = false;
            }

            if (Filter != null && Filter.StartPoints != null)
            {
                foreach (SLATriggerPointEnum item in Filter.StartPoints)
                {
                    // Matches on Name against the enum text; for ReturnedSSD the entry whose Name
                    // is that member name gets ticked, so Name must hold the enum member name
                    // rather than the label.
                    _startPointList.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
                }
            }

            // ToList gives the dialog a new list, but the items in it are the same objects held in
            // _startPointList.
            this.ShowMultiSelect(_startPointList.ToList(), "Select Start Points");
        }

        private void UpdateStartPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.StartPoints = new List<SLATriggerPointEnum>();
                foreach (var item in response.Where(x => x.IsSelected == true))
                {
                    // Parses each ticked Name back to SLATriggerPointEnum; a Name that is not a
                    // member name throws from Enum.Parse.
                    Filter.StartPoints.Add((SLATriggerPointEnum)Enum.Parse(typeof(SLATriggerPointEnum), item.Name));
                }
                RaisePropertyChanged(() => IsStartPointSelected);
            }
        }

        public bool IsStartPointSelected
        {
            get { return Filter.StartPoints != null && Filter.StartPoints.Count > 0; }
        }

        #endregion StartPoint

        #region EndPoint

        /// <summary>
        /// Mirrors ShowStartPoint over _endPointList and Filter.EndPoints, clearing earlier ticks
        /// before applying the ones held in Filter.
        /// </summary>
        private void ShowEndPoint()
        {
            _selectedItemEnum = MultiSelectEnum.EndPoint;

            foreach (SelectedItemViewModel item in _endPointList)
            {
                item.IsSelected = false;
            }

            if (Filter != null && Filter.EndPoints != null)
            {
                foreach (SLATriggerPointEnum item in Filter.EndPoints)
                {
                    _endPointList.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
                }
            }

            this.ShowMultiSelect(_endPointList.ToList(), "Select End Points");
        }

        /// <summary>
        /// Replaces Filter.EndPoints with the ticked trigger points on every confirmed response,
        /// discarding the previous selection.
        /// </summary>
        private void UpdateEndPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.EndPoints = new List<SLATriggerPointEnum>();
                foreach (var item in response.Where(x => x.IsSelected == true))
                {
                    Filter.EndPoints.Add((SLATriggerPointEnum)Enum.Parse(typeof(SLATriggerPointEnum), item.Name));
                }
                RaisePropertyChanged(() => IsEndPointSelected);
            }
        }

        public bool IsEndPointSelected
        {
            get { return Filter.EndPoints != null && Filter.EndPoints.Count > 0; }
        }

        #endregion EndPoint

        /// <summary>
        /// Runs after the base has set up Filter, so the time conversions below can read it; the
        /// fixed lists are created only while null and survive later calls, while the lookups are
        /// requested again on each call.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The converted value is written through the property setter, so both the picker field
            // and Filter's time value are refreshed together.
            ConvertFilterTimeSpanToDate(Filter.StartTimeFrom, value => StartTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.StartTimeTo, value => StartTimeTo = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeFrom, value => EndTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeTo, value => EndTimeTo = value);

            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Starts);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Ends);
            }

            // The order here sets the order the priority dialog shows: Routine, Emergency, then
            // Urgent.
            if (_priorityList == null)
            {
                _priorityList = new List<PackPriorityEnum>();
                _priorityList.Add(PackPriorityEnum.Routine);
                _priorityList.Add(PackPriorityEnum.Emergency);
                _priorityList.Add(PackPriorityEnum.Urgent);
            }

            // Each entry pairs a display label with the trigger point's enum name; the Show and
            // Update methods work only with that enum name.
            if (_startPointList == null)
            {
                _startPointList = new ObservableCollection<SelectedItemViewModel>();
                _startPointList.Add(new SelectedItemViewModel("SSD Return", SLATriggerPointEnum.ReturnedSSD.ToString(), true));
                _startPointList.Add(new SelectedItemViewModel("Transfer Return", SLATriggerPointEnum.Returned.ToString(), true));
                _startPointList.Add(new SelectedItemViewModel("Mobile Route Picked Up", SLATriggerPointEnum.CollectedMobileRoute.ToString(), true));
            }

            if (_endPointList == null)
            {
                _endPointList = new ObservableCollection<SelectedItemViewModel>();
                _endPointList.Add(new SelectedItemViewModel("Received into Despatch", SLATriggerPointEnum.Received.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Despatch Trolley Load", SLATriggerPointEnum.DespatchTrolleyLoad.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Despatched", SLATriggerPointEnum.Despatched.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Transfer Receive", SLATriggerPointEnum.TransferReceived.ToString(), true));
                _endPointList.Add(new SelectedItemViewModel("Mobile Route Delivered To SSD", SLATriggerPointEnum.DeliveredMobileRoute.ToString(), true));
            }

            // The callback copies the returned list into a new one, so later changes to the
            // service's list do not reach this field; item types and specialities keep the
            // service's order.
            _dataService.GetAllCombinedPackItemTypes((IList<LookupHeaderDTO> list) =>
                _itemTypeList = new List<LookupHeaderDTO>(list), true);

            // Transfer points, and processing sites below, are sorted by Description before being
            // stored, which fixes the order shown in their dialogs.
            _dataService.GetAllTransferPoints((IList<ForeignKeyItem> list) =>
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);

            _dataService.GetAllPackSpecialities((IList<LookupHeaderDTO> list) =>
                _specialityList = new List<LookupHeaderDTO>(list), true);

            _dataService.GetAllProcessingSiteLocations((IList<ForeignKeyItem> list) =>
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
        }

        /// <summary>
        /// Empty selections are turned into null before the base search builds the query from
        /// Filter.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The wrapped callback runs the time resets and the EndDateFrom default on the new filter
        /// before the caller's callback receives it.
        /// </summary>
        protected override void CreateDefaultFilter(System.Action<ReportSLAComplianceFilterDTO> callback)
        {
            // The time properties are nulled inside the callback so the pickers clear when the
            // default filter arrives. EndDateFrom defaults to the start of today, at midnight.
            base.CreateDefaultFilter((filter) =>
            {
                StartTimeFrom = null;
                StartTimeTo = null;
                EndTimeFrom = null;
                EndTimeTo = null;
                filter.EndDateFrom = DateTime.Today; // Default to today
                callback(filter);
            });

            // Reset the multi select sites in order to default to current application site
            Filter.ProcessingSiteIds = new List<Guid>();
            // This line and the reset around it act on Filter directly, after
            // base.CreateDefaultFilter has returned, and put the processing sites back to just the
            // default site.
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        /// <summary>
        /// Key under which the base class stores and finds saved filters for this report.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.SLAComplianceReport;
        }

        /// <summary>
        /// Prepares Filter for saving: absolute dates are cleared so a saved filter does not pin a
        /// date range, and each time value is copied into its Ticks field before the base save
        /// logic runs.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.StartDateFrom = null;
            Filter.StartDateTo = null;
            Filter.EndDateFrom = null;
            Filter.EndDateTo = null;
            // The Ticks fields carry the time values into the saved settings;
            // UpdateFilterSettingsAfterLoad turns them back with ConvertTicksToTimeSpan.
            Filter.StartTimeFromTicks = ConvertTimeSpanToTicks(Filter.StartTimeFrom);
            Filter.StartTimeToTicks = ConvertTimeSpanToTicks(Filter.StartTimeTo);
            Filter.EndTimeFromTicks = ConvertTimeSpanToTicks(Filter.EndTimeFrom);
            Filter.EndTimeToTicks = ConvertTimeSpanToTicks(Filter.EndTimeTo);
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Whatever date values Filter holds before the base load are parked in the time backing
        /// fields, which UpdateFilterSettingsAfterLoad reads back into the date properties after
        /// loading.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // The fields are set directly, not through the setters, so Filter's time values and
            // the notifications are left alone at this stage.
            _startTimeFrom = Filter.StartDateFrom;
            _startTimeTo = Filter.StartDateTo;
            _endTimeFrom = Filter.EndDateFrom;
            _endTimeTo = Filter.EndDateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Restores the parked dates first, then rebuilds times from ticks, then calls the base;
        /// the order matters because the time setters overwrite the same fields that held the
        /// parked dates.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            StartDateFrom = _startTimeFrom;
            StartDateTo = _startTimeTo;
            EndDateFrom = _endTimeFrom;
            EndDateTo = _endTimeTo;

            // The ticks are turned back into time values in Filter before the pickers are set from
            // them.
            Filter.StartTimeFrom = ConvertTicksToTimeSpan(Filter.StartTimeFromTicks);
            Filter.StartTimeTo = ConvertTicksToTimeSpan(Filter.StartTimeToTicks);
            // Setting the property both updates the picker field and writes the converted value
            // back into Filter.StartTimeFrom.
            StartTimeFrom = ConvertTimeSpanToDate(Filter.StartTimeFrom);
            StartTimeTo = ConvertTimeSpanToDate(Filter.StartTimeTo);

            Filter.EndTimeFrom = ConvertTicksToTimeSpan(Filter.EndTimeFromTicks);
            Filter.EndTimeTo = ConvertTicksToTimeSpan(Filter.EndTimeToTicks);
            EndTimeFrom = ConvertTimeSpanToDate(Filter.EndTimeFrom);
            EndTimeTo = ConvertTimeSpanToDate(Filter.EndTimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        /// <summary>
        /// Identifies which multi-select dialog is open; the numeric values are not used, only the
        /// names in the switch in HandleMultiSelectResponse.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint = 0,
            Speciality = 1,
            ProcessingSite = 2,
            ItemType = 3,
            Priority = 4,
            StartPoint = 5,
            EndPoint = 6,
        }
    }
}
