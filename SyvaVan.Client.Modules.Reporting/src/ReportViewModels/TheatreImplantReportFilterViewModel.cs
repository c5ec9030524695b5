/*
 * Backs the filter panel of the theatre implant report: its properties read and write the
 * ReportTheatreImplantFilterDTO the base class holds as Filter, raising change notifications for
 * the view. Operator, theatre group and theatre choices share one multi-select dialog: a show
 * method builds a ticked item list, ShowMultiSelect raises the interaction request, and on
 * confirmation HandleMultiSelectResponse routes the result by _selectedItemEnum into the matching
 * id list. The three lookup lists load asynchronously in InitViewData and stay null until then, so
 * the show methods and Search check for them first. Times are shown as DateTime values, held on
 * Filter as TimeSpans and saved as ticks; dates are dropped on save and carried across a load.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so the container creates it through the importing
    /// constructor and supplies the lookup service.
    /// </summary>
    [Export(typeof(ITheatreImplantReportFilterViewModel))]
    public sealed class TheatreImplantReportFilterViewModel : ReportFilterSearchViewModel<ReportTheatreImplantFilterDTO>, ITheatreImplantReportFilterViewModel
    {

        #region Private Members

        /// <summary>
        /// Source of the operator, theatre group and theatre lists requested in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Can execute only once _operatorList is set; SetOperatorFilter raises CanExecuteChanged
        /// after the load so bound controls re-query it.
        /// </summary>
        private DelegateCommand _selectOperatorCommand;

        private DelegateCommand _selectTheatreGroupCommand;

        private DelegateCommand _selectTheatreCommand;

        /// <summary>
        /// Each lookup list stays null until its asynchronous load returns, then holds the items
        /// sorted by Description; the show methods and Search test for that null.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;

        private IList<ForeignKeyItem> _theatreGroupList;

        private IList<ForeignKeyItem> _theatreList;

        /// <summary>
        /// Match modes offered for the pack and stock description filters, built once in
        /// InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// Records which dialog is open, set by each show method before raising, because all three
        /// dialogs share one request and one callback.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// The time properties keep the picker's DateTime here while Filter keeps the converted
        /// TimeSpan; during a load these fields also briefly hold the filter's dates, see
        /// CheckFilterSettingsBeforeLoad.
        /// </summary>
        private DateTime? _createTimeFrom;

        private DateTime? _createTimeTo;

        private DateTime? _signOffTimeFrom;

        private DateTime? _signOffTimeTo;

        private enum MultiSelectEnum
        {
            Operator,
            TheatreGroup,
            Theatre
        }

        #endregion

        [ImportingConstructor]
        public TheatreImplantReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            // Unlike the operator command, these have no CanExecute check, but they open no dialog
            // until the lists have loaded.
            _selectTheatreGroupCommand = new DelegateCommand(ShowTheatreGroup);
            _selectTheatreCommand = new DelegateCommand(ShowTheatre);

            // One request object serves all three dialogs; the view listens to it through
            // SelectedItemRequest.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Commands

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        public ICommand SelectTheatreGroupCommand
        {
            get { return _selectTheatreGroupCommand; }
        }

        public ICommand SelectTheatreCommand
        {
            get { return _selectTheatreCommand; }
        }

        #endregion

        #region Report ViewModel Properties

        public string Title
        {
            get { return "Theatre Implant Report Filter"; }
        }


        /// <summary>
        /// The date properties write straight through to Filter; the inequality check means setting
        /// the same value again raises no PropertyChanged.
        /// </summary>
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
        /// Setting a time updates this field and Filter's TimeSpan together so they stay in step;
        /// the comparison is on the whole DateTime, so a value with a different date part but the
        /// same clock time still counts as a change.
        /// </summary>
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

        public DateTime? SignOffDateFrom
        {
            get { return Filter.SignOffDateFrom; }
            set
            {
                if (Filter.SignOffDateFrom != value)
                {
                    Filter.SignOffDateFrom = value;
                    RaisePropertyChanged(() => SignOffDateFrom);
                }
            }
        }

        public DateTime? SignOffDateTo
        {
            get { return Filter.SignOffDateTo; }
            set
            {
                if (Filter.SignOffDateTo != value)
                {
                    Filter.SignOffDateTo = value;
                    RaisePropertyChanged(() => SignOffDateTo);
                }
            }
        }

        public DateTime? SignOffTimeFrom
        {
            get { return _signOffTimeFrom; }
            set
            {
                if (_signOffTimeFrom != value)
                {
                    _signOffTimeFrom = value;
                    Filter.SignOffTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => SignOffTimeFrom);
                }
            }
        }

        public DateTime? SignOffTimeTo
        {
            get { return _signOffTimeTo; }
            set
            {
                if (_signOffTimeTo != value)
                {
                    _signOffTimeTo = value;
                    Filter.SignOffTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => SignOffTimeTo);
                }
            }
        }

        public string PatientRef
        {
            get { return Filter.PatientRef; }
            set
            {
                if (Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }

        public string PackDescription
        {
            get { return Filter.PackDescription; }
            set
            {
                if (Filter.PackDescription != value)
                {
                    Filter.PackDescription = value;
                    RaisePropertyChanged(() => PackDescription);
                }
            }
        }

        /// <summary>
        /// Chosen from DescriptionFilterList and stored on Filter beside the pack description it
        /// applies to.
        /// </summary>
        public ReportFilterTypeEnum PackDescriptionFilterType
        {
            get { return Filter.PackDescriptionFilterType; }
            set
            {
                if (Filter.PackDescriptionFilterType != value)
                {
                    Filter.PackDescriptionFilterType = value;
                    RaisePropertyChanged(() => PackDescriptionFilterType);
                }
            }
        }

        public string PackUserCode
        {
            get { return Filter.PackUserCode; }
            set
            {
                if (Filter.PackUserCode != value)
                {
                    Filter.PackUserCode = value;
                    RaisePropertyChanged(() => PackUserCode);
                }
            }
        }

        public string PackGIAI
        {
            get { return Filter.PackGIAI; }
            set
            {
                if (Filter.PackGIAI != value)
                {
                    Filter.PackGIAI = value;
                    RaisePropertyChanged(() => PackGIAI);
                }
            }
        }

        public string PackCode
        {
            get { return Filter.PackCode; }
            set
            {
                if (Filter.PackCode != value)
                {
                    Filter.PackCode = value;
                    RaisePropertyChanged(() => PackCode);
                }
            }
        }

        public string StockDescription
        {
            get { return Filter.StockDescription; }
            set
            {
                if (Filter.StockDescription != value)
                {
                    Filter.StockDescription = value;
                    RaisePropertyChanged(() => StockDescription);
                }
            }
        }

        public ReportFilterTypeEnum StockDescriptionFilterType
        {
            get { return Filter.StockDescriptionFilterType; }
            set
            {
                if (Filter.StockDescriptionFilterType != value)
                {
                    Filter.StockDescriptionFilterType = value;
                    RaisePropertyChanged(() => StockDescriptionFilterType);
                }
            }
        }

        public string StockUserCode
        {
            get { return Filter.StockUserCode; }
            set
            {
                if (Filter.StockUserCode != value)
                {
                    Filter.StockUserCode = value;
                    RaisePropertyChanged(() => StockUserCode);
                }
            }
        }

        public string StockGIAI
        {
            get { return Filter.StockGIAI; }
            set
            {
                if (Filter.StockGIAI != value)
                {
                    Filter.StockGIAI = value;
                    RaisePropertyChanged(() => StockGIAI);
                }
            }
        }

        public string StockCode
        {
            get { return Filter.StockCode; }
            set
            {
                if (Filter.StockCode != value)
                {
                    Filter.StockCode = value;
                    RaisePropertyChanged(() => StockCode);
                }
            }
        }

        public string BatchNumber
        {
            get { return Filter.BatchNumber; }
            set
            {
                if (Filter.BatchNumber != value)
                {
                    Filter.BatchNumber = value;
                    RaisePropertyChanged(() => BatchNumber);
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

        /// <summary>
        /// The view's interaction trigger listens here; ShowMultiSelect raises through the concrete
        /// field because this interface type exposes no Raise method.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion

        /// <summary>
        /// Passes the item list as the dialog content and expects a list of the same type back in
        /// confirmation.Content, with IsSelected changed by the user; on cancel the callback leaves
        /// the filter untouched.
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
        /// Routes a confirmed result by _selectedItemEnum, so the value must still be the one set
        /// by the show method that opened this dialog.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.TheatreGroup:
                    UpdateTheatreGroupFilter(response);
                    break;
                case MultiSelectEnum.Theatre:
                    UpdateTheatreFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset false, turns each empty id or name list into null so an all-unticked
        /// selection leaves the same filter as no choice at all; for example TheatreIds = []
        /// becomes null while a list with one id stays. With fullReset true all four lists are
        /// nulled, and nothing happens while there is no filter.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset) 
        {
            if (Filter == null) return;

            if (fullReset)
            {
                Filter.OperatorIds = null;
                Filter.TheatreGroupIds = null;
                Filter.TheatreIds = null;
                Filter.TheatreOperatorNames = null;
            }
            else 
            {
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }

                if (Filter.TheatreGroupIds != null && Filter.TheatreGroupIds.Count == 0)
                {
                    Filter.TheatreGroupIds = null;
                }

                if (Filter.TheatreIds != null && Filter.TheatreIds.Count == 0)
                {
                    Filter.TheatreIds = null;
                }

                if (Filter.TheatreOperatorNames != null && Filter.TheatreOperatorNames.Count == 0)
                {
                    Filter.TheatreOperatorNames = null;
                }
            }
        }

        /// <summary>
        /// fieldId is the filter property name; operator ids and names are cleared together because
        /// SetOperatorFilter rebuilds the ids from the names. Each case raises its selected flag so
        /// the view updates, and any other fieldId is ignored.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    Filter.TheatreOperatorNames = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "TheatreGroupIds":
                    Filter.TheatreGroupIds = null;
                    RaisePropertyChanged(() => IsTheatreGroupSelected);
                    break;
                case "TheatreIds":
                    Filter.TheatreIds = null;
                    RaisePropertyChanged(() => IsTheatreSelected);
                    break;
            }
        }

        #region Operator

        /// <summary>
        /// CanExecute for the operator command; it keeps ShowOperator from iterating _operatorList
        /// before the lookup has returned.
        /// </summary>
        private bool ShowOperatorEnabled() 
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Builds a fresh item list each time. Unless inactive items are shown, an inactive
        /// operator appears only when already selected, so it can still be unticked: with A active,
        /// B inactive and selected, and C inactive and not selected, the dialog lists A and B, with
        /// B ticked.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            var operatorListModels = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (ForeignKeyItem model in _operatorList)
                {
                    operatorListModels.Add(new SelectedItemViewModel(model));
                }

            }
            else
            {
                foreach (ForeignKeyItem model in _operatorList)
                {
                    if (model.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(model.Id)))
                    {
                        operatorListModels.Add(new SelectedItemViewModel(model));
                    }
                }
            }

            // Ticks the items whose ids are already on the filter, so the dialog opens showing the
            // current selection.
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var op in operatorListModels.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    op.IsSelected = true;
                }
            }

            ShowMultiSelect(operatorListModels, "Select Operator");
        }

        /// <summary>
        /// Ids and names come from the same selected items in list order, keeping the two lists
        /// paired; an empty selection stores empty lists, which Search later turns into null.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                Filter.TheatreOperatorNames = response.Where(x => x.IsSelected).Select(x => x.Description).ToList();

                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        /// <summary>
        /// True only for a non-empty id list; null and empty both read as not selected.
        /// </summary>
        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion

        #region Theatre Group

        private void ShowTheatreGroup()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_theatreGroupList == null)
            {
                return;
            }
            // Same flow as ShowOperator: record the dialog kind, list active or already selected
            // groups, tick the current ones, then raise.
            _selectedItemEnum = MultiSelectEnum.TheatreGroup;

            var theatreGroupListModels = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (ForeignKeyItem model in _theatreGroupList)
                {
                    theatreGroupListModels.Add(new SelectedItemViewModel(model));
                }
            }
            else
            {
                foreach (ForeignKeyItem model in _theatreGroupList)
                {
                    if (model.IsActive || (Filter != null && Filter.TheatreGroupIds != null && Filter.TheatreGroupIds.Contains(model.Id)))
                    {
                        theatreGroupListModels.Add(new SelectedItemViewModel(model));
                    }
                }
            }

            if (Filter != null && Filter.TheatreGroupIds != null)
            {
                foreach (var op in theatreGroupListModels.Where(x => Filter.TheatreGroupIds.Contains(x.Id)))
                {
                    op.IsSelected = true;
                }
            }

            ShowMultiSelect(theatreGroupListModels, "Select Theatre Group");
        }

        /// <summary>
        /// A null response changes nothing; unticking every group stores an empty list, which reads
        /// as not selected.
        /// </summary>
        private void UpdateTheatreGroupFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreGroupIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsTheatreGroupSelected);
            }
        }

        public bool IsTheatreGroupSelected
        {
            get { return Filter.TheatreGroupIds != null && Filter.TheatreGroupIds.Count > 0; }
        }

        #endregion

        #region Theatre

        /// <summary>
        /// Returns early while _theatreList is null, then mirrors ShowTheatreGroup for theatres.
        /// </summary>
        private void ShowTheatre()
        {
            if (_theatreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Theatre;

            var theatreListModels = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (ForeignKeyItem model in _theatreList)
                {
                    theatreListModels.Add(new SelectedItemViewModel(model));
                }
            }
            else
            {
                foreach (ForeignKeyItem model in _theatreList)
                {
                    if (model.IsActive || (Filter != null && Filter.TheatreIds != null && Filter.TheatreIds.Contains(model.Id)))
                    {
                        theatreListModels.Add(new SelectedItemViewModel(model));
                    }
                }
            }

            if (Filter != null && Filter.TheatreIds != null)
            {
                foreach (var op in theatreListModels.Where(x => Filter.TheatreIds.Contains(x.Id)))
                {
                    op.IsSelected = true;
                }
            }

            ShowMultiSelect(theatreListModels, "Select Theatre");
        }

        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        public bool IsTheatreSelected
        {
            get { return Filter.TheatreIds != null && Filter.TheatreIds.Count > 0; }
        }

        /// <summary>
        /// When the user picked neither a theatre nor a group and the workstation has a report
        /// group, restricts the search to every theatre in _theatreList, which InitViewData
        /// requested with that same group id.
        /// </summary>
        private void CheckForReportGroupFiltering()
        {
            if (!IsTheatreSelected && !IsTheatreGroupSelected)
            {
                if (AuthorizationService.WorkstationTheatreReportGroupId != null)
                {
                    // This relies on _theatreList having been loaded by InitViewData; Search
                    // does not get here before the asynchronous load has finished.
                    Filter.TheatreIds = _theatreList.Select(x => x.Id).ToList();
                }
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Sorts the operators by Description, then, if the filter already carries both operator
        /// ids and names, rebuilds OperatorIds from the names: each operator whose Description
        /// equals a stored name is added, so two operators sharing a description both come back,
        /// names without a match add nothing, and an operator with a null Description never
        /// matches.
        /// </summary>
        private void SetOperatorFilter(IList<ForeignKeyItem> operatorList) 
        {
            //order the list
            _operatorList = new List<ForeignKeyItem>(operatorList.OrderBy(x => x.Description));

            if (Filter != null && Filter.OperatorIds != null && Filter.TheatreOperatorNames != null)
            {
                Filter.OperatorIds = new List<Guid>();

                foreach (var op in _operatorList)
                {
                    if (Filter.TheatreOperatorNames.FirstOrDefault(x => x == op.Description) != null)
                    {
                        Filter.OperatorIds.Add(op.Id);
                    }
                }
            }

            // The operator command's CanExecute depends on _operatorList, which has only now
            // become non-null.
            _selectOperatorCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs the base setup, then hands each TimeSpan on Filter to its time property through a
        /// callback, whose setter rewrites Filter's TimeSpan when the value changes. It builds the
        /// match modes and starts three lookups whose callbacks fill the lists later; nothing here
        /// waits for them.
        /// </summary>
        protected override void InitViewData()
        {                        
            base.InitViewData();

            //set the model date filters
            ConvertFilterTimeSpanToDate(Filter.CreateTimeFrom, value => CreateTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.CreateTimeTo, value => CreateTimeTo = value);
            ConvertFilterTimeSpanToDate(Filter.SignOffTimeFrom, value => SignOffTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.SignOffTimeTo, value => SignOffTimeTo = value);

            //set the view filters
            if (_descriptionFilterList == null)
            {
                // Guarded by the null check, so later InitViewData calls keep the existing list
                // and any binding to it.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            //theatre group list
            _dataService.GetAllTheatreGroups((list) =>
            {                
                // Replaces the list in the callback, sorted by Description; groups and theatres
                // are both requested with the workstation's report group id.
                _theatreGroupList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true, AuthorizationService.WorkstationTheatreReportGroupId);

            //theatre list
            _dataService.GetAllTheatres((list) =>
            {
                _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true, AuthorizationService.WorkstationTheatreReportGroupId);

            //search operators
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.ImplantsTheatreSurgeons, list =>
            {
                // SetOperatorFilter both stores the list and reconciles the selected ids, so
                // operator state is consistent only after this callback has run.
                SetOperatorFilter(list);
            }, true);
        }

        /// <summary>
        /// Empty selections are nulled first, so the checks below see them as no selection and
        /// base.Search receives null lists.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            // A search that falls back to the report group's theatres does not run until they
            // have arrived.
            if (!IsTheatreSelected && !IsTheatreGroupSelected && AuthorizationService.WorkstationTheatreReportGroupId != null && _theatreList == null)
            {
                return;
            }
            // Fills TheatreIds from the report group where needed before base.Search runs.
            CheckForReportGroupFiltering();
            base.Search();
        }

        /// <summary>
        /// Clears the time pickers and sets the sign-off start date to today on the filter built by
        /// the base, then hands it on; the saved-filter choice is reset once the base call returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportTheatreImplantFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {                
                //clear date filters
                CreateTimeFrom = null;
                CreateTimeTo = null;
                SignOffTimeFrom = null;
                SignOffTimeTo = null;

                //set default sign off dates
                filter.SignOffDateFrom = DateTime.Today;

                callback(filter);
            });            

            //reset the saved filter
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.TheatreImplantFilter;
        }

        /// <summary>
        /// Saved settings keep no dates, only times, and each TimeSpan is stored as a tick count
        /// that UpdateFilterSettingsAfterLoad turns back. The base save runs last, so it sees these
        /// changes.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            //clear unwanted filter dates
            Filter.CreateDateFrom = null;
            Filter.CreateDateTo = null;
            Filter.SignOffDateFrom = null;
            Filter.SignOffDateTo = null;

            //convert filter dates to store
            Filter.CreateTimeFromTicks = ConvertTimeSpanToTicks(Filter.CreateTimeFrom);
            Filter.CreateTimeToTicks = ConvertTimeSpanToTicks(Filter.CreateTimeTo);
            Filter.SignOffTimeFromTicks = ConvertTimeSpanToTicks(Filter.SignOffTimeFrom);
            Filter.SignOffTimeToTicks = ConvertTimeSpanToTicks(Filter.SignOffTimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Copies Filter's four dates into the time backing fields, borrowing them as scratch, so
        /// UpdateFilterSettingsAfterLoad can write them back as dates; settings saved through
        /// AmendFilterSettingsBeforeSave hold no dates of their own.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            //store view filter dates
            _createTimeFrom = Filter.CreateDateFrom;
            _createTimeTo = Filter.CreateDateTo;
            _signOffTimeFrom = Filter.SignOffDateFrom;
            _signOffTimeTo = Filter.SignOffDateTo;
            
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Restores the borrowed dates first, before the time setters below overwrite those fields;
        /// reversing the order would lose the dates. Times are then rebuilt from ticks into Filter
        /// and mirrored into the view properties.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            //set the view filter dates
            CreateDateFrom = _createTimeFrom;
            CreateDateTo = _createTimeTo;
            SignOffDateFrom = _signOffTimeFrom;
            SignOffDateTo = _signOffTimeTo;

            //convert filter dates from ticks
            Filter.CreateTimeFrom = ConvertTicksToTimeSpan(Filter.CreateTimeFromTicks);
            Filter.CreateTimeTo = ConvertTicksToTimeSpan(Filter.CreateTimeToTicks);
            // A setter raises nothing if the converted time equals the date still held in its
            // field, but Filter's TimeSpan was already set just above.
            CreateTimeFrom = ConvertTimeSpanToDate(Filter.CreateTimeFrom);
            CreateTimeTo = ConvertTimeSpanToDate(Filter.CreateTimeTo);

            //convert filter dates from ticks
            Filter.SignOffTimeFrom = ConvertTicksToTimeSpan(Filter.SignOffTimeFromTicks);
            Filter.SignOffTimeTo = ConvertTicksToTimeSpan(Filter.SignOffTimeToTicks);
            SignOffTimeFrom = ConvertTimeSpanToDate(Filter.SignOffTimeFrom);
            SignOffTimeTo = ConvertTimeSpanToDate(Filter.SignOffTimeTo);

            // The base update runs only once the dates and times are back in place.
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

    }
}
