/*
 * Backs the filter form of a report on how long items take between two process stages, keeping the
 * base class's ReportPackProcessTimeFilterDTO in step with bindable properties. Most properties
 * read and write Filter directly, but the four time pickers keep their own DateTime? values and
 * pass a converted TimeSpan? to Filter. Owner sites and transfer points are picked in one
 * multi-select dialog, raised through a shared interaction request; _selectedItemEnum tells the
 * shared callback which Filter list to fill. InitViewData builds the option lists and starts the
 * lookup loads. The save and load overrides move dates and times in and out of tick fields around
 * the base persistence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using System.Windows.Input;
using System.Collections.ObjectModel;
using SyvaVan.Common.Utils;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so views receive it by that contract rather than
    /// by the concrete type.
    /// </summary>
    [Export(typeof(IPackProcessTimeReportFilterViewModel))]
    public sealed class PackProcessTimeReportFilterViewModel : ReportFilterSearchViewModel<ReportPackProcessTimeFilterDTO>, IPackProcessTimeReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Lookup source for the owner site and transfer point lists, which are requested in
        /// InitViewData and delivered through callbacks.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private readonly DelegateCommand _selectOwnerSiteCommand;
        private readonly DelegateCommand _selectTransferPointCommand;

        /// <summary>
        /// Records which dialog was opened last, so HandleMultiSelectResponse knows whether the
        /// confirmed items are owner sites or transfer points; it is set just before each dialog is
        /// raised.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The single request shared by both pickers; the view answers it with a Confirmation whose
        /// Content is the edited item list.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        private ObservableCollection<ProcessAreaSelection> _processAreaSelectionList;

        /// <summary>
        /// Picker values for the four time fields. Between CheckFilterSettingsBeforeLoad and
        /// UpdateFilterSettingsAfterLoad they briefly hold the Filter dates instead of times.
        /// </summary>
        private DateTime? _startTimeFrom;
        private DateTime? _startTimeTo;
        private DateTime? _endTimeFrom;
        private DateTime? _endTimeTo;

        /// <summary>
        /// Stays null until the lookup callback in InitViewData runs; ShowOwnerSite and
        /// ShowTransferPoint open nothing while their list is null.
        /// </summary>
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<ForeignKeyItem> _transferPointList;
        private ObservableCollection<ForeignKeyItem> _siteLocationList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        private enum MultiSelectEnum
        {
            OwnerSite,
            TransferPoint
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the data service and builds the commands and the request; no lookup data is
        /// fetched until InitViewData.
        /// </summary>
        [ImportingConstructor]
        #pragma warning disable
        public PackProcessTimeReportFilterViewModel(ILookupsDataService dataService)
        #pragma warning restore
        {
            _dataService = dataService;

            // Each command opens its own picker; neither command has a can-execute check, so a
            // click before the lookup arrives simply does nothing.
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Public Commands

        public ICommand SelectOwnerSiteCommand
        {
            get { return _selectOwnerSiteCommand; }
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        #endregion

        #region Public Interaction Requests

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion

        #region Public Properties

        public string Title
        {
            get { return "Item Processing Time Report Filter"; }
        }

        /// <summary>
        /// True only when more than one site exists, so with a single site the owner site picker is
        /// hidden; it is raised again when the site lookup arrives.
        /// </summary>
        public bool IsDisplayOwnerSite
        {
            get { return _ownerSiteList != null && _ownerSiteList.Count > 1; }
        }

        /// <summary>
        /// Changing either stage recomputes Filter.IsStartProcessInParentRecord through
        /// CheckProcessOrder, so the flag always follows the last stage change.
        /// </summary>
        public PackProcessAreaEnum StartProcess
        {
            get { return Filter.StartProcess; }
            set
            {
                if (Filter.StartProcess != value)
                {
                    Filter.StartProcess = value;
                    RaisePropertyChanged(() => StartProcess);
                    CheckProcessOrder();
                }
            }
        }

        public DateTime? StartDateFrom
        {
            get { return Filter.StartDateFrom; }
            set
            {
                DateTime? valueBefore = Filter.StartDateFrom;
                if (valueBefore != value)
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
                DateTime? valueBefore = Filter.StartDateTo;
                if (valueBefore != value)
                {
                    Filter.StartDateTo = value;
                    RaisePropertyChanged(() => StartDateTo);
                }
            }
        }

        /// <summary>
        /// The picker's DateTime? is kept locally, and only the converted TimeSpan? from
        /// ConvertDateToTimeSpan is stored on Filter; setting null passes null through the same
        /// conversion.
        /// </summary>
        public DateTime? StartTimeFrom
        {
            get { return _startTimeFrom; }
            set
            {
                DateTime? valueBefore = _startTimeFrom;
                if (valueBefore != value)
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
                DateTime? valueBefore = _startTimeTo;
                if (valueBefore != value)
                {
                    _startTimeTo = value;
                    Filter.StartTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeTo);
                }
            }
        }

        /// <summary>
        /// Mirrors StartProcess: after the value is stored, CheckProcessOrder compares the two
        /// stages' sort orders.
        /// </summary>
        public PackProcessAreaEnum EndProcess
        {
            get { return Filter.EndProcess; }
            set
            {
                if (Filter.EndProcess != value)
                {
                    Filter.EndProcess = value;
                    RaisePropertyChanged(() => EndProcess);
                    CheckProcessOrder();
                }
            }
        }

        public DateTime? EndDateFrom
        {
            get { return Filter.EndDateFrom; }
            set
            {
                DateTime? valueBefore = Filter.EndDateFrom;
                if (valueBefore != value)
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
                DateTime? valueBefore = Filter.EndDateTo;
                if (valueBefore != value)
                {
                    Filter.EndDateTo = value;
                    RaisePropertyChanged(() => EndDateTo);
                }
            }
        }

        /// <summary>
        /// Same pattern as StartTimeFrom: the local field feeds the picker and Filter gets the
        /// converted value.
        /// </summary>
        public DateTime? EndTimeFrom
        {
            get { return _endTimeFrom; }
            set
            {
                DateTime? valueBefore = _endTimeFrom;
                if (valueBefore != value)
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
                DateTime? valueBefore = _endTimeTo;
                if (valueBefore != value)
                {
                    _endTimeTo = value;
                    Filter.EndTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeTo);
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

        /// <summary>
        /// Chosen from DescriptionFilterList, which offers Equals, Like and NotLike for matching
        /// Description.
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
        /// Stored on Filter as a whole number of hours; no range check is applied here.
        /// </summary>
        public int TargetTimeHours
        {
            get { return Filter.TargetTimeHours; }
            set
            {
                if (Filter.TargetTimeHours != value)
                {
                    Filter.TargetTimeHours = value;
                    RaisePropertyChanged(() => TargetTimeHours);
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

        public ObservableCollection<ForeignKeyItem> SiteLocationList
        {
            get { return _siteLocationList; }
            set
            {
                if (_siteLocationList != value)
                {
                    _siteLocationList = value;
                    RaisePropertyChanged(() => SiteLocationList);
                }
            }
        }

        /// <summary>
        /// Built once in InitViewData; the SortOrder of each entry is what CheckProcessOrder
        /// compares, so its order and numbers matter more than the list position.
        /// </summary>
        public ObservableCollection<ProcessAreaSelection> ProcessAreaSelectionList
        {
            get { return _processAreaSelectionList; }
            set
            {
                if (_processAreaSelectionList != value)
                {
                    _processAreaSelectionList = value;
                    RaisePropertyChanged(() => ProcessAreaSelectionList);
                }
            }
        }

        #endregion

        #region Public Classes

        /// <summary>
        /// One selectable process stage. Description is taken from the enum value through
        /// EnumToDescriptionAttributeUtil, and SortOrder gives the stage's position in the process.
        /// </summary>
        public class ProcessAreaSelection
        {
            public ProcessAreaSelection(PackProcessAreaEnum area, int sortOrder)
            {
                this.ProcessArea = area;
                this.Description = EnumToDescriptionAttributeUtil.GetDescription(area);
                this.SortOrder = sortOrder;
            }

            public PackProcessAreaEnum ProcessArea { get; set; }
            public string Description { get; set; }
            public int SortOrder { get; set; }
        }

        #endregion

        #region Private Member Functions

        #region MultiSelect handling

        /// <summary>
        /// The callback runs only when the user confirms; on cancel the Filter lists stay as they
        /// were, and the content is cast back to the same list type that was sent.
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

        /// <summary>
        /// Routes the dialog result using the kind recorded when the dialog opened; the two pickers
        /// share one request, so this field is the only thing that tells them apart.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;

                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Called from Search with false, which turns an empty id list into null. For example, a
        /// confirmed dialog with nothing ticked leaves OwnerSiteIds as an empty list, and the
        /// search then receives null for it.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.TransferPointIds = null;
            }
            else
            {
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                {
                    Filter.OwnerSiteIds = null;
                }
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
            }
        }

        /// <summary>
        /// Clears one multi-select on request of the base class; a fieldId other than the two shown
        /// is ignored. The matching IsXSelected property is raised so the view's selection
        /// indicator updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
            }
        }

        #endregion

        #region OwnerSite

        /// <summary>
        /// When inactive sites are hidden, inactive ones that are already selected are still
        /// listed, so a saved selection can be seen and removed. No dialog opens until
        /// GetAllSiteLocations has called back; before that, _ownerSiteList is null.
        /// </summary>
        private void ShowOwnerSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_ownerSiteList == null)
            {
                return;
            }
            // Set before the dialog is raised so that the shared confirmation callback routes the
            // answer to the owner site filter.
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem foreignKeyItem in _ownerSiteList)
                {
                    content.Add(new SelectedItemViewModel(foreignKeyItem));
                }
            }
            else
            {
                foreach (ForeignKeyItem foreignKeyItem in _ownerSiteList)
                {
                    if (foreignKeyItem.IsActive || (Filter != null && Filter.OwnerSiteIds != null &&
                                Filter.OwnerSiteIds.Contains(foreignKeyItem.Id)))
                    {
                        content.Add(new SelectedItemViewModel(foreignKeyItem));
                    }
                }
            }

            // Pre-select
            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                // Marks every listed site whose id is already in the filter. An id that matches no
                // listed item is not shown, and it is dropped when the dialog is confirmed,
                // because the new list is built only from the dialog items.
                foreach (SelectedItemViewModel selectedItemViewModel in content.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    selectedItemViewModel.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Owner Site");
        }

        /// <summary>
        /// Replaces OwnerSiteIds with the ticked ids, in dialog order. For example, ticking two of
        /// five sites gives a two-item list, and ticking none gives an empty list, which
        /// IsOwnerSiteSelected reports as false.
        /// </summary>
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        /// <summary>
        /// Reads Filter without a null check, so it must be read only after the base class has
        /// created Filter.
        /// </summary>
        public bool IsOwnerSiteSelected
        {
            get { return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0; }
        }
        #endregion

        #region TransferPoint

        /// <summary>
        /// This works the same way as ShowOwnerSite, and opens no dialog until GetAllTransferPoints
        /// has called back.
        /// </summary>
        private void ShowTransferPoint()
        {
            if (_transferPointList == null)
            {
                return;
            }
            // Set before raising, just as in ShowOwnerSite, so that the confirmed items update
            // TransferPointIds.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem foreignKeyItem in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(foreignKeyItem));
                }
            }
            else
            {
                foreach (ForeignKeyItem foreignKeyItem in _transferPointList)
                {
                    if (foreignKeyItem.IsActive || (Filter != null && Filter.TransferPointIds != null &&
                                Filter.TransferPointIds.Contains(foreignKeyItem.Id)))
                    {
                        content.Add(new SelectedItemViewModel(foreignKeyItem));
                    }
                }
            }

            // Pre-select
            if (Filter != null && Filter.TransferPointIds != null)
            {
                // Pre-ticks transfer points already in the filter; as with owner sites, ids not in
                // the dialog list are lost on confirm.
                foreach (SelectedItemViewModel selectedItemViewModel in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    selectedItemViewModel.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces TransferPointIds with the ticked ids; a null response changes nothing.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }
        #endregion

        /// <summary>
        /// Sets IsStartProcessInParentRecord when the start stage comes after the end stage. For
        /// example, start Wash (4) and end Dispatch (1) gives 4 &gt; 1, so true; Dispatch (1) to
        /// Wash (4) gives false. A stage not in the list, such as Deliver when the transport module
        /// is not licensed, also gives false. Before InitViewData builds the list, the flag is left
        /// unchanged.
        /// </summary>
        private void CheckProcessOrder()
        {
            if (Filter != null && _processAreaSelectionList != null)
            {
                // SingleOrDefault relies on each ProcessArea appearing at most once in the list,
                // which the build in InitViewData keeps.
                ProcessAreaSelection startProcessSelection = _processAreaSelectionList.SingleOrDefault(x => x.ProcessArea == StartProcess);
                ProcessAreaSelection endProcessSelection = _processAreaSelectionList.SingleOrDefault(x => x.ProcessArea == EndProcess);

                if (startProcessSelection != null && endProcessSelection != null && startProcessSelection.SortOrder > endProcessSelection.SortOrder)
                {
                    Filter.IsStartProcessInParentRecord = true;
                }
                else
                {
                    Filter.IsStartProcessInParentRecord = false;
                }
            }
        }

        /// <summary>
        /// The base call runs first, so Filter is in place before its times are converted back into
        /// picker values through the property setters.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            ConvertFilterTimeSpanToDate(Filter.StartTimeFrom, value => StartTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.StartTimeTo, value => StartTimeTo = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeFrom, value => EndTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeTo, value => EndTimeTo = value);

            // Built only when still null, so a repeated InitViewData keeps the existing option
            // lists and their bindings.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Like);
                _descriptionFilterList.Add(ReportFilterTypeEnum.NotLike);
            }

            if (_processAreaSelectionList == null)
            {
                // Sort orders are fixed numbers, not positions, so gaps appear when modules are
                // not licensed. For example, without transport and transfer licences Store (9) is
                // followed by Consumed (13), and CheckProcessOrder still compares them correctly.
                _processAreaSelectionList = new ObservableCollection<ProcessAreaSelection>();
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Dispatch, 1));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Receive, 2));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Decontaminate, 3));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Wash, 4));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Inspect, 5));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Assemble, 6));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Sterilize, 7));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Distribute, 8));
                _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Store, 9));
                if (AuthorizationService.IsTransportModuleLicenced)
                {
                    _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Deliver, 10));
                    _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Dismissed, 11));
                }
                if (AuthorizationService.IsTransferModuleLicenced)
                {
                    _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Out, 12));
                }
                if (AuthorizationService.IsTheatreModuleLicenced)
                {
                    _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Consumed, 13));
                }
                if (AuthorizationService.IsTransferModuleLicenced)
                {
                    _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.In, 14));
                }
                if (AuthorizationService.IsTransportModuleLicenced)
                {
                    _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Collected, 15));
                    _processAreaSelectionList.Add(new ProcessAreaSelection(PackProcessAreaEnum.Returned, 16));
                }
            }

            // Sites arrive asynchronously and are sorted by Description; the display flag is
            // raised because the picker's visibility depends on the site count.
            _dataService.GetAllSiteLocations(list =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);

            // Transfer points are also sorted by Description; nothing bound depends on their
            // arrival, so no property change is raised.
            _dataService.GetAllTransferPoints(list =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
        }

        /// <summary>
        /// Empty multi-select lists are turned into null first, so the base search gets null rather
        /// than an empty list.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            base.Search();
        }

        /// <summary>
        /// The base callback clears the time pickers and sets the start date to the start of today.
        /// The owner site and default stages below are set after the base call returns, on the
        /// current Filter.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackProcessTimeFilterDTO> callback)
        {
            // The time pickers are cleared through their setters so that both the local fields and
            // the Filter time spans become null; callback receives the filter only after the start
            // date is set.
            base.CreateDefaultFilter(filter =>
            {
                StartTimeFrom = null;
                StartTimeTo = null;
                EndTimeFrom = null;
                EndTimeTo = null;

                filter.StartDateFrom = DateTime.Today;

                callback(filter);
            });

            // Starts with just the user's default site selected, then raises IsOwnerSiteSelected
            // so the view shows a selection.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsOwnerSiteSelected);

            // Default range Dispatch (1) to Wash (4); each setter runs CheckProcessOrder, which
            // leaves IsStartProcessInParentRecord false for this pair.
            StartProcess = PackProcessAreaEnum.Dispatch;
            EndProcess = PackProcessAreaEnum.Wash;

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackProcessTimeReport;
        }

        /// <summary>
        /// Parks the current Filter dates in the time backing fields, which are reused as temporary
        /// storage, before the base load runs; UpdateFilterSettingsAfterLoad reads them back.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _startTimeFrom = Filter.StartDateFrom;
            _startTimeTo = Filter.StartDateTo;
            _endTimeFrom = Filter.EndDateFrom;
            _endTimeTo = Filter.EndDateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// The four date fields are nulled on the live Filter, so the saved settings hold no
        /// absolute dates, while each time span is kept as ticks for storage.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.StartDateFrom = null;
            Filter.StartDateTo = null;
            Filter.StartTimeFromTicks = ConvertTimeSpanToTicks(Filter.StartTimeFrom);
            Filter.StartTimeToTicks = ConvertTimeSpanToTicks(Filter.StartTimeTo);

            Filter.EndDateFrom = null;
            Filter.EndDateTo = null;
            Filter.EndTimeFromTicks = ConvertTimeSpanToTicks(Filter.EndTimeFrom);
            Filter.EndTimeToTicks = ConvertTimeSpanToTicks(Filter.EndTimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Dates must be restored from the parked fields before the time setters run, because
        /// StartTimeFrom and the other time setters overwrite those same fields. Reversing the two
        /// steps would put time values into the date filters.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            StartDateFrom = _startTimeFrom;
            StartDateTo = _startTimeTo;
            // Saved ticks are turned back into time spans on Filter first, and then into picker
            // values, so both sides agree after the load.
            Filter.StartTimeFrom = ConvertTicksToTimeSpan(Filter.StartTimeFromTicks);
            Filter.StartTimeTo = ConvertTicksToTimeSpan(Filter.StartTimeToTicks);
            StartTimeFrom = ConvertTimeSpanToDate(Filter.StartTimeFrom);
            StartTimeTo = ConvertTimeSpanToDate(Filter.StartTimeTo);

            EndDateFrom = _endTimeFrom;
            EndDateTo = _endTimeTo;
            Filter.EndTimeFrom = ConvertTicksToTimeSpan(Filter.EndTimeFromTicks);
            Filter.EndTimeTo = ConvertTicksToTimeSpan(Filter.EndTimeToTicks);
            EndTimeFrom = ConvertTimeSpanToDate(Filter.EndTimeFrom);
            EndTimeTo = ConvertTimeSpanToDate(Filter.EndTimeTo);

            // The base update runs last, after dates and times on Filter have been rebuilt.
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion
    }
}
