/*
 * Backs the filter screen of the despatch summary totals report. It is exported through MEF under
 * its interface and edits the ReportDespatchSummaryTotalsFilterDTO that the base class holds as
 * Filter. Dates are snapped to whole months and kept within one year, two display toggles pass
 * straight through to Filter, and three id lists (transfer points, processing sites, pack types)
 * are edited through one shared Prism confirmation dialog. InitViewData loads the three lookups;
 * each Show method builds ticked rows, records in _selectedItemEnum which list is open and raises
 * the dialog, and a confirmed result is routed back to the matching Update method.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IDespatchSummaryTotalsReportFilterViewModel))]
    public sealed class DespatchSummaryTotalsReportFilterViewModel : ReportFilterSearchViewModel<ReportDespatchSummaryTotalsFilterDTO>, IDespatchSummaryTotalsReportFilterViewModel
    {
        // Private fields.
        private readonly ILookupsDataService _dataService;

        // Implement custom popup for summary-colum action multi-select
        private readonly DelegateCommand _selectTransferPointCommand;
        private readonly DelegateCommand _selectProcessingSiteCommand;
        private readonly DelegateCommand _selectPackTypeCommand;

        /// <summary>
        /// Records which list the open dialog is editing. Each Show method sets it before raising
        /// the request, and HandleMultiSelectResponse reads it when the dialog closes, so the two
        /// must stay paired because the response carries no tag of its own.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup caches stay null until their InitViewData callbacks run, and each Show method
        /// returns early while its cache is null. Processing sites and transfer points are held
        /// sorted by Description.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _packTypeList;

        /// <summary>
        /// One value per multi-select list, used only to route a confirmed dialog result to the
        /// right Update method.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            ProcessingSite,
            PackType,
        }

        // Constructors.
        [ImportingConstructor]
        public DespatchSummaryTotalsReportFilterViewModel(ILookupsDataService dataService)
            : base()
        {
            _dataService = dataService;

            // None of the commands is given a can-execute check, so they stay enabled and rely on
            // the null guards inside the Show methods.
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectPackTypeCommand = new DelegateCommand(ShowPackType);

            _selectedItemRequest = new Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation>();
        }

        // Public properties.
        public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }
        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }
        public ICommand SelectPackTypeCommand { get { return _selectPackTypeCommand; } }

        public string Title { get { return "Despatch Summary Totals Report Filter"; } }

        /// <summary>
        /// Stores the first day of the chosen month and drops the time of day, so picking the 17th
        /// of a month keeps the 1st. The change test compares the raw value, so picking another day
        /// in the same month still stores the 1st again and re-runs the range check.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return this.Filter.DateFrom;
            }
            set
            {
                if (this.Filter.DateFrom != value)
                {
                    if (value != null)
                    {
                        var datefrom = value.Value;
                        this.Filter.DateFrom = new DateTime(datefrom.Year, datefrom.Month, 1);
                    }
                    else
                        this.Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                    // CheckDateRange may assign DateTo, so one edit here can run the other setter
                    // and its own range check.
                    CheckDateRange();
                }
            }
        }
        /// <summary>
        /// Stores the last day of the chosen month. The value is moved to day 1, one month is added
        /// and one day taken off, so any day in February gives the 28th or 29th and any day in a
        /// 31-day month gives the 31st.
        /// </summary>
        public DateTime? DateTo
        {
            get
            {
                return this.Filter.DateTo;
            }
            set
            {
                if (this.Filter.DateTo != value)
                {
                    if (value != null)
                    {
                        var dateto = value.Value;
                        dateto = new DateTime(dateto.Year, dateto.Month, 1);
                        this.Filter.DateTo = dateto.AddMonths(1).AddDays(-1);
                    }
                    else
                        this.Filter.DateTo = value;

                    RaisePropertyChanged(() => DateTo);
                    CheckDateRange();
                }
            }
        }
        /// <summary>
        /// Pass-through toggle on Filter that notifies only when the value actually changes.
        /// </summary>
        public bool ShowSeparateTransferPoints
        {
            get
            {
                return this.Filter.ShowSeparateTransferPoints;
            }
            set
            {
                if (this.Filter.ShowSeparateTransferPoints != value)
                {
                    this.Filter.ShowSeparateTransferPoints = value;
                    RaisePropertyChanged(() => ShowSeparateTransferPoints);
                }
            }
        }
        public bool ShowSeparatePackTypes
        {
            get
            {
                return this.Filter.ShowSeparatePackTypes;
            }
            set
            {
                if (this.Filter.ShowSeparatePackTypes != value)
                {
                    this.Filter.ShowSeparatePackTypes = value;
                    RaisePropertyChanged(() => ShowSeparatePackTypes);
                }
            }
        }

        /// <summary>
        /// Interaction request to allow the modification of multi-select filter elements.
        /// </summary>
        public Microsoft.Practices.Prism.Interactivity.InteractionRequest.IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Only a confirmed result reaches HandleMultiSelectResponse, so cancelling leaves the
        /// filter unchanged. The result is read by casting Content back to
        /// List&lt;SelectedItemViewModel&gt;, so the dialog must hand back content of that type.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {
            _selectedItemRequest.Raise(
                    new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation()
                    {
                        Title = title,
                        Content = content
                    },
                    confirmation =>
                    {
                        if (confirmation.Confirmed)
                        {
                            HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                        }
                    }
            );
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                default:
                    break;
                case MultiSelectEnum.TransferPoint:
                    this.UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    this.UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.PackType:
                    this.UpdatePackTypeFilter(response);
                    break;
            }
        }

        /// <summary>
        /// If param true empty lists, if false returns the sett filter with empty list to null.
        /// </summary>
        /// <param name="reset"></param>
        private void ResetMultiSiteLists(Boolean reset)
        {
            if (this.Filter == null)
                return;

            // The reset path clears transfer points and pack types and limits processing sites to
            // AuthorizationService.DefaultSiteLocationId, the same processing-site default that
            // CreateDefaultFilter applies.
            if (reset)
            {
                this.Filter.TransferPointIds = null;
                this.Filter.ProcessingSiteIds = new List<Guid>();
                this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
                this.Filter.PackTypeIds = null;
            }
            else
            {
                // Replaces an empty list with null, the same state ClearMultiSelection leaves.
                // Confirming a dialog with nothing ticked therefore ends up the same as clearing
                // the field.
                if (this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Count == 0)
                    this.Filter.TransferPointIds = null;
                if (this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count == 0)
                    this.Filter.ProcessingSiteIds = null;
                if (this.Filter.PackTypeIds != null && this.Filter.PackTypeIds.Count == 0)
                    this.Filter.PackTypeIds = null;
            }
        }

        /// <summary>
        /// If the months are reversed it posts a notice and stops. For a span over a year it posts
        /// a notice whose callback clamps DateTo to DateFrom plus one year less a day. Example:
        /// from the 1st of month M to the end of M a year later spans 13 months; the clamp gives
        /// the end of month M-1 a year later, and the DateTo setter keeps that as a month end,
        /// giving 12 months.
        /// </summary>
        private void CheckDateRange()
        {
            if (DateFrom != null && DateTo != null)
            {
                if (DateFrom > DateTo)
                {
                    RaiseNotificationRequest("Date Error", "Month From Set After Month To, please correct");
                    return;
                }
                if (DateFrom.Value.AddYears(1) < DateTo)
                {
                    RaiseNotificationRequest("Date Range Outside Limits", "Maximum date range is one year." + Environment.NewLine + "The month to date will be adjusted to this limit.", () =>
                    {
                        DateTo = DateFrom.Value.AddYears(1).AddDays(-1);
                    });
                    return;
                }
            }
            else if (DateFrom != null)
            {
                // With only a start month, DateTo is filled in as twelve months only when that
                // whole span already lies in the past. A start within the last year leaves DateTo
                // empty.
                if (DateFrom.Value.AddYears(1) < DateTime.Now)
                {
                    DateTo = DateFrom.Value.AddYears(1).AddDays(-1);
                }
            }
            else if (DateTo != null)
            {
                // With only an end month, DateFrom goes twelve months back: the end of June less a
                // year plus a day is 1 July of the prior year, and the setter keeps it as the 1st.
                DateFrom = DateTo.Value.AddYears(-1).AddDays(1);
            }
        }

        /// <summary>
        /// Runs the same checks as CheckDateRange, first defaulting the start to 1 January of the
        /// current year when neither date is set. That assignment goes through the DateFrom setter,
        /// which also runs CheckDateRange.
        /// </summary>
        private void CheckDateRangeBeforeSearch()
        {
            if (DateFrom == null && DateTo == null)
                DateFrom = new DateTime(DateTime.Now.Year, 1, 1);

            if (DateFrom != null && DateTo != null)
            {
                if (DateFrom > DateTo)
                {
                    RaiseNotificationRequest("Date Error", "Month From Set After Month To, please correct");
                    return;
                }
                if (DateFrom.Value.AddYears(1) < DateTo)
                {
                    RaiseNotificationRequest("Date Range Outside Limits", "Maximum date range is one year." + Environment.NewLine + "The month to date will be adjusted to this limit.", () =>
                    {
                        DateTo = DateFrom.Value.AddYears(1).AddDays(-1);
                    });
                    return;
                }
            }
            else if (DateFrom != null)
            {
                if (DateFrom.Value.AddYears(1) < DateTime.Now)
                {
                    DateTo = DateFrom.Value.AddYears(1).AddDays(-1);
                }
            }
            else if (DateTo != null)
            {
                DateFrom = DateTo.Value.AddYears(-1).AddDays(1);
            }
        }

        // Other methods.
        protected override void ClearMultiSelection(String fieldId)
        {
            // fieldId is matched against the filter DTO property names, and any other value is
            // ignored. Setting null rather than an empty list keeps the matching IsSelected flag
            // false.
            switch (fieldId)
            {
                default:
                    break;
                case "TransferPointIds":
                    this.Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "ProcessingSiteIds":
                    this.Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "PackTypeIds":
                    this.Filter.PackTypeIds = null;
                    RaisePropertyChanged(() => IsPackTypeSelected);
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
            // Set before the dialog is raised so that the response is routed to the processing
            // site list.
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                // _processingSiteList is filled by a callback in InitViewData, so no dialog opens
                // until that lookup has returned.
                foreach (var item in _processingSiteList)
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                // With inactive items hidden, an inactive site that is already in the filter is
                // still listed, so confirming the dialog does not silently drop it.
                foreach (var item in _processingSiteList)
                    if (item.IsActive || (this.Filter != null && this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Contains(item.Id)))
                        content.Add(new SelectedItemViewModel(item));
            }

            // Ticks the rows already in the filter. An id in the filter that is missing from the
            // lookup gets no row, so confirming the dialog drops it.
            if (this.Filter != null && this.Filter.ProcessingSiteIds != null)
            {
                foreach (var item in content.Where(x => this.Filter.ProcessingSiteIds.Contains(x.Id)))
                    item.IsSelected = true;
            }

            this.ShowMultiSelect(content, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Rebuilds the list from the ticked rows in dialog order. Ticking none yields an
                // empty list, which IsProcessingSiteSelected reports as false and Search later
                // turns into null.
                this.Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();

                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// There is no setter, so the methods that change ProcessingSiteIds raise this property's
        /// change notice by hand.
        /// </summary>
        public Boolean IsProcessingSiteSelected
        {
            get
            {
                return this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// Follows the same steps as ShowProcessingSite for transfer points: it waits for the
        /// lookup, records the list kind, keeps inactive rows only when shown or already chosen,
        /// and ticks the current ids.
        /// </summary>
        private void ShowTransferPoint()
        {
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _transferPointList)
                    if (item.IsActive || (this.Filter != null && this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Contains(item.Id)))
                        content.Add(new SelectedItemViewModel(item));
            }

            if (this.Filter != null && this.Filter.TransferPointIds != null)
            {
                foreach (var item in content.Where(x => this.Filter.TransferPointIds.Contains(x.Id)))
                    item.IsSelected = true;
            }

            this.ShowMultiSelect(content, "Select Transfer Point");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ticking nothing stores an empty list, which Search later turns into null.
                this.Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();

                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public Boolean IsTransferPointSelected
        {
            get
            {
                return this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern for pack types. This lookup keeps the order the service returned, unsorted,
        /// and the dialog is titled as item types.
        /// </summary>
        private void ShowPackType()
        {
            if (_packTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.PackType;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _packTypeList)
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _packTypeList)
                    if (item.IsActive || (this.Filter != null && this.Filter.PackTypeIds != null && this.Filter.PackTypeIds.Contains(item.Id)))
                        content.Add(new SelectedItemViewModel(item));
            }

            if (this.Filter != null && this.Filter.PackTypeIds != null)
            {
                foreach (var item in content.Where(x => this.Filter.PackTypeIds.Contains(x.Id)))
                    item.IsSelected = true;
            }

            this.ShowMultiSelect(content, "Select Item Type");
        }

        private void UpdatePackTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.PackTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();

                RaisePropertyChanged(() => IsPackTypeSelected);
            }
        }

        public Boolean IsPackTypeSelected
        {
            get
            {
                return this.Filter.PackTypeIds != null && this.Filter.PackTypeIds.Count > 0;
            }
        }

        /// <summary>
        /// Runs after base initialisation. Each callback fills only its own cache with a fresh
        /// copy, so each dialog becomes available on its own once its lookup has returned.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            this._dataService.GetAllCombinedPackItemTypes(
                (list) => { _packTypeList = new List<LookupHeaderDTO>(list); }
                 , true);

            this._dataService.GetAllProcessingSiteLocations(
               (list) => { _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }
                    , true);

            this._dataService.GetAllTransferPoints(
               (list) => { _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }
                        , true);
        }

        /// <summary>
        /// Empty lists are turned into null first, then the date range is settled, so base.Search
        /// sees the normalised filter.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            CheckDateRangeBeforeSearch();

            base.Search();
        }

        /// <summary>
        /// Wraps the caller's callback so that the default filter starts at 1 January of the
        /// current year before the caller receives it.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchSummaryTotalsFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                filter.DateFrom = new DateTime(DateTime.Now.Year, 1, 1);

                callback(filter);
            });

            // These lines run after base.CreateDefaultFilter returns and act on this.Filter, not
            // on the filter passed to the callback, so Filter must already be set by then.
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

            RaisePropertyChanged(() => IsProcessingSiteSelected);

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.DespatchSummaryTotals;
        }

        /// <summary>
        /// Dates are cleared directly on Filter before the base save, so the saved settings hold no
        /// month range. Bypassing the setters means no change notice or range check fires.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            this.Filter.DateFrom = null;
            this.Filter.DateTo = null;

            base.AmendFilterSettingsBeforeSave();
        }
    }
}
