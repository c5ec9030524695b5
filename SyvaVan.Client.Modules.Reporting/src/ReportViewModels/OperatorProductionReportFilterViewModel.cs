/*
 * Backs the filter screen for the operator production report. Most bindable properties read and
 * write the Filter object held by the base class and raise change notifications, and paired flags
 * notify each other so the view can re-read both. Area, processing site and operator selection all
 * go through one interaction request: each Show method records its kind in _selectedItemEnum, and
 * the confirmation callback sends the chosen items to the matching filter list. InitViewData
 * builds the area list in memory and asks the lookups service for sites and operators, so those
 * two lists stay null until their callbacks run. Times are held as DateTime? for the view,
 * mirrored to TimeSpan on the filter, and saved as ticks with the dates cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IOperatorProductionReportFilterViewModel))]
    public sealed class OperatorProductionReportFilterViewModel
        : ReportFilterSearchViewModel<ReportOperatorProductionFilterDTO>, IOperatorProductionReportFilterViewModel
    {
        /// <summary>
        /// Lookup source for processing site locations and tracking-history operators, both
        /// requested in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectAreaCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        /// <summary>
        /// One request object serves all three selection dialogs, so the view needs a single
        /// trigger bound to SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Written by ShowArea, ShowProcessingSite or ShowOperator just before the dialog is
        /// raised, and read by HandleMultiSelectResponse when it is confirmed. Its default is Area,
        /// the first member of MultiSelectEnum.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Summary-count choices, built once by InitViewData while the field is still null.
        /// </summary>
        private ObservableCollection<SelectedItemViewModel> _summaryContentCountList;
        private IList<string> _areaList;
        /// <summary>
        /// Null until the operator lookup callback stores a copy sorted by Description.
        /// ShowOperatorEnabled tests this null to gate the command.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;
        /// <summary>
        /// Null until the processing site lookup callback runs. ShowProcessingSite returns without
        /// a dialog while it is null.
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteList;
        /// <summary>
        /// The time as a DateTime for the picker. While a saved filter loads,
        /// CheckFilterSettingsBeforeLoad also uses this field, and _timeTo, to hold the current
        /// dates.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;
        /// <summary>
        /// View-only flag taken from the navigation context in OnNavigatedToView. It is not stored
        /// on the filter.
        /// </summary>
        private bool _showExportHourOption;

        /// <summary>
        /// MEF supplies the lookups service through this constructor.
        /// </summary>
        [ImportingConstructor]
        public OperatorProductionReportFilterViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;
            // Area and processing site commands have no CanExecute. ShowArea needs _areaList,
            // which InitViewData fills. ShowProcessingSite opens no dialog until its load callback
            // has set _processingSiteList.
            this._selectAreaCommand = new DelegateCommand(this.ShowArea);
            this._selectProcessingSiteCommand = new DelegateCommand(this.ShowProcessingSite);
            // The operator button stays disabled until _operatorList is loaded. The lookup
            // callback calls RaiseCanExecuteChanged so the button then re-queries
            // ShowOperatorEnabled.
            this._selectOperatorCommand = new DelegateCommand(this.ShowOperator, this.ShowOperatorEnabled);
            this._selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region [Commands]

        public ICommand SelectAreaCommand
        {
            get
            {
                return this._selectAreaCommand;
            }
        }
        
        public ICommand SelectProcessingSiteCommand
        {
            get
            {
                return this._selectProcessingSiteCommand;
            }
        }
        
        public ICommand SelectOperatorCommand 
        {
            get
            {
                return this._selectOperatorCommand;
            }
        }

        #endregion [Commands]

        /// <summary>
        /// Get the name of the report viewmodel
        /// </summary>
        public string Title 
        {
            get 
            {
                return "Operator Production Report Filter";
            }
        }

        /// <summary>
        /// Get/Set filter DateFrom
        /// </summary>
        public DateTime? DateFrom
        {
            get 
            {
                return this.Filter.DateFrom;
            }
            set 
            {
                // Equals on a nullable compares both presence and value: null against null counts
                // as equal, so repeating the same date or null raises no notification.
                if(!this.Filter.DateFrom.Equals(value)) 
                {
                    this.Filter.DateFrom = value;
                    this.RaisePropertyChanged(()=>this.DateFrom);
                }
            }
        }

        /// <summary>
        /// Get/Set filter DateTo
        /// </summary>
        public DateTime? DateTo
        {
            get 
            {
                return this.Filter.DateTo;
            }
            set 
            {
                if (!this.Filter.DateTo.Equals(value)) 
                {
                    this.Filter.DateTo = value;
                    this.RaisePropertyChanged(() => this.DateTo);
                }
            }
        }

        /// <summary>
        /// Get/Set filter TimeFrom
        /// </summary>
        public DateTime? TimeFrom
        {
            get 
            {
                return this._timeFrom;
            }
            set 
            {
                if (!this._timeFrom.Equals(value)) 
                {
                    this._timeFrom = value;
                    // The view keeps the full DateTime, while the filter receives only the
                    // converted TimeSpan. Clearing the picker passes null into the conversion.
                    this.Filter.TimeFrom = this.ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => this.TimeFrom);
                }
            }
        }

        /// <summary>
        /// Get/Set filter TimeTo
        /// </summary>
        public DateTime? TimeTo 
        {
            get 
            {
                return this._timeTo;
            }
            set
            {
                if (!this._timeTo.Equals(value)) 
                {
                    this._timeTo = value;
                    this.Filter.TimeTo = this.ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => this.TimeTo);
                }
            }
        }

        /// <summary>
        /// Get/Set filter IsTimeLinkedToDate
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get 
            {
                return this.Filter.IsTimeLinkedToDate;
            }
            set 
            {
                if (!this.Filter.IsTimeLinkedToDate.Equals(value)) 
                {
                    // The setter does not change the opposite flag. It only raises for both, so
                    // bound controls re-read the pair. UpdateFilterSettingsAfterLoad repairs a
                    // pair that loads with equal values.
                    this.Filter.IsTimeLinkedToDate = value;
                    this.RaisePropertyChanged(() => this.IsTimeLinkedToDate);
                    this.RaisePropertyChanged(() => this.IsTimeIndependentFromDate);
                }
            }
        }

        /// <summary>
        /// Get/Set filter IsTimeIndependentFromDate
        /// </summary>
        public bool IsTimeIndependentFromDate
        {
            get 
            {
                return this.Filter.IsTimeIndependentFromDate;
            }
            set 
            {
                if (!this.Filter.IsTimeIndependentFromDate.Equals(value)) 
                {
                    // Same pattern as IsTimeLinkedToDate: write one flag, then notify both names
                    // of the pair.
                    this.Filter.IsTimeIndependentFromDate = value;
                    this.RaisePropertyChanged(() => this.IsTimeIndependentFromDate);
                    this.RaisePropertyChanged(() => this.IsTimeLinkedToDate);
                }
            }
        }

        /// <summary>
        /// Get/Set filter ShowPackSMV
        /// </summary>
        public bool ShowPackSMV
        {
            get
            {
                return this.Filter.ShowPackSMV;
            }
            set
            {
                if (!this.Filter.ShowPackSMV.Equals(value))
                {
                    this.Filter.ShowPackSMV = value;
                    this.RaisePropertyChanged(() => this.ShowPackSMV);
                }
            }
        }
        
        /// <summary>
        /// Get/Set filter ExcludeIAPReprint
        /// </summary>
        public bool ExcludeIAPReprint
        {
            get
            {
                return this.Filter.ExcludeIAPReprint;
            }
            set
            {
                if (!this.Filter.ExcludeIAPReprint.Equals(value))
                {
                    this.Filter.ExcludeIAPReprint = value;
                    this.RaisePropertyChanged(() => this.ExcludeIAPReprint);
                }
            }
        }
        
        /// <summary>
        /// Get/Set filter ExcludeIAPPacking
        /// </summary>
        public bool ExcludeIAPPacking
        {
            get
            {
                return this.Filter.ExcludeIAPPacking;
            }
            set
            {
                if (!this.Filter.ExcludeIAPPacking.Equals(value))
                {
                    this.Filter.ExcludeIAPPacking = value;
                    this.RaisePropertyChanged(() => this.ExcludeIAPPacking);
                }
            }
        }

        /// <summary>
        /// Get/Set filter SummaryCount
        /// </summary>
        public ReportFilterLookupsEnum SummaryCount
        {
            get
            {
                return this.Filter.SummaryCount;
            }
            set
            {
                if (!this.Filter.SummaryCount.Equals(value))
                {
                    this.Filter.SummaryCount = value;
                    this.RaisePropertyChanged(() => this.SummaryCount);
                }
            }
        }

        /// <summary>
        /// Get/Set filter SummaryCountIncludeMissing
        /// </summary>
        public bool SummaryCountIncludeMissing
        {
            get
            {
                return this.Filter.SummaryCountIncludeMissing;
            }
            set
            {
                if (!this.Filter.SummaryCountIncludeMissing.Equals(value))
                {
                    // Paired with SummaryCountRemoveMissing in the same way as the time-link
                    // flags. Only this flag is written; both names are raised.
                    this.Filter.SummaryCountIncludeMissing = value;
                    this.RaisePropertyChanged(() => this.SummaryCountIncludeMissing);
                    this.RaisePropertyChanged(() => this.SummaryCountRemoveMissing);
                }
            }
        }

        /// <summary>
        /// Get/Set filter SummaryCountRemoveMissing
        /// </summary>
        public bool SummaryCountRemoveMissing
        {
            get
            {
                return this.Filter.SummaryCountRemoveMissing;
            }
            set
            {
                if (!this.Filter.SummaryCountRemoveMissing.Equals(value))
                {
                    this.Filter.SummaryCountRemoveMissing = value;
                    this.RaisePropertyChanged(() => this.SummaryCountRemoveMissing);
                    this.RaisePropertyChanged(() => this.SummaryCountIncludeMissing);
                }
            }
        }

        /// <summary>
        /// Get/Set filter ExportResultsWithHours
        /// </summary>
        public bool ExportResultsWithHours
        {
            get
            {
                return this.Filter.ExportResultsWithHours;
            }
            set
            {
                if (!this.Filter.ExportResultsWithHours.Equals(value))
                {
                    this.Filter.ExportResultsWithHours = value;
                    this.RaisePropertyChanged(() => this.ExportResultsWithHours);
                }
            }
        }

        /// <summary>
        /// Get/Set filter ShowExportHourOption
        /// </summary>
        public bool ShowExportHourOption
        {
            get
            {
                return this._showExportHourOption;
            }
            set
            {
                // Held in a field, not in Filter, so it is not saved or loaded with filter
                // settings.
                if (!this._showExportHourOption.Equals(value))
                {
                    this._showExportHourOption = value;
                    this.RaisePropertyChanged(() => this.ShowExportHourOption);
                }
            }
        }

        /// <summary>
        /// Get SummaryContentCount List
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> SummaryContentCountList
        {
            get
            {
                return this._summaryContentCountList;
            }
            set 
            {
                // Reference comparison, so assigning the same collection instance raises nothing,
                // even if its contents changed.
                if (this._summaryContentCountList != value) 
                {
                    this._summaryContentCountList = value;
                    this.RaisePropertyChanged(() => this.SummaryContentCountList);
                }
            }
        }

        /// <summary>
        /// Get MultiSelect Request
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return this._selectedItemRequest;
            }
        }

        /// <summary>
        /// Display multiselection view for the specified content
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title) 
        {
            // The view's interaction trigger shows the dialog with this title and item list. The
            // callback runs when the dialog closes, and only a confirmed close changes the filter;
            // cancelling leaves the selections as they were. The returned Content is cast back to
            // List<SelectedItemViewModel>.
            this._selectedItemRequest.Raise(
                new Confirmation 
                    {
                        Title = title,
                        Content = content
                    },
                    confirmation =>
                                {
                                    if (confirmation.Confirmed) 
                                    {
                                        this.HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                                    }
                                });
        }

        /// <summary>
        /// Call the appropriate method to update the corresponding filter multi-selection values
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response) 
        {
            // Routes by the kind recorded in the Show method that raised this dialog. Any value
            // outside the three cases changes nothing.
            switch (this._selectedItemEnum) 
            {
                case MultiSelectEnum.Area:
                    this.UpdateAreaFilter(response);
                    break;

                case MultiSelectEnum.ProcessingSite:
                    this.UpdateProcessingSiteFilter(response);
                    break;

                case MultiSelectEnum.Operator:
                    this.UpdateOperatorFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Reinitialise the relevant filter multi-selection lists
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // Returns without changes when no filter exists yet.
            if (this.Filter == null) { return; }

            // With reset true, area and operator selections are cleared, and processing sites go
            // back to the user's default site location alone.
            if (reset)
            {
                this.Filter.AreaNames = null;
                this.Filter.ProcessingSiteIds = new List<Guid>();
                this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
                this.Filter.OperatorIds = null;
            }
            else
            {
                // With reset false, an emptied selection becomes null, so it is sent the same way
                // as one never made. For example, if a user deselects every operator,
                // UpdateOperatorFilter stores an empty list, and Search turns it into null here
                // before searching.
                if (this.Filter.AreaNames != null && this.Filter.AreaNames.Count == 0)
                {
                    this.Filter.AreaNames = null;
                }
                if (this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count == 0)
                {
                    this.Filter.ProcessingSiteIds = null;
                }
                if (this.Filter.OperatorIds != null && this.Filter.OperatorIds.Count == 0)
                {
                    this.Filter.OperatorIds = null;
                }
            }
        }

        /// <summary>
        /// Reinitialise the menu selections
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // The field ids match the filter property names. An unknown id falls through with no
            // change. Each case raises the matching Is*Selected so indicators in the view refresh.
            switch (fieldId)
            {
                case "AreaNames":
                    this.Filter.AreaNames = null;
                    this.RaisePropertyChanged(() => this.IsAreaSelected);
                    break;
                case "ProcessingSiteIds":
                    this.Filter.ProcessingSiteIds = null;
                    this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    this.Filter.OperatorIds = null;
                    this.RaisePropertyChanged(() => this.IsOperatorSelected);
                    break;
            }
        }
        
        #region [Area]

        /// <summary>
        /// Display Area Multiselect View
        /// </summary>
        private void ShowArea() 
        {
            // The kind is recorded before the dialog opens, because HandleMultiSelectResponse
            // reads it later in the confirmation callback.
            this._selectedItemEnum = MultiSelectEnum.Area;
            List<SelectedItemViewModel> selecteditems = new List<SelectedItemViewModel>();
            foreach (var area in this._areaList) 
            {
                // Areas are plain strings, so each one is wrapped in a ForeignKeyItem with a new
                // Guid on every call. Those ids carry no meaning, and matching against the filter
                // is done by Description.
                ForeignKeyItem fKey = new ForeignKeyItem
                {
                    Id = Guid.NewGuid(),
                    Description = area,
                    IsActive = true
                };

                selecteditems.Add(new SelectedItemViewModel(fKey));
            }

            // Pre-ticks areas already in the filter. For example, if AreaNames is ["IAP"], the
            // "IAP" row opens selected and the others unselected.
            if (this.Filter != null && this.Filter.AreaNames != null) 
            {
                foreach (var itemselect in selecteditems.Where(x => this.Filter.AreaNames.Contains(x.Description))) 
                {
                    itemselect.IsSelected = true;
                }
            }

            this.ShowMultiSelect(selecteditems, "Select Area");
        }

        /// <summary>
        /// Update Area filter names enum value
        /// </summary>
        private void UpdateAreaFilter(List<SelectedItemViewModel> response) 
        {
            if (response != null) 
            {
                var filteritems = response.Where(x => x.IsSelected == true);
                // Replaces the whole selection with the ticked descriptions. Ticking none leaves
                // an empty list, which Search later turns into null.
                this.Filter.AreaNames = filteritems.Select(x => x.Description).ToList();
                this.RaisePropertyChanged(() => this.IsAreaSelected);
                // IsIAPAreaSelected is raised as well, because the new selection may add or remove
                // "IAP".
                this.RaisePropertyChanged(() => this.IsIAPAreaSelected);
            }
        }

        /// <summary>
        /// Is Area Selected
        /// </summary>
        public bool IsAreaSelected
        {
            get
            {
                return this.Filter.AreaNames != null && this.Filter.AreaNames.Count > 0; 
            }
        }

        /// <summary>
        /// Is IAP Area Selected
        /// </summary>
        public bool IsIAPAreaSelected
        {
            get
            {
                // Exact string match against "IAP", the same text placed in _areaList by
                // InitViewData.
                return this.Filter.AreaNames != null && this.Filter.AreaNames.Contains("IAP"); 
            }
        }

        #endregion [Area]

        #region [ProcessingSite]

        /// <summary>
        /// Display Processing Site Multiselect View
        /// </summary>
        private void ShowProcessingSite() 
        {
            // The list arrives asynchronously from InitViewData; until then no dialog is opened.
            if (this._processingSiteList == null)
            {
                return;
            }
            this._selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> selecteditems = new List<SelectedItemViewModel>();
            // With IsShowInactive set, every loaded site is listed, whether active or not.
            if (this.IsShowInactive)
            {
                foreach (var psl in this._processingSiteList)
                {
                    selecteditems.Add(new SelectedItemViewModel(psl));
                }
            }
            else
            {
                foreach (var psl in this._processingSiteList)
                {
                    // Otherwise only active sites are listed, plus any inactive site already in
                    // the filter. A saved choice of a site that has since become inactive
                    // therefore still appears ticked and is kept on confirm instead of being
                    // dropped.
                    if (psl.IsActive ||
                            this.Filter != null &&
                            this.Filter.ProcessingSiteIds != null &&
                            this.Filter.ProcessingSiteIds.Contains(psl.Id))
                    {
                        selecteditems.Add(new SelectedItemViewModel(psl));
                    }
                }
            }

            if (this.Filter != null && this.Filter.ProcessingSiteIds != null)
            {
                // Ticks the rows whose Id is already in ProcessingSiteIds. After
                // CreateDefaultFilter, that is the user's default site location.
                foreach (var itemselect in selecteditems.Where(x => this.Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    itemselect.IsSelected = true;
                }
            }

            this.ShowMultiSelect(selecteditems, "Select Processing Site");
        }

        /// <summary>
        /// Update ProcessingSite filter names enum value
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response) 
        {
            if (response != null) 
            {
                var filteritems = response.Where(x => x.IsSelected == true);
                // Stores the ticked site ids, in dialog order, which is Description order from the
                // lookup callback.
                this.Filter.ProcessingSiteIds = filteritems.Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Is Processing Site Selected
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get
            {
                return this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count > 0;
            }
        }

        #endregion [ProcessingSite]

        #region [Operator]
 
        /// <summary>
        /// Display Operator Multiselect View or not (once the operator list is loaded)
        /// </summary>
        private bool ShowOperatorEnabled() 
        {
            // CanExecute for the operator command. It is re-queried when the operator lookup
            // callback raises RaiseCanExecuteChanged.
            return this._operatorList != null;
        }

        /// <summary>
        /// Display Operator Multiselect View
        /// </summary>
        private void ShowOperator() 
        {
            // No null check is needed on _operatorList here, because the command cannot run until
            // ShowOperatorEnabled returns true.
            this._selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> selecteditems = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (var opr in this._operatorList)
                {
                    selecteditems.Add(new SelectedItemViewModel(opr));
                }
            }
            else
            {
                foreach (var opr in this._operatorList)
                {
                    // Same rule as for sites: inactive operators are hidden unless they are
                    // already chosen in the filter.
                    if (opr.IsActive ||
                            this.Filter != null &&
                            this.Filter.OperatorIds != null &&
                            this.Filter.OperatorIds.Contains(opr.Id))
                    {
                        selecteditems.Add(new SelectedItemViewModel(opr));
                    }
                }
            }

            if (this.Filter != null && this.Filter.OperatorIds != null)
            {
                foreach (var itemselect in selecteditems.Where(x => this.Filter.OperatorIds.Contains(x.Id)))
                {
                    itemselect.IsSelected = true;
                }
            }

            this.ShowMultiSelect(selecteditems, "Select Operator");
        }

        /// <summary>
        /// Update Operator filter names enum value
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response) 
        {
            if (response != null) 
            {
                var filteritems = response.Where(x => x.IsSelected == true);
                // Replaces OperatorIds with the ticked ids. An empty result is turned into null by
                // Search.
                this.Filter.OperatorIds = filteritems.Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => this.IsOperatorSelected);
            }
        }

        /// <summary>
        /// Is Operator Selected
        /// </summary>
        public bool IsOperatorSelected
        {
            get
            {
                return this.Filter.OperatorIds != null && this.Filter.OperatorIds.Count > 0;
            }
        }
 
        #endregion [Operator]

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A missing or null "AdditionalInfo" value gives false, which hides the export-hours
            // option. It is set before base navigation runs.
            ShowExportHourOption = this.GetValueFromContextBool("AdditionalInfo") ?? false;
            base.OnNavigatedToView(navigationContext, callback);
        }
 
        protected override void InitViewData()
        {
            base.InitViewData();

            // The filter's TimeSpan values are turned back into DateTime through callbacks that
            // assign the properties. This keeps _timeFrom and the filter in step and raises
            // notifications.
            this.ConvertFilterTimeSpanToDate(this.Filter.TimeFrom, (value) => { this.TimeFrom = value; });
            this.ConvertFilterTimeSpanToDate(this.Filter.TimeTo, (value) => { this.TimeTo = value; });

            // The area names are fixed and rebuilt on every InitViewData call, so the licence
            // check below takes effect again each time.
            this._areaList = new List<string>
                                {
                                    "Returns",
                                    "Wash Area",
                                    "IAP",
                                    "Autoclave",
                                    "Despatch"
                                }.ToList();
            // "Transfer" is appended only when the transfer module is licensed, so it is listed
            // last.
            if (this.AuthorizationService.IsTransferModuleLicenced)
            {
                this._areaList.Add("Transfer");
            }

            // Built only on the first call, so later InitViewData calls reuse the existing
            // collection instance. Each entry pairs a display label with the enum member's name.
            if (this._summaryContentCountList == null) 
            {
                this._summaryContentCountList = new ObservableCollection<SelectedItemViewModel>();
                this._summaryContentCountList.Add(new SelectedItemViewModel("Combined", ReportFilterLookupsEnum.Combined.ToString(), true));
                this._summaryContentCountList.Add(new SelectedItemViewModel("Instruments", ReportFilterLookupsEnum.Instrument.ToString(), true));
                this._summaryContentCountList.Add(new SelectedItemViewModel("Components", ReportFilterLookupsEnum.Component.ToString(), true));
            }

            this._dataService.GetAllProcessingSiteLocations((list) =>
            {
                // Stores a copy sorted by Description. No CanExecute refresh is needed, because
                // the site command has no CanExecute; ShowProcessingSite checks for null itself.
                this._processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            this._dataService.GetAllTrackingHistoryOperators((list) => 
            {
                this._operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Re-enables the operator button now that ShowOperatorEnabled can return true.
                this._selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        protected override void Search()
        {
            // Empty selection lists are turned into null before the base search runs, so an
            // emptied dialog and an untouched one filter the same way.
            this.ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportOperatorProductionFilterDTO> callback)
        {
            // The lambda sets defaults on the new filter before handing it to the caller's
            // callback. Here the time-link pair starts as independent, and the missing-count pair
            // starts as remove.
            base.CreateDefaultFilter((filter) => 
            {
                // Clearing the pickers through the properties also writes a converted null time
                // onto this.Filter.
                this.TimeFrom = null;
                this.TimeTo = null;
                // A new filter starts from the start of today, with no end date.
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                filter.SummaryCount = ReportFilterLookupsEnum.Combined;
                
                filter.SummaryCountIncludeMissing = false;
                filter.SummaryCountRemoveMissing = true;

                callback(filter);
            });

            // Runs after the base call returns and selects the user's default site location on
            // this.Filter. IsProcessingSiteSelected is therefore true for a new filter.
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

            // The defaults above were written to the filter object directly, bypassing the
            // setters, so these notifications are what refresh the bound controls.
            this.RaisePropertyChanged(() => this.IsTimeIndependentFromDate);
            this.RaisePropertyChanged(() => this.IsTimeLinkedToDate);
            this.RaisePropertyChanged(() => this.SummaryCountIncludeMissing);
            this.RaisePropertyChanged(() => this.SummaryCountRemoveMissing);
            this.RaisePropertyChanged(() => this.SummaryCount);

            this.ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.OperatorProductionReportFilter;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // Dates are cleared, so a saved filter keeps no dates. Time spans are copied into tick
            // fields, which UpdateFilterSettingsAfterLoad converts back.
            this.Filter.DateFrom = null;
            this.Filter.DateTo = null;
            this.Filter.TimeFromTicks = this.ConvertTimeSpanToTicks(this.Filter.TimeFrom);
            this.Filter.TimeToTicks = this.ConvertTimeSpanToTicks(this.Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
             // The dates on screen are stashed in the time fields before the saved settings load.
             // The fields are written directly, so the setters do not touch Filter.TimeFrom or
             // Filter.TimeTo. UpdateFilterSettingsAfterLoad puts these dates back.
             this._timeFrom = this.Filter.DateFrom;
             this._timeTo = this.Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The stashed dates are restored first, because the TimeFrom and TimeTo assignments
            // below overwrite _timeFrom and _timeTo with the loaded times.
            this.DateFrom = this._timeFrom;
            this.DateTo = this._timeTo;
            // The tick values read from the saved filter become TimeSpans, then DateTimes for the
            // pickers.
            this.Filter.TimeFrom = this.ConvertTicksToTimeSpan(this.Filter.TimeFromTicks);
            this.Filter.TimeTo = this.ConvertTicksToTimeSpan(this.Filter.TimeToTicks);
            this.TimeFrom = this.ConvertTimeSpanToDate(this.Filter.TimeFrom);
            this.TimeTo = this.ConvertTimeSpanToDate(this.Filter.TimeTo);
            
            // A loaded pair with equal values, both false or both true, is reset to the new-filter
            // default. For example, false/false becomes independent true and linked false.
            if (this.Filter.IsTimeIndependentFromDate == this.Filter.IsTimeLinkedToDate)
            {
                this.IsTimeIndependentFromDate = true;
                this.IsTimeLinkedToDate = false;
            }

            // The same repair as for the time-link pair: equal values become include false and
            // remove true, matching CreateDefaultFilter.
            if (this.Filter.SummaryCountIncludeMissing == this.Filter.SummaryCountRemoveMissing)
            {
                this.SummaryCountIncludeMissing = false;
                this.SummaryCountRemoveMissing = true;
            }

            // A saved filter without a summary choice falls back to Combined, the same default as
            // a new filter.
            if (this.SummaryCount == ReportFilterLookupsEnum.NotSet)
            {
                this.SummaryCount = ReportFilterLookupsEnum.Combined;
            }

            base.UpdateFilterSettingsAfterLoad();
        }

        /// <summary>
        /// Area is the first member, so it is also the default value of _selectedItemEnum.
        /// </summary>
        private enum MultiSelectEnum 
        {
            Area,
            ProcessingSite,
            Operator
        }
    }
}
