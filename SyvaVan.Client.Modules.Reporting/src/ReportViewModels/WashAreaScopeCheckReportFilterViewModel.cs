/*
 * Backs the filter dialog for a wash-area scope check report. Simple properties read and write
 * straight through to the base class's Filter DTO and raise a change notification only when the
 * value actually differs. Three commands build pick lists from lookup data that InitViewData loads
 * asynchronously. Each one records which list is open in _selectedItemEnum and raises one shared
 * interaction request, and a confirmed reply writes the chosen ids back to the filter. Times of
 * day are held as DateTime values for the controls and as time spans or ticks on the filter. The
 * save and load overrides convert between these forms and keep the date range intact across a
 * load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;

using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Commands;
using System.Linq;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;

using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Enums;

using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    ///   <para>
    ///     <see cref="WashAreaScopeCheckReportFilterViewModel"/> class holds all filter settings and filter selected item routes for the
    ///     Wash Area Scope Manual Wash and Check Report.
    ///   </para>
    /// </summary>
    [Export(typeof (IWashAreaScopeCheckReportFilterViewModel))]
    public sealed class WashAreaScopeCheckReportFilterViewModel
      : ReportFilterSearchViewModel<ReportWashAreaScopeCheckFilterDTO>, IWashAreaScopeCheckReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Tells the shared confirmation callback which filter id list the returned selection
        /// belongs to.
        /// </summary>
        private enum MultiSelectEnum
        {
            ItemType,
            Speciality,
            ProcessingSite,
            Operator
        }

        /// <summary>
        /// Source of the speciality, processing-site and operator lookups, all requested through
        /// callbacks in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _selectSpecialityCommand;
        private readonly DelegateCommand _selectProcessingSiteCommand;
        private readonly DelegateCommand _selectOperatorCommand;

        /// <summary>
        /// Written by each Show method just before its dialog is raised and read by
        /// HandleMultiSelectResponse when the reply comes back, so it must still match the dialog
        /// that is open.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// One request serves all three pick lists; the view reaches it through
        /// SelectedItemRequest, and the Confirmation carries the title and the item list.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// These lists stay null until the matching data-service callback fills them. The Show
        /// methods and ShowOperatorEnabled test for null so that no dialog opens before the data is
        /// loaded.
        /// </summary>
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;

        /// <summary>
        /// Match modes offered for DescriptionFilterType. InitViewData builds the collection once.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// Values behind the time pickers; the filter keeps them only in converted form.
        /// CheckFilterSettingsBeforeLoad also uses these fields to hold the date range while a
        /// saved filter loads.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion    //  Fields

        /// <summary>
        ///   Initializes a new instance of the <see cref="WashAreaScopeCheckReportFilterViewModel"/> class.
        /// </summary>
        /// <param name="dataService">Data service that provides all lookup collections.</param>
        [ImportingConstructor]
        public WashAreaScopeCheckReportFilterViewModel(ILookupsDataService dataService)
          : base()
        {
            _dataService = dataService;

            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command has a can-execute check, and it is re-evaluated when the
            // operator list arrives. The other two commands stay enabled and simply return early
            // while their list is null.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region IWashAreaScopeCheckReportFilterViewModel Members

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        public string Title
        {
            get { return "Wash Area Scope Manual Wash and Check Report Filter"; }
        }

        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                // Writes go straight onto the shared Filter, so the value is already there when
                // Search or save runs; the equality check stops repeated notifications.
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
            get { return _timeFrom; }
            set
            {
                // Assign through this setter rather than the field, so that _timeFrom and
                // Filter.TimeFrom stay consistent with each other.
                if (_timeFrom != value)
                {
                    _timeFrom = value;

                    //  Persist time from date for filter
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);

                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                // Mirrors TimeFrom: the field feeds the control, and the converted span is the
                // value the filter actually uses.
                if (_timeTo != value)
                {
                    _timeTo = value;

                    //  Persist time to date for filter
                    Filter.TimeTo = ConvertDateToTimeSpan(value);

                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        public string Comment
        {
            get { return Filter.Comment; }
            set
            {
                if (Filter.Comment != value)
                {
                    Filter.Comment = value;
                    RaisePropertyChanged(() => Comment);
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
        /// Selects how Description is matched; the choices come from DescriptionFilterList.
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

        public Int32? LotNumber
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

        public string BrushBatchNumber
        {
            get { return Filter.BrushBatchNumber; }
            set
            {
                if (Filter.BrushBatchNumber != value)
                {
                    Filter.BrushBatchNumber = value;
                    RaisePropertyChanged(() => BrushBatchNumber);
                }
            }
        }

        /// <summary>
        /// The nullable result flags have three states. Null leaves that result unconstrained,
        /// while true or false asks for that outcome.
        /// </summary>
        public Boolean? OverallResult
        {
            get { return Filter.OverallResult; }
            set
            {
                if (Filter.OverallResult != value)
                {
                    Filter.OverallResult = value;
                    RaisePropertyChanged(() => OverallResult);
                }
            }
        }

        public Boolean? ValveSeperationResult
        {
            get { return Filter.ValveSeperationResult; }
            set
            {
                if (Filter.ValveSeperationResult != value)
                {
                    Filter.ValveSeperationResult = value;
                    RaisePropertyChanged(() => ValveSeperationResult);
                }
            }
        }

        public Boolean? VisualInspectionResult
        {
            get { return Filter.VisualInspectionResult; }
            set
            {
                if (Filter.VisualInspectionResult != value)
                {
                    Filter.VisualInspectionResult = value;
                    RaisePropertyChanged(() => VisualInspectionResult);
                }
            }
        }

        public Boolean? LeakTestResult
        {
            get { return Filter.LeakTestResult; }
            set
            {
                if (Filter.LeakTestResult != value)
                {
                    Filter.LeakTestResult = value;
                    RaisePropertyChanged(() => LeakTestResult);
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

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #region Private operations

        /// <summary>
        /// Processes and modifies selected items by navigating to specific items window.
        /// </summary>
        /// <param name="title">Window title.</param>
        /// <param name="content">Selected items.</param>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes, and the filter changes only if the user
            // confirmed. A cancel leaves the previous ids in place. The content is cast back to
            // the same list type, so the dialog must return a List of SelectedItemViewModel.
            _selectedItemRequest.Raise(
              new Confirmation { Title = title, Content = content },
              confirmation =>
              {
                  if (confirmation.Confirmed)
                  {
                      HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                  }
              });
        }

        /// <summary>
        /// Handles the selected items result set based on type.
        /// </summary>
        /// <param name="response">Selected items.</param>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Uses the enum value set by the Show method that opened this dialog to pick which id
            // list to replace.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Speciality:
                    {
                        UpdateSpecialityFilter(response);
                    }
                    break;

                case MultiSelectEnum.ProcessingSite:
                    {
                        UpdateProcessingSiteFilter(response);
                    }
                    break;

                case MultiSelectEnum.Operator:
                    {
                        UpdateOperatorFilter(response);
                    }
                    break;
            }
        }

        /// <summary>
        /// With fullReset, specialities and operators are cleared and the processing sites go back
        /// to just the default site. Otherwise only empty lists are changed, to null, so "nothing
        /// selected" looks the same as "never set". For example, SpecialityIds = [] becomes null,
        /// [x] is kept, and null stays null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Nothing to normalize before the base class has created a filter.
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.SpecialityIds = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }

                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
            }
        }

        /// <summary>
        /// Handle resetting multi select fields that do not contain values depending on the list selected.
        /// </summary>
        /// <param name="fieldId">Field identifier to indicate which list selected.</param>
        protected override void ClearMultiSelection(string fieldId)
        {
            // The fieldId values must match these exact property-name strings; any other value is
            // ignored. Nulling the list and raising the matching Is...Selected notification
            // updates the view's selected state.
            switch (fieldId)
            {
                case "SpecialityIds":
                    {
                        Filter.SpecialityIds = null;
                        RaisePropertyChanged(() => IsSpecialitySelected);
                    }
                    break;

                case "ProcessingSiteIds":
                    {
                        Filter.ProcessingSiteIds = null;
                        RaisePropertyChanged(() => IsProcessingSiteSelected);
                    }
                    break;

                case "OperatorIds":
                    {
                        Filter.OperatorIds = null;
                        RaisePropertyChanged(() => IsOperatorSelected);
                    }
                    break;
            }
        }

        #region Speciality

        private void ShowSpeciality()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_specialityList == null)
            {
                return;
            }
            // The enum is set only after the null check, so a call that returns early leaves the
            // previous routing unchanged.
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();

            // With IsShowInactive set, every speciality is offered. Otherwise only active items
            // are offered, plus inactive items already in the filter, so that a saved inactive
            // choice stays visible and can be cleared.
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-ticks the items already in the filter. For example, with specialities A
            // (active), B (inactive) and C (inactive) and SpecialityIds = [B], hiding inactive
            // items offers A and B, with B ticked.
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel selected in selectedItems.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    selected.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItems, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the list with the ticked ids. Confirming with nothing ticked stores an
                // empty list, not null, so IsSpecialitySelected becomes false and Search later
                // turns the list into null.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// Reads Filter without a null check, so Filter must exist whenever the view evaluates
        /// this.
        /// </summary>
        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion    //  Speciality

        #region Processing Site

        /// <summary>
        /// Same flow as ShowSpeciality. The site list is already sorted by description, so the
        /// dialog shows it in that order.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel selected in selectedItems.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    selected.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItems, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores an empty list when no site is ticked. This replaces the default site that
                // CreateDefaultFilter put in.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion    //  Processing Site

        #region Operator

        /// <summary>
        /// Lets the view disable the operator button until the lookup callback has filled
        /// _operatorList.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Unlike the other two Show methods this one has no null guard. It depends on the
        /// can-execute check having kept the command disabled until the list loaded.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel selected in selectedItems.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    selected.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItems, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion    //  Operator

        #endregion    //  Private operations

        #endregion    //  IWashAreaScopeCheckReportFilterViewModel Members

        #region ReportFilterSearchViewModel Members

        protected override void InitViewData()
        {
            // The base class runs first so that Filter is available for the time conversions
            // below.
            base.InitViewData();

            //  Update time from, using time span value from filter
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => TimeFrom = value);

            //  Update time to, using time span value from filter
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => TimeTo = value);

            // The null check keeps repeated initialisation from adding duplicate match modes.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();

                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // All three lookups ask for inactive records as well, so that the dialogs can show
            // inactive items on demand. Specialities keep the service's order, while sites and
            // operators are sorted by description.
            _dataService.GetAllPackSpecialities(
              list =>
              {
                  _specialityList = new List<LookupHeaderDTO>(list);
              },
              true); //  Include INACTIVE records

            _dataService.GetAllProcessingSiteLocations(
              list =>
              {
                  _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
              },
              true); //  Include INACTIVE records

            _dataService.GetAllOperatorsFromTable(
              OperatorLookupTypeEnum.WashAreaOperator,
              list =>
              {
                  _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                  // The operator list is the only one tied to a command state, so re-query
                  // CanExecute now that it exists.
                  _selectOperatorCommand.RaiseCanExecuteChanged();
              },
              true); //  Include INACTIVE records
        }

        protected override void Search()
        {
            // Empty id lists become null before the base search reads the filter.
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The base creator calls back with the new filter. Times are cleared through the setters
        /// so Filter.TimeFrom/TimeTo are cleared too, and the start date defaults to the start of
        /// today.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWashAreaScopeCheckFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>  //  Call the base creator function to setup the filter
            {
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;

                callback(filter);
            });

            // Runs after the base call returns. It replaces any processing-site list with one
            // holding only the user's default site, so a new filter starts out limited to that
            // site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // Called last, after the default processing site has been set on the new filter.
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.WashAreaScopeCheckReportFilter;
        }

        /// <summary>
        /// A saved filter keeps no date range, only times. The dates are cleared and the time spans
        /// are turned into ticks fields for storage, and only then does the base save run.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            //  Clear date values from filter
            Filter.DateFrom = null;
            Filter.DateTo = null;

            //  Convert time span values to ticks suitable for saving
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// The loaded filter will carry null dates, because they were cleared at save. The current
        /// dates are parked in the time fields until UpdateFilterSettingsAfterLoad puts them back,
        /// so that method must run after this one.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            //  Keep the current date values from filter
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// The date range is put back first, through the setters, so the view is notified. Stored
        /// ticks then become time spans, and the spans become DateTime values for the pickers.
        /// Setting TimeFrom and TimeTo through their setters rewrites Filter.TimeFrom and
        /// Filter.TimeTo from those DateTime values, and replaces the dates parked in the fields.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            //  Restore date from and date to
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            //  UPDATE TICKS VALUES to time span
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            //  Convert Time span value to date for report filter display controls
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion    //  ReportFilterSearchViewModel Members
    }
}
