/*
 * Holds the editable filter for the item concession history report. Each filter field is a
 * bindable property that writes straight into the base class's Filter DTO and raises change
 * notification only on a real change. Processing sites and operators are picked through one shared
 * multi-select interaction request. A Show method builds the choice list, pre-checks the current
 * ids and records which list is open, and the confirmed response is routed back into the matching
 * id list. Both lookup lists load asynchronously in InitViewData, and the save and load hooks
 * carry times as ticks while keeping the current dates across a load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so consumers resolve it through
    /// IPackConcessionReportFilterViewModel and the ILookupsDataService dependency is injected by
    /// the importing constructor.
    /// </summary>
    [Export(typeof(IPackConcessionReportFilterViewModel))]
    public sealed class PackConcessionReportFilterViewModel : ReportFilterSearchViewModel<ReportPackConcessionFilterDTO>, IPackConcessionReportFilterViewModel
    {
        #region MultiSelectEnum

        /// <summary>
        /// Records which lookup the shared multi-select dialog was opened for, so one response
        /// handler can route the result.
        /// </summary>
        private enum MultiSelectEnum
        {
            ProcessingSite,
            Operator
        }

        #endregion

        #region Fields (4)

        /// <summary>
        /// Source of the processing site and operator lookups requested in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// The processing site command has no can-execute check, while the operator command is
        /// gated on its list having loaded.
        /// </summary>
        private DelegateCommand _selectProcessingSiteCommand, _selectOperatorCommand;

        /// <summary>
        /// Set by ShowProcessingSite or ShowOperator just before the dialog is raised and read by
        /// HandleMultiSelectResponse when it closes, so it must be assigned before every Raise.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// A single request object serves both dialogs; the view listens to it through
        /// SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Both stay null until their asynchronous loads in InitViewData complete, and the null
        /// state is what blocks the dialogs from opening early.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList, _processingSiteList;

        #endregion

        #region Constructors (1)

        [ImportingConstructor]
        public PackConcessionReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // ShowOperatorEnabled makes the operator button disabled until _operatorList is
            // loaded; the load callback calls RaiseCanExecuteChanged to re-evaluate it.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Properties (39)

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
            get { return "Item Concession History Report Filter"; }
        }

        /// <summary>
        /// Like the other pass-through properties below, this writes to Filter and raises change
        /// notification only when the value differs, so rebinding an equal value fires nothing.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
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
            get
            {
                return Filter.DateTo;
            }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// The view binds a DateTime, while Filter holds only the TimeSpan derived by
        /// ConvertDateToTimeSpan; the full DateTime is kept in _timeFrom so the getter can return
        /// what was set.
        /// </summary>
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
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        private DateTime? _timeFrom;

        /// <summary>
        /// Mirrors TimeFrom: the DateTime is kept in _timeTo and Filter.TimeTo receives the
        /// converted TimeSpan.
        /// </summary>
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
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        private DateTime? _timeTo;

        public string Description
        {
            get
            {
                return Filter.Description;
            }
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
            get
            {
                return Filter.UniqueCode;
            }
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
            get
            {
                return Filter.UserCode;
            }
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
            get
            {
                return Filter.GIAI;
            }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        public bool? IsActiveConcession
        {
            get
            {
                return Filter.IsActive;
            }
            set
            {
                if (Filter.IsActive != value)
                {
                    Filter.IsActive = value;
                    RaisePropertyChanged(() => IsActiveConcession);
                }
            }
        }

        public bool? IsLockOnExpiry
        {
            get
            {
                return Filter.IsLockOnExpiry;
            }
            set
            {
                if (Filter.IsLockOnExpiry != value)
                {
                    Filter.IsLockOnExpiry = value;
                    RaisePropertyChanged(() => IsLockOnExpiry);
                }
            }
        }

        public DateTime? ConcessionExpiryDate
        {
            get
            {
                return Filter.ConcessionExpiryDate;
            }
            set
            {
                if (Filter.ConcessionExpiryDate != value)
                {
                    Filter.ConcessionExpiryDate = value;
                    RaisePropertyChanged(() => ConcessionExpiryDate);
                }
            }
        }

        public ReportNumericFilterTypeEnum ConcessionExpiryFilterType
        {
            get
            {
                return Filter.ConcessionExpiryFilterType;
            }
            set
            {
                if (Filter.ConcessionExpiryFilterType != value)
                {
                    Filter.ConcessionExpiryFilterType = value;
                    RaisePropertyChanged(() => ConcessionExpiryFilterType);
                }
            }
        }


        public PackConcessionProcessEnum? Process
        {
            get
            {
                return Filter.Process;
            }
            set
            {
                if (Filter.Process != value)
                {
                    Filter.Process = value;
                    RaisePropertyChanged(() => Process);
                }
            }
        }

        /// <summary>
        /// Options for DescriptionFilterType, filled once in InitViewData with Starts, Contains and
        /// Ends.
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

        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The callback casts the returned Content back to List&lt;SelectedItemViewModel&gt;, so
        /// the dialog must hand back that list type. An unconfirmed dialog leaves the filter
        /// untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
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
        /// Dispatches on the value recorded by the Show method that opened the dialog. There is no
        /// default case, so any other value drops the response.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;

            }
        }

        /// <summary>
        /// With reset true, sites go back to just the user's default site and operators are
        /// cleared. With false, an empty list is turned into null, so a search never carries an
        /// empty id list. Nothing happens while Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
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
        /// The fieldId strings match the DTO list property names. Clearing sets the list to null
        /// and refreshes the matching Is...Selected flag, and an unknown id does nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
              }
        }

        private void ShowProcessingSite()
        {
            // The list arrives asynchronously from InitViewData; until then no dialog is opened.
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> listForeignKey = new List<SelectedItemViewModel>();

            // With inactive items shown, every site is offered. Otherwise inactive sites appear
            // only when already selected, so a saved choice stays visible and can be unchecked.
            // Example: A active, B inactive and selected, C inactive gives A and B, with B
            // checked.
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    listForeignKey.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        listForeignKey.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-checks the entries whose ids are already in the filter, so the dialog opens
            // showing the current selection.
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel item in listForeignKey.Where(
                                                x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(listForeignKey, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {

            if (response != null)
            {
                // Replaces the whole id list with the checked ids. Unchecking everything leaves an
                // empty list, which reads as no selection and becomes null on Search. A null
                // response is ignored.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Null and empty both read as nothing selected; at least one id makes this true.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get
            {
                return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;
            }
        }

        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Has no null check on _operatorList of its own and relies on SelectOperatorCommand's
        /// can-execute, which stays false until the list arrives. Inactive handling and
        /// pre-checking follow ShowProcessingSite.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> listForeignKey = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    listForeignKey.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        listForeignKey.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel item in listForeignKey.Where(
                                                x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(listForeignKey, "Select Operator");
        }


        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {

            if (response != null)
            {
                // Same replace-with-checked rule as the processing site list; Search turns an
                // empty result into null.
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get
            {
                return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0;
            }
        }

        #endregion

        #region Methods (15)

        /// <summary>
        /// The base setup runs first so Filter exists before its stored TimeSpans are read back.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The setter lambdas go through the properties, so _timeFrom/_timeTo, the Filter
            // TimeSpans and change notification all update together.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Filled only on the first initialisation; later calls keep the existing collection.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Starts);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Ends);
            }

            // The processing site list is loaded without enabling a command, unlike the operator
            // list, but ShowProcessingSite opens no dialog until the load has finished.
            _dataService.GetAllProcessingSiteLocations(list =>
            {
                // Sorted by Description so the dialog lists sites alphabetically.
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Should never be null so doesn't require a callback to ensure data is loaded before creating default filter as used in related reports.
            }, true); 
            
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.CSSD, list =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Re-evaluates ShowOperatorEnabled now that the list is set, enabling the operator
                // button.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        /// <summary>
        /// Empty id lists are normalised to null before the base search runs, so the request sees
        /// either ids or no filter.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportPackConcessionFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // Times are cleared through the properties so the backing fields and the Filter
                // TimeSpans both reset; the date range starts at the start of today.
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;

                callback(filter);
            });

            // The default processing site selection is written to Filter after the base call
            // returns rather than inside the callback, followed by a refresh of
            // IsProcessingSiteSelected.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ReportPackConcessionFilter;
        }

        /// <summary>
        /// The saved copy carries no date range, and the TimeSpans are stored as tick fields that
        /// UpdateFilterSettingsAfterLoad converts back.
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
        /// The time backing fields briefly hold the dates in place before the base load, so
        /// UpdateFilterSettingsAfterLoad can put those dates back afterwards.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// The dates come back first, before _timeFrom and _timeTo are overwritten by the loaded
        /// times. The tick fields are converted to TimeSpans, then to DateTimes through the
        /// properties so the view refreshes.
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

        #endregion
    }
}
