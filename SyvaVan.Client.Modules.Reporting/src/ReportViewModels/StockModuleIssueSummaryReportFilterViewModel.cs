/*
 * Backs the filter screen for the stock issue summary report. Its bindable properties write
 * straight through to the base class's Filter DTO and raise change notifications. Two location
 * pickers share one Prism interaction request: a command builds a checklist from the cached stock
 * area locations and records which picker is open, and the confirmation callback routes the chosen
 * ids into SentFromLocationIds or SentToLocationIds. Times are held as DateTime for the UI and as
 * TimeSpan on the filter, and they become tick counts before a save and TimeSpans again after a
 * load. Before each search, empty location lists are set to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; the ReportFilterSearchViewModel base supplies
    /// Filter and the default, save, load and search hooks overridden below.
    /// </summary>
    [Export(typeof(IStockModuleIssueSummaryReportFilterViewModel))]
    public sealed class StockModuleIssueSummaryReportFilterViewModel : ReportFilterSearchViewModel<StockReportIssueSummaryFilterDTO>, IStockModuleIssueSummaryReportFilterViewModel
    {
        /// <summary>
        /// Supplies the stock area locations loaded in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Choices for the description match mode; built once in InitViewData and exposed through
        /// DescriptionFilterList.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private readonly DelegateCommand _selectSentFromLocationCommand;
        private readonly DelegateCommand _selectSentToLocationCommand;
        /// <summary>
        /// Tells the shared confirmation callback which picker opened the dialog, since both
        /// pickers raise the same interaction request.
        /// </summary>
        private enum MultiSelectEnum
        {
            SentFromLocation,
            SentToLocation
        }
        /// <summary>
        /// Set by ShowSentFromLocation or ShowSentToLocation just before the dialog is raised, and
        /// read in HandleMultiSelectResponse when it closes.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Null until the lookup callback in InitViewData runs; afterwards holds the loaded
        /// locations sorted by LocationName, and each picker decides which of them to list.
        /// </summary>
        private IList<StockAreaLocationHeaderDTO> _stockAreaLocationList;
        /// <summary>
        /// Picker-facing copies of the time bounds; the filter itself keeps the TimeSpan form
        /// written by the TimeFrom and TimeTo setters.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;


        [ImportingConstructor]
        public StockModuleIssueSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;


            // Neither command has a can-execute check, so both stay enabled; the handlers return
            // early while the location list is still null.
            _selectSentFromLocationCommand = new DelegateCommand(ShowSentFromLocation);
            _selectSentToLocationCommand = new DelegateCommand(ShowSentToLocation);

            // One request object serves both pickers; the view binds to it through
            // SelectedItemRequest.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectSentFromLocationCommand
        {
            get
            {
                return _selectSentFromLocationCommand;
            }
        }

        public ICommand SelectSentToLocationCommand
        {
            get
            {
                return _selectSentToLocationCommand;
            }
        }

        public string Title { get { return "Stock Issue Summary filter"; } }

        /// <summary>
        /// Date bounds live only on Filter with no local copy, unlike the time bounds; a
        /// notification is raised only when the value differs.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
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
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        public DateTime? TimeFrom
        {
            get
            {
                return _timeFrom;
            }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Setting TimeFrom also updates Filter.TimeFrom, while the DateTime itself is
                    // kept only in _timeFrom for the picker.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);

                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get
            {
                return _timeTo;
            }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // Same pairing as TimeFrom, keeping _timeTo and Filter.TimeTo together.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);

                    RaisePropertyChanged(() => TimeTo);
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

        public string ProductCode
        {
            get
            {
                return Filter.ProductCode;
            }
            set
            {
                if (Filter.ProductCode != value)
                {
                    Filter.ProductCode = value;
                    RaisePropertyChanged(() => ProductCode);
                }
            }
        }

        public string GS1Code
        {
            get
            {
                return Filter.GS1Code;
            }
            set
            {
                if (Filter.GS1Code != value)
                {
                    Filter.GS1Code = value;
                    RaisePropertyChanged(() => GS1Code);
                }
            }
        }

        public bool SplitByLocation
        {
            get
            {
                return Filter.SplitByLocation;
            }
            set
            {
                if (Filter.SplitByLocation != value)
                {
                    Filter.SplitByLocation = value;
                    RaisePropertyChanged(() => SplitByLocation);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return _descriptionFilterList;
            }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        /// <summary>
        /// Raises the shared dialog with the checklist as its Content; the callback acts only when
        /// the user confirms, so a cancelled dialog leaves the filter unchanged.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // Content is cast back to the list type it was raised with, carrying the
                        // IsSelected values as the dialog left them.
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routes by the picker recorded when the dialog opened; any other value is ignored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.SentFromLocation:
                    UpdateSentFromLocationFilter(response);
                    break;
                case MultiSelectEnum.SentToLocation:
                    UpdateSentToLocationFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset, both lists become new empty lists and sent-from is seeded with the
        /// AuthorizationService stock area location id when one exists. Without it, any empty list
        /// becomes null, so an empty selection and no selection reach the search in the same form,
        /// while non-empty lists stay as they are.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Without a filter there is nothing to reset.
            if (Filter == null) return;

            if (fullReset)
            {
                Filter.SentFromLocationIds = new List<Guid>();
                Filter.SentToLocationIds = new List<Guid>();

                // Default to Default Stock Area
                if (AuthorizationService.StockAreaLocationId.HasValue)
                {
                    Filter.SentFromLocationIds = new List<Guid>();
                    Filter.SentFromLocationIds.Add(AuthorizationService.StockAreaLocationId.Value);

                    RaisePropertyChanged(() => IsSentFromLocationSelected);
                }
            }
            else
            {
                if (Filter.SentFromLocationIds != null && Filter.SentFromLocationIds.Count == 0)
                {
                    Filter.SentFromLocationIds = null;
                }

                if (Filter.SentToLocationIds != null && Filter.SentToLocationIds.Count == 0)
                {
                    Filter.SentToLocationIds = null;
                }
            }
        }

        /// <summary>
        /// Explicitly for use by user in Filter
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId matches the Filter property name; an unknown id falls through and changes
            // nothing. Clearing sets the list to null and raises the matching selected flag so
            // bound indicators update.
            switch (fieldId)
            {
                case "SentFromLocationIds":
                    Filter.SentFromLocationIds = null;
                    RaisePropertyChanged(() => IsSentFromLocationSelected);
                    break;
                case "SentToLocationIds":
                    Filter.SentToLocationIds = null;
                    RaisePropertyChanged(() => IsSentToLocationSelected);
                    break;
            }
        }



        private void ShowSentFromLocation()
        {
            // The list arrives asynchronously from InitViewData; until then no dialog is opened.
            if (_stockAreaLocationList == null)
            {
                return;
            }

            // Recorded before the dialog opens so HandleMultiSelectResponse writes into
            // SentFromLocationIds.
            _selectedItemEnum = MultiSelectEnum.SentFromLocation;

            var transportTypes = new List<SelectedItemViewModel>();
            // When inactive locations are hidden, an inactive one already in the filter is still
            // listed so the user can see and clear it. Example: A active, B inactive and selected,
            // C inactive and unselected gives a list of A and B.
            if (IsShowInactive)
            {
                foreach (var item in _stockAreaLocationList)
                {
                    transportTypes.Add(new SelectedItemViewModel(item.LocationName, item.Id, item.IsActive));
                }
            }
            else
            {
                foreach (var item in _stockAreaLocationList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.SentFromLocationIds != null && Filter.SentFromLocationIds.Contains(item.Id)))
                    {
                        transportTypes.Add(new SelectedItemViewModel(item.LocationName, item.Id, item.IsActive));
                    }
                }
            }
            // Pre-checks rows already in the filter; in the example above the dialog opens with B
            // checked and A unchecked.
            if (Filter != null && Filter.SentFromLocationIds != null)
            {
                foreach (var item in transportTypes.Where(x => Filter.SentFromLocationIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(transportTypes, "Select Sent From Location");
        }

        private void UpdateSentFromLocationFilter(List<SelectedItemViewModel> response)
        {
            // A null response leaves the filter untouched; otherwise the checked ids replace the
            // whole list, and unchecking everything stores an empty list that Search later turns
            // into null.
            if (response != null)
            {
                Filter.SentFromLocationIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSentFromLocationSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty list; Filter is read without a null check, so it
        /// must be set whenever this is bound.
        /// </summary>
        public bool IsSentFromLocationSelected
        {
            get
            {
                return Filter.SentFromLocationIds != null && Filter.SentFromLocationIds.Count > 0;
            }
        }


        /// <summary>
        /// Mirror of ShowSentFromLocation for the sent-to list, with the same inactive-location and
        /// pre-check rules.
        /// </summary>
        private void ShowSentToLocation()
        {
            if (_stockAreaLocationList == null)
            {
                return;
            }

            _selectedItemEnum = MultiSelectEnum.SentToLocation;

            var transportTypes = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _stockAreaLocationList)
                {
                    transportTypes.Add(new SelectedItemViewModel(item.LocationName, item.Id, item.IsActive));
                }
            }
            else
            {
                foreach (var item in _stockAreaLocationList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.SentToLocationIds != null && Filter.SentToLocationIds.Contains(item.Id)))
                    {
                        transportTypes.Add(new SelectedItemViewModel(item.LocationName, item.Id, item.IsActive));
                    }
                }
            }
            if (Filter != null && Filter.SentToLocationIds != null)
            {
                foreach (var item in transportTypes.Where(x => Filter.SentToLocationIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(transportTypes, "Select Sent To Location");
        }

        /// <summary>
        /// Same rules as UpdateSentFromLocationFilter, applied to SentToLocationIds.
        /// </summary>
        private void UpdateSentToLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SentToLocationIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSentToLocationSelected);
            }
        }

        /// <summary>
        /// Same test as IsSentFromLocationSelected, applied to SentToLocationIds.
        /// </summary>
        public bool IsSentToLocationSelected
        {
            get
            {
                return Filter.SentToLocationIds != null && Filter.SentToLocationIds.Count > 0;
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Rebuilds the picker values from the filter's TimeSpans through the TimeFrom and
            // TimeTo setters, which also write the converted values back into the filter.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Built only once, so repeated calls add no duplicate entries; the field is set
            // directly, so no notification is raised for DescriptionFilterList.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.All);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // The locations arrive through a callback. Until it runs, _stockAreaLocationList is
            // null, and the Show…Location methods open no dialog.
            _dataService.GetAllStockAreaLocations(list =>
            {
                // Copies the result sorted by LocationName, so picker rows appear alphabetically;
                // each run of InitViewData replaces the cached list.
                _stockAreaLocationList = new List<StockAreaLocationHeaderDTO>(list.OrderBy(x => x.LocationName));
            }, true
                                );
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.StockIssueSummary;
        }

        protected override void Search()
        {
            // Empty location lists become null before the base search runs, so the search works
            // from the normalised filter.
            ResetMultiSiteLists(false);

            base.Search();
        }

        #region Filters

        protected override void CreateDefaultFilter(Action<StockReportIssueSummaryFilterDTO> callback)
        {
            // Inside the callback the date and time properties are cleared through their setters,
            // which raises notifications, and only then is DateFrom set on the filter that is
            // handed on.
            base.CreateDefaultFilter(filter =>
            {
                TimeFrom = null;
                TimeTo = null;
                DateFrom = null;
                DateTo = null;

                // Only default DateFrom to give 'Todays Stock Issue Summary' by default
                filter.DateFrom = DateTime.Today;

                // The callback receives the filter with DateFrom already set to today.
                callback(filter);
            });

            // Default to Default Stock Area
            if (AuthorizationService.StockAreaLocationId.HasValue)
            {
                // Writes to Filter after the base call returns, replacing any sent-from selection
                // with the single stock area location id.
                Filter.SentFromLocationIds = new List<Guid>();
                Filter.SentFromLocationIds.Add(AuthorizationService.StockAreaLocationId.Value);

                RaisePropertyChanged(() => IsSentFromLocationSelected);
            }

            ResetSavedFilter();
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // Have to set DateTo/DateFrom to null as we are using for time
            Filter.DateFrom = null;
            Filter.DateTo = null;

            // The dates are already cleared, and the TimeSpan bounds are stored as tick counts
            // that UpdateFilterSettingsAfterLoad turns back. All of this happens before the base
            // save logic runs.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Need to reset Dates back to Time
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Need to reset Dates back to Time
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // The loaded ticks become TimeSpans, and those become DateTime values for the pickers.
            // Setting TimeFrom and TimeTo also writes the converted values into the filter once
            // more.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion
    }
}
