/*
 * Holds the editable filter for the wash area returns pick list report and exposes it to a view
 * through bindable properties, commands and an interaction request. Most properties read and write
 * straight through to the base class's Filter DTO and raise change notifications only when the
 * value actually changes. Three commands build a list of selectable items from lookup data that
 * InitViewData loads by callback, then open a shared multi-select dialog; _selectedItemEnum
 * records which list was opened, so the confirmed answer is written back to the matching id list.
 * Overrides of the base save and load steps drop the dates before saving, store the times as tick
 * counts, and rebuild both after loading. The before-load step stashes the current dates, and the
 * after-load step restores them, so the two must run in that order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Enums;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so views obtain it by importing that interface,
    /// and the importing constructor receives the lookup service.
    /// </summary>
    [Export(typeof(IWashAreaReturnsPickListReportFilterViewModel))]
    public sealed class WashAreaReturnsPickListReportFilterViewModel : ReportFilterSearchViewModel<ReportWashAreaReturnsPickListFilterDTO>, IWashAreaReturnsPickListReportFilterViewModel
    {
        /// <summary>
        /// Identifies which multi-select dialog is currently open, so one confirmation callback can
        /// route its answer to the correct filter list.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            ProcessingSite,
            Speciality
        }

        /// <summary>
        /// Lookup service that supplies the transfer point, processing site and speciality lists
        /// used to fill the selection dialogs.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectSpecialityCommand;
        /// <summary>
        /// Set by each Show method just before the dialog is raised and read back in
        /// HandleMultiSelectResponse. It reflects only the most recently opened dialog.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Raised for every multi-select dialog; the view binds to it through SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Null until the matching data-service callback in InitViewData has run, and every Show
        /// method checks for that null.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _specialityList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Time pickers bind to DateTime values, while Filter stores a TimeSpan. These backing
        /// fields keep the picker value, and the setters convert it into Filter. During loading
        /// they also briefly carry the filter dates.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        /// <summary>
        /// The commands are created without a can-execute delegate, so they are always enabled; a
        /// click made before the lookups arrive simply does nothing.
        /// </summary>
        [ImportingConstructor]
        public WashAreaReturnsPickListReportFilterViewModel(ILookupsDataService dataService)
            : base()
        {
            _dataService = dataService;
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        /// <summary>
        /// Fixed caption for the filter view; it never changes, so it raises no notification.
        /// </summary>
        public string Title
        {
            get { return "Wash Area Pick List Report Filter"; }
        }

        /// <summary>
        /// Proxies Filter.DateFrom; the getter dereferences Filter, so Filter must be set before
        /// the view binds.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    this.RaisePropertyChanged(() => DateFrom);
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
                    this.RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// Keeps the DateTime for the picker and writes its converted TimeSpan into Filter.TimeFrom
        /// in the same step, so the two never drift apart through this setter.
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
                    this.RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// Same pattern as TimeFrom, writing the converted value into Filter.TimeTo.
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
                    this.RaisePropertyChanged(() => TimeTo);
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
                    this.RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Chooses how Description is matched; the view's choices come from DescriptionFilterList
        /// (Equals, Contains, EndsWith).
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return Filter.DescriptionFilterType; }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    this.RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public bool IsConsolidated
        {
            get { return Filter.IsConsolidated; }
            set
            {
                if (Filter.IsConsolidated != value)
                {
                    Filter.IsConsolidated = value;
                    this.RaisePropertyChanged(() => IsConsolidated);
                }
            }
        }

        /// <summary>
        /// Character held in the filter as the separator; CreateDefaultFilter sets it to '-'.
        /// </summary>
        public Char SeparatorChar
        {
            get { return Filter.SeparatorChar; }
            set
            {
                if(Filter.SeparatorChar != value)
                {
                    Filter.SeparatorChar = value;
                    this.RaisePropertyChanged(() => SeparatorChar);
                }
            }
        }

        /// <summary>
        /// Each of the three stage flags raises change notifications for all three, so the view
        /// re-reads the whole group whenever one changes. Setting one does not alter the others
        /// here. The default filter turns on only this flag.
        /// </summary>
        public bool IsReceivedInReturn
        {
            get { return Filter.IsReceivedInReturn; }
            set
            {
                if (Filter.IsReceivedInReturn != value)
                {
                    Filter.IsReceivedInReturn = value;
                    this.RaisePropertyChanged(() => IsReceivedInReturn);
                    this.RaisePropertyChanged(() => IsReturnedFromTransferLoc);
                    this.RaisePropertyChanged(() => IsLoadedIntoWasher);
                }
            }
        }

        public bool IsReturnedFromTransferLoc
        {
            get { return Filter.IsReturnedFromTransferLoc; }
            set
            {
                if (Filter.IsReturnedFromTransferLoc != value)
                {
                    Filter.IsReturnedFromTransferLoc = value;
                    this.RaisePropertyChanged(() => IsReceivedInReturn);
                    this.RaisePropertyChanged(() => IsReturnedFromTransferLoc);
                    this.RaisePropertyChanged(() => IsLoadedIntoWasher);
                }
            }
        }

        public bool IsLoadedIntoWasher
        {
            get { return Filter.IsLoadedIntoWasher; }
            set
            {
                if (Filter.IsLoadedIntoWasher != value)
                {
                    Filter.IsLoadedIntoWasher = value;
                    this.RaisePropertyChanged(() => IsReceivedInReturn);
                    this.RaisePropertyChanged(() => IsReturnedFromTransferLoc);
                    this.RaisePropertyChanged(() => IsLoadedIntoWasher);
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
                    this.RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Shows the dialog with the prepared items. The answer is applied only when the user
        /// confirms, so cancelling leaves the filter untouched. The cast requires that Content is
        /// still a List of SelectedItemViewModel when the dialog returns; any other type throws
        /// InvalidCastException.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation
                {
                    Title = title,
                    Content = content
                }, confirmation =>
                    {
                        if (confirmation.Confirmed)
                        {
                            HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                        }
                    }
            );
        }

        /// <summary>
        /// Routes the confirmed items by the dialog kind recorded when it opened. No enum value is
        /// left out, so there is no default branch.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;

                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;

                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
            }
        }

        /// <summary>
        /// A full reset clears the transfer point and speciality lists and limits processing sites
        /// to the user's default site. Otherwise, each empty list becomes null. For example,
        /// confirming the transfer dialog with nothing ticked stores an empty list, and this turns
        /// it into null before searching, so "nothing ticked" and "never chosen" reach the search
        /// the same way.
        /// </summary>
        private void ResetMultiSiteLists(Boolean fullReset)
        {
            // Returns early when no filter exists yet, so callers need not check.
            if(Filter == null)
            {
                return;
            }

            if(fullReset == true)
            {
                Filter.ReturnTransferPointIds = null;

                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.SpecialityIds = null;
            }
            else
            {
                if (Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Count == 0)
                {
                    Filter.ReturnTransferPointIds = null;
                }

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }

                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }
            }
        }

        /// <summary>
        /// The field ids match the DTO property names; any other id is ignored. Each case also
        /// refreshes the matching IsXSelected flag so the view's indicator clears.
        /// </summary>
        protected override void ClearMultiSelection(String fieldId)
        {
            switch (fieldId)
            {
                case "ReturnTransferPointIds":
                    Filter.ReturnTransferPointIds = null;
                    this.RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    this.RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    this.RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
            }
        }

        /// <summary>
        /// Builds the transfer point items for the dialog. When inactive items are hidden, an
        /// inactive item is still shown if it is already in the filter, so an existing choice is
        /// never dropped unseen. For example, with A active, B inactive and selected, and C
        /// inactive and unselected, the list shows A and B.
        /// </summary>
        void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive == true)
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    if (item.IsActive == true || (Filter != null && Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Contains(item.Id) == true))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-ticks every listed item whose id is already in the filter, so the dialog opens
            // showing the current selection.
            if(Filter != null && Filter.ReturnTransferPointIds != null)
            {
                foreach(SelectedItemViewModel info in content.Where(x => Filter.ReturnTransferPointIds.Contains(x.Id) == true))
                {
                    info.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the whole id list with the ticked items in dialog order; if nothing is ticked,
        /// the list is empty rather than null. A null response changes nothing.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ReturnTransferPointIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                this.RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-empty list, so both null and empty read as "nothing selected".
        /// </summary>
        public Boolean IsTransferPointSelected
        {
            get { return (Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Count > 0); }
        }

        /// <summary>
        /// Same pattern as ShowTransferPoint, applied to processing sites and
        /// Filter.ProcessingSiteIds.
        /// </summary>
        void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive == true)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive == true || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id) == true))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel info in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id) == true))
                {
                    info.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        /// <summary>
        /// Overwrites the processing site ids with the ticked ones, which replaces the default-site
        /// entry that CreateDefaultFilter adds.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                this.RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public Boolean IsProcessingSiteSelected
        {
            get { return (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0); }
        }

        /// <summary>
        /// Same pattern for specialities, which are LookupHeaderDTO items instead of
        /// ForeignKeyItem.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if(IsShowInactive == true)
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    if (item.IsActive == true || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id) == true))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel info in content.Where(x => Filter.SpecialityIds.Contains(x.Id) == true))
                {
                    info.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                this.RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public Boolean IsSpecialitySelected
        {
            get { return (Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0); }
        }

        /// <summary>
        /// Runs the base setup first; the lines after it read Filter.TimeFrom and Filter.TimeTo.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Uses the base helper to turn the stored TimeSpans into picker values. The
            // assignments go through the property setters, which also write the converted value
            // back into Filter.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => { this.TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => { this.TimeTo = value; });

            // The option list is built only once, so later calls keep the same collection. It is
            // assigned to the field directly, without raising a change notification.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // The lookup lists are filled by callbacks. The Show methods loop over these fields,
            // so they open no dialog until these callbacks have run. Transfer points and sites are
            // sorted by description; specialities keep the order in which they arrive.
            _dataService.GetAllTransferPoints(list => { _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);

            _dataService.GetAllProcessingSiteLocations(list => { _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);

            _dataService.GetAllPackSpecialities(list => { _specialityList = new List<LookupHeaderDTO>(list); }, true);
        }

        /// <summary>
        /// Turns empty id lists into null before the base search runs.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            base.Search();
        }

        /// <summary>
        /// The defaults inside the callback are applied to the filter that the base passes in,
        /// before it reaches the caller. Only received-in-return is switched on, and the start date
        /// is today. TimeFrom and TimeTo are cleared through their setters.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsPickListFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter => {
                TimeFrom = null;
                TimeTo = null;
                filter.SeparatorChar = '-';
                filter.IsReceivedInReturn = true;
                filter.IsReturnedFromTransferLoc = false;
                filter.IsLoadedIntoWasher = false;
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Applied after the base call returns: processing sites start as just the user's
            // default site. The flag is refreshed so the view shows a selection.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            this.RaisePropertyChanged(() => IsProcessingSiteSelected);

            // Called as the last step, after all defaults have been applied.
            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies this report's saved filter settings to the base class.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.WashAreaReturnsPickList;
        }

        /// <summary>
        /// Dates are cleared so they are not saved with the settings. Each TimeSpan is copied into
        /// its tick field through the base converter before the base save step runs.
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
        /// Keeps the dates in effect before the load, since saved settings carry none. The time
        /// fields are reused as temporary holders here; UpdateFilterSettingsAfterLoad restores
        /// these dates and then sets the time fields again from the loaded ticks.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Restores the dates kept before loading, then rebuilds each TimeSpan from its saved
        /// ticks. The property setters then update the picker values, so the view and Filter agree
        /// before the base step runs.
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
