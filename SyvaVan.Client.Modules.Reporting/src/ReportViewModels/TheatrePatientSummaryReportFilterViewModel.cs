/*
 * Backs the filter popup for the theatre patient summary history report. Each option property
 * writes straight through to the Filter DTO and raises a change notification. The time pickers
 * hold DateTime values, while the filter stores TimeSpans and, when saved, ticks. InitViewData
 * loads the theatre list asynchronously. The theatre command opens a multi-select dialog through
 * an interaction request, and a confirmed selection becomes Filter.TheatreIds. Search first turns
 * an empty selection into null. If no theatre is selected and the workstation has a theatre report
 * group, it substitutes every loaded theatre, and it waits until that list has arrived.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(ITheatrePatientSummaryReportFilterViewModel))]
    public sealed class TheatrePatientSummaryReportFilterViewModel : ReportFilterSearchViewModel<ReportTheatrePatientSummaryFilterDTO>
                                        , ITheatrePatientSummaryReportFilterViewModel
    {
        #region fields
        readonly ILookupsDataService _dataService;
        /// <summary>
        /// _selectedItemEnum records which dialog is open so that HandleMultiSelectResponse can
        /// route the result; Theatre is the only case.
        /// </summary>
        private enum MultiSelectEnum
        {
            Theatre
        }
        private DelegateCommand _selectTheatreCommand;           //property

        /// <summary>
        /// Stays null until the GetAllTheatres callback supplies it, sorted by Description.
        /// </summary>
        IList<ForeignKeyItem> _theatreList;

        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;   //property

        #endregion

        #region constructors
        [ImportingConstructor]
        public TheatrePatientSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectTheatreCommand = new DelegateCommand(ShowTheatre);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region properties

        #region --- Commands, Authoritys, Requests ----
        public ICommand SelectTheatreCommand
        {
            get { return _selectTheatreCommand; }
        }


        #endregion

        public string Title
        {
            get { return "Theatre Patient Summary History Report Filter"; }
        }

        #region --- Date and DateTime Fields ---
        //NB: First four are report-specific date ranges for filtering

        public DateTime? CreateDateFrom
        {
            get { return Filter.CreateDateFrom; }
            set
            {
                if (Filter.CreateDateFrom != value)
                {
                    Filter.CreateDateFrom = value;
                    RaisePropertyChanged(() => CreateDateFrom);
                }

            }
        }

        public DateTime? CreateDateTo
        {
            get { return Filter.CreateDateTo; }
            set
            {
                if (Filter.CreateDateTo != value)
                {
                    Filter.CreateDateTo = value;
                    RaisePropertyChanged(() => CreateDateTo);
                }
            }
        }

        /// <summary>
        /// Holds the picker's DateTime, while the filter receives only the TimeSpan from
        /// ConvertDateToTimeSpan. CheckFilterSettingsBeforeLoad also uses this field to stash the
        /// current CreateDateFrom.
        /// </summary>
        private DateTime? _createTimeFrom;
        public DateTime? CreateTimeFrom
        {
            get { return _createTimeFrom; }
            set
            {
                if (_createTimeFrom != value)
                {
                    _createTimeFrom = value;
                    Filter.CreateTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => CreateTimeFrom);
                }
            }
        }

        private DateTime? _createTimeTo;
        public DateTime? CreateTimeTo
        {
            get { return _createTimeTo; }
            set
            {
                if (_createTimeTo != value)
                {
                    _createTimeTo = value;
                    Filter.CreateTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => CreateTimeTo);
                }
            }
        }
        #endregion
        #region --- Boolean Option Buttons ---

        public bool IncludeCurrentRecords
        {
            get { return Filter.IncludeCurrentRecords; }
            set
            {
                if (Filter.IncludeCurrentRecords != value)
                {
                    Filter.IncludeCurrentRecords = value;
                    RaisePropertyChanged(() => IncludeCurrentRecords);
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

        public bool IsDisplayGraph
        {
            get { return Filter.IsDisplayGraph; }
            set
            {
                if (Filter.IsDisplayGraph != value)
                {
                    Filter.IsDisplayGraph = value;
                    RaisePropertyChanged(() => IsDisplayGraph);
                }
            }
        }
        #endregion
        #region --- Multi-selector Fields ---

        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The dialog gets the item list as its content. Only a confirmed dialog feeds the list
            // back, so a cancel leaves the filter unchanged.
            _selectedItemRequest.Raise(
                new Confirmation
                {
                    Title = title,
                    Content = content
                },
                confirmation => { if (confirmation.Confirmed) HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content); });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {

                case MultiSelectEnum.Theatre:
                    UpdateTheatreFilter(response);
                    break;
            }
        }

        /// <summary>
        /// A full reset drops the selection. Otherwise only an empty list is turned into null, so
        /// "none ticked" and "no selection" end up the same.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null) return;

            if (fullReset)
            {
                Filter.TheatreIds = null;
                return;
            }

            if (Filter.TheatreIds != null && Filter.TheatreIds.Count == 0) Filter.TheatreIds = null;
        }

        protected override void ClearMultiSelection(string fieldId)
        {
            // Only the "TheatreIds" field id is handled; any other id is ignored.
            if (fieldId == "TheatreIds")
            {
                Filter.TheatreIds = null;
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }


        private void ShowTheatre()
        {
            // The list arrives asynchronously from InitViewData; until then no dialog is opened.
            if (_theatreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Theatre;
            var items = new List<SelectedItemViewModel>();

            // With IsShowInactive every theatre is listed. Otherwise inactive theatres appear only
            // if they are already selected, so a saved choice can still be seen and removed.
            // Example: A is active, B is inactive and selected, C is inactive and not selected;
            // only A and B are listed.
            if (IsShowInactive)
            {
                foreach (var item in _theatreList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _theatreList)
                {
                    if (item.IsActive || (Filter != null && Filter.TheatreIds != null && Filter.TheatreIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Items already held in the filter start ticked in the dialog.
            if (Filter != null && Filter.TheatreIds != null)
            {
                foreach (var selectedItem in items.Where(x => Filter.TheatreIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Theatre");
        }

        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The ticked ids replace the previous list. Confirming with nothing ticked gives
                // an empty list, which Search later turns into null.
                Filter.TheatreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        public bool IsTheatreSelected
        {
            get { return Filter.TheatreIds != null && Filter.TheatreIds.Count > 0; }
        }

        /// <summary>
        /// If no theatre is chosen and the workstation has a theatre report group, the filter
        /// receives every id in _theatreList. InitViewData loaded that list for the group, and
        /// Search returns early while the list is still null.
        /// </summary>
        private void CheckForReportGroupFiltering()
        {
            {
                if (!IsTheatreSelected)
                {
                    if (AuthorizationService.WorkstationTheatreReportGroupId != null)
                    {
                        Filter.TheatreIds = _theatreList.Select(x => x.Id).ToList();
                    }
                }
            }
        }
        #endregion

        #endregion

        #region methods

        #region --- Initialisation ---
        protected override void InitViewData()
        {
            base.InitViewData();
            //convert TimeSpan to DateTime as needed
            ConvertFilterTimeSpanToDate(Filter.CreateTimeFrom, value => { CreateTimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.CreateTimeTo, value => { CreateTimeTo = value; });
            // The callback replaces the list with a copy sorted by Description. ShowTheatre and
            // CheckForReportGroupFiltering do nothing useful until it has run.
            _dataService.GetAllTheatres(
                list =>
                {
                    _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                }, true, AuthorizationService.WorkstationTheatreReportGroupId);
        }

        protected override void Search()
        {
            // The order matters: the empty selection is normalised first, so the check below and
            // the group fallback both see null rather than an empty list.
            ResetMultiSiteLists(false);
            // A search that falls back to the report group's theatres does not run until they
            // have arrived.
            if (!IsTheatreSelected && AuthorizationService.WorkstationTheatreReportGroupId != null && _theatreList == null)
            {
                return;
            }
            CheckForReportGroupFiltering();
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportTheatrePatientSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
                           {
                               // The times are cleared through the setters, so the filter's
                               // TimeSpans are cleared too.
                               CreateTimeFrom = null;
                               CreateTimeTo = null;
                               filter.CreateDateFrom = DateTime.Today;
                               callback(filter);
                           });

            ResetSavedFilter();
        }


        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PatientSummaryReport;
        }
        #endregion

        #region --- Specific Filter Handling ----
        protected override void AmendFilterSettingsBeforeSave()
        {
            //***NB**  We save time fields as Ticks
            //Do not save arbitrary dates to database
            Filter.CreateDateFrom = null;
            Filter.CreateDateTo = null;

            Filter.CreateTimeFromTicks = ConvertTimeSpanToTicks(Filter.CreateTimeFrom);
            Filter.CreateTimeToTicks = ConvertTimeSpanToTicks(Filter.CreateTimeTo);
            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // The current dates are stashed in the time backing fields, so they survive the base
            // load step.
            _createTimeFrom = Filter.CreateDateFrom;
            _createTimeTo = Filter.CreateDateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            //NB: convert Dates to DateTime as needed (For date time properties)
            CreateDateFrom = _createTimeFrom;
            CreateDateTo = _createTimeTo;
            //NB: convert time field from TIcks to TimeSpan
            Filter.CreateTimeFrom = ConvertTicksToTimeSpan(Filter.CreateTimeFromTicks);
            Filter.CreateTimeTo = ConvertTicksToTimeSpan(Filter.CreateTimeToTicks);

            //convert TimeSpans to dateTime as needed (For date time properties)
            CreateTimeFrom = ConvertTimeSpanToDate(Filter.CreateTimeFrom);
            CreateTimeTo = ConvertTimeSpanToDate(Filter.CreateTimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion
        #endregion
    }
}
