/*
 * Backs the filter screen of the wash-area returns patient-reference report by exposing the
 * report's filter object as bindable properties and multi-select commands. Most setters write
 * straight into Filter and raise a change notice only when the value differs. The time pickers and
 * the four patient-ref status checkboxes keep their own fields, which are copied into Filter when
 * set or just before a search or save. InitViewData loads the transfer-point, processing-site and
 * operator lookups asynchronously, and each Select command builds checkable items from them and
 * raises SelectedItemRequest. A confirmed reply is routed by _selectedItemEnum to the matching
 * Update method, which replaces that id list on Filter. Saving clears the date range and stores
 * the time bounds as ticks; loading rebuilds them while keeping the current date range.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

#endregion

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported under its interface, so consumers get it through
    /// IWashAreaReturnsPatientReportFilterViewModel and the container supplies the lookup service
    /// through the importing constructor.
    /// </summary>
    [Export(typeof (IWashAreaReturnsPatientReportFilterViewModel))]
    public sealed class WashAreaReturnsPatientReportFilterViewModel
            : ReportFilterSearchViewModel<ReportWashAreaReturnsPatientFilterDTO>,
              IWashAreaReturnsPatientReportFilterViewModel
    {
        #region Fields

        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;

        /// <summary>
        /// Records which of the three dialogs was opened last. The single confirmation callback in
        /// ShowMultiSelect reads it to decide which id list the reply updates, so it must be set
        /// before ShowMultiSelect is called.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Raised to ask the view to show the multi-select dialog; bindings reach it through
        /// SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup lists sorted by Description. Each stays null until its data-service callback,
        /// started in InitViewData, has run, and that null is what the Show methods and
        /// ShowOperatorEnabled test.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<ForeignKeyItem> _operatorList;

        /// <summary>
        /// Match modes offered for DescriptionFilterType; filled once in InitViewData and kept on
        /// later calls.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Full DateTime values bound to the time pickers, while Filter holds only the TimeSpan
        /// made from them. During a load these fields also briefly hold the date range; see
        /// CheckFilterSettingsBeforeLoad.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        /// <summary>
        /// Checkbox states for the patient-ref statuses. Their setters do not touch Filter; the
        /// values reach Filter.PatientRefStatusList only through SetPatientRefStatusList or
        /// GetPatientRefStatusList.
        /// </summary>
        private bool _isIncludePatientRef;
        private bool _isIncludePatientRefTheatre;
        private bool _isIncludeNotUsedOnPatient;
        private bool _isIncludeNotRecorded;

        #endregion

        #region constructor

        /// <summary>
        /// Receives the lookup service. The operator command gets a can-execute check because its
        /// list arrives later, whereas the other two commands guard with an early return inside
        /// their Show methods.
        /// </summary>
        [ImportingConstructor]
        public WashAreaReturnsPatientReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region public properties and commands

        public ICommand SelectTransferPointCommand
        {
            get {return _selectTransferPointCommand;}
        }

        public ICommand SelectProcessingSiteCommand
        {
            get {return _selectProcessingSiteCommand;}
        }

        public ICommand SelectOperatorCommand
        {
            get {return _selectOperatorCommand;}
        }

        #endregion

        #region ReportFilterViewModel members

        public string Title
        {
            get {return "Wash Area Returns Patient Ref History Report Filter";}
        }

        /// <summary>
        /// The date range lives directly on Filter. Because of the equality check, setting the same
        /// value again raises no PropertyChanged.
        /// </summary>
        public DateTime? DateFrom
        {
            get {return Filter.DateFrom;}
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
            get {return Filter.DateTo;}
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
        /// Updates both the picker value and Filter.TimeFrom, which gets ConvertDateToTimeSpan of
        /// the new value. The two therefore stay in step only while changes go through this setter.
        /// </summary>
        public DateTime? TimeFrom
        {
            get {return _timeFrom;}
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

        public DateTime? TimeTo
        {
            get {return _timeTo;}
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

        public string Description
        {
            get {return Filter.Description;}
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
            get {return Filter.DescriptionFilterType;}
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
            get {return Filter.UniqueCode;}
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
            get {return Filter.UserCode;}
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
            get {return Filter.GIAI;}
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
        /// Bound as PatientID but read from and written to Filter.PatientRef.
        /// </summary>
        public string PatientID
        {
            get {return Filter.PatientRef;}
            set
            {
                if (Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientID);
                }
            }
        }

        /// <summary>
        /// Changing a checkbox only updates the field. The status list on Filter is rebuilt from
        /// these fields when a search runs or a filter is saved.
        /// </summary>
        public bool IsIncludePatientRef
        {
            get {return _isIncludePatientRef;}
            set
            {
                if (_isIncludePatientRef != value)
                {
                    _isIncludePatientRef = value;
                    RaisePropertyChanged(() => IsIncludePatientRef);
                }
            }
        }

        public bool IsIncludePatientRefTheatre
        {
            get {return _isIncludePatientRefTheatre;}
            set
            {
                if (_isIncludePatientRefTheatre != value)
                {
                    _isIncludePatientRefTheatre = value;
                    RaisePropertyChanged(() => IsIncludePatientRefTheatre);
                }
            }
        }

        public bool IsIncludeNotUsedOnPatient
        {
            get {return _isIncludeNotUsedOnPatient;}
            set
            {
                if (_isIncludeNotUsedOnPatient != value)
                {
                    _isIncludeNotUsedOnPatient = value;
                    RaisePropertyChanged(() => IsIncludeNotUsedOnPatient);
                }
            }
        }

        public bool IsIncludeNotRecorded
        {
            get {return _isIncludeNotRecorded;}
            set
            {
                if (_isIncludeNotRecorded != value)
                {
                    _isIncludeNotRecorded = value;
                    RaisePropertyChanged(() => IsIncludeNotRecorded);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get {return _descriptionFilterList;}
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
            get {return _selectedItemRequest;}
        }

        /// <summary>
        /// Shows the dialog with the given items and title. On confirmation the dialog's Content is
        /// cast back to the item list and passed to HandleMultiSelectResponse; a cancelled dialog
        /// changes nothing.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content},
                                       confirmation =>
                                       {
                                           if (confirmation.Confirmed)
                                           {
                                               HandleMultiSelectResponse(
                                                   (List<SelectedItemViewModel>)confirmation.Content);
                                           }
                                       }
                    );
        }

        /// <summary>
        /// Dispatches on _selectedItemEnum, which the Show method set just before raising the
        /// request. Any other value is ignored.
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

                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Tidies the id lists on Filter and does nothing if Filter is null. With fullReset,
        /// transfer points and operators become null and processing sites become a list holding
        /// only the user's default site location. Otherwise each list that is non-null but empty
        /// becomes null. For example, an operator dialog confirmed with nothing ticked leaves
        /// OperatorIds empty until Search turns it into null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null) return;

            if (fullReset)
            {
                Filter.ReturnTransferPointIds = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
                if (Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Count == 0)
                    Filter.ReturnTransferPointIds = null;

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                    Filter.ProcessingSiteIds = null;

                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                    Filter.OperatorIds = null;
            }
        }

        /// <summary>
        /// Clears one multi-selection, found by the bare Filter property name that nameof yields
        /// (for example "OperatorIds"), then refreshes the matching selected flag. Unknown names
        /// are ignored.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            if (fieldId == nameof(Filter.ReturnTransferPointIds))
            {
                Filter.ReturnTransferPointIds = null;
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
            else if (fieldId == nameof(Filter.ProcessingSiteIds))
            {
                Filter.ProcessingSiteIds = null;
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
            else if (fieldId == nameof(Filter.OperatorIds))
            {
                Filter.OperatorIds = null;
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        #endregion

        #region TransferPoint

        /// <summary>
        /// Builds the transfer-point dialog. Unless IsShowInactive is set, inactive points are left
        /// out, except those already on Filter, so a selected point that is now inactive still
        /// appears and can be unticked.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Set before the dialog is raised so the shared callback knows this reply is for
            // transfer points.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            var itemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.ReturnTransferPointIds != null &&
                         Filter.ReturnTransferPointIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            // Pre-ticks the items already on Filter, so the dialog reopens showing the current
            // selection.
            if (Filter != null && Filter.ReturnTransferPointIds != null)
            {
                foreach (
                    var item in
                        itemList.Where(x => Filter.ReturnTransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the selection with the ids of ticked items, in dialog order, and ignores a null
        /// reply. Unticking everything yields an empty list rather than null until Search or
        /// ClearMultiSelection changes it.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ReturnTransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only when at least one transfer point is chosen; an empty list counts as none.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get {return Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Count > 0;}
        }

        #endregion

        #region ProcessingSite

        /// <summary>
        /// Follows the same pattern as ShowTransferPoint, applied to processing sites and
        /// Filter.ProcessingSiteIds.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            var itemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.ProcessingSiteIds != null &&
                         Filter.ProcessingSiteIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (
                    var item in
                        itemList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Processing Site");
        }

        /// <summary>
        /// Mirrors UpdateTransferPointFilter for processing sites, so an all-unticked reply also
        /// leaves an empty list.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get {return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;}
        }

        #endregion

        #region Operator

        /// <summary>
        /// CanExecute for SelectOperatorCommand: false until the operator lookup callback has
        /// stored its list and raised RaiseCanExecuteChanged.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Requires _operatorList to be loaded. It has no null check of its own and relies on
        /// ShowOperatorEnabled gating the command; otherwise it filters and pre-ticks exactly as
        /// the transfer-point version does.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            var itemList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _operatorList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.OperatorIds != null &&
                         Filter.OperatorIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (
                    var item in
                        itemList.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Operator");
        }

        /// <summary>
        /// Mirrors UpdateTransferPointFilter for operators.
        /// </summary>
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
            get {return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0;}
        }

        #endregion

        #region Status

        /// <summary>
        /// Rebuilds Filter.PatientRefStatusList from the four checkbox fields in a fixed order.
        /// With no box ticked the list is empty rather than null. GetPatientRefStatusList later
        /// reads an empty list as "none" but null as "all".
        /// </summary>
        private void SetPatientRefStatusList()
        {
            if (Filter == null) return;

            Filter.PatientRefStatusList = new List<PatientRefStatusEnum>();

            if (_isIncludePatientRef)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.PatientRef);

            if (_isIncludePatientRefTheatre)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.PatientRefTheatre);

            if (_isIncludeNotUsedOnPatient)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.NotUsedOnPatient);

            if (_isIncludeNotRecorded)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.NotRecorded);
        }

        /// <summary>
        /// Syncs the checkboxes from Filter.PatientRefStatusList, then rewrites that list from
        /// them. A null list means every status is included, so all four boxes are ticked;
        /// otherwise all are cleared and only the listed ones set. For example, [NotRecorded,
        /// PatientRef, PatientRef] ticks two boxes and comes back as [PatientRef, NotRecorded].
        /// Setting properties rather than fields raises change notices for the view.
        /// </summary>
        private void GetPatientRefStatusList()
        {
            if (Filter == null) return;

            if (Filter != null && Filter.PatientRefStatusList == null)
            {
                IsIncludePatientRef = true;
                IsIncludePatientRefTheatre = true;
                IsIncludeNotUsedOnPatient = true;
                IsIncludeNotRecorded = true;
            }
            else
            {
                IsIncludePatientRef = false;
                IsIncludePatientRefTheatre = false;
                IsIncludeNotUsedOnPatient = false;
                IsIncludeNotRecorded = false;

                foreach (var item in Filter.PatientRefStatusList)
                {
                    switch (item)
                    {
                        case PatientRefStatusEnum.PatientRef:
                            IsIncludePatientRef = true;
                            break;

                        case PatientRefStatusEnum.PatientRefTheatre:
                            IsIncludePatientRefTheatre = true;
                            break;

                        case PatientRefStatusEnum.NotUsedOnPatient:
                            IsIncludeNotUsedOnPatient = true;
                            break;

                        case PatientRefStatusEnum.NotRecorded:
                            IsIncludeNotRecorded = true;
                            break;
                    }
                }
            }

            // From here on the list is non-null and matches the checkboxes, so a later null check
            // no longer means "all".
            Filter.PatientRefStatusList = new List<PatientRefStatusEnum>();

            if (_isIncludePatientRef)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.PatientRef);

            if (_isIncludePatientRefTheatre)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.PatientRefTheatre);

            if (_isIncludeNotUsedOnPatient)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.NotUsedOnPatient);

            if (_isIncludeNotRecorded)
                Filter.PatientRefStatusList.Add(PatientRefStatusEnum.NotRecorded);
        }

        #endregion

        #region overrides

        /// <summary>
        /// Runs after the base has prepared Filter. It converts the stored TimeSpans into picker
        /// values and fills the description match choices once. It then starts three asynchronous
        /// lookups whose callbacks only store sorted lists, so a dialog opened before they finish
        /// shows nothing. Finally it syncs the status checkboxes from Filter.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Passes the setters as callbacks, so the pickers and Filter.TimeFrom/TimeTo are
            // updated through the normal property path.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            _dataService.GetAllTransferPoints(list =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllProcessingSiteLocations(list =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // Operators are limited to those with tracking history in the WashedProcessed or
            // Rewashed statuses.
            var statusEnumList = new List<TrackedEntityStatusEnum>();
            statusEnumList.Add(TrackedEntityStatusEnum.WashedProcessed);
            statusEnumList.Add(TrackedEntityStatusEnum.Rewashed);
            _dataService.GetAllTrackingHistoryOperatorsByStatus(statusEnumList, list =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Only the operator command has a can-execute check, so it alone needs
                // re-evaluating once its list exists.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            GetPatientRefStatusList();
        }

        /// <summary>
        /// Order matters: the status list and the empty-to-null cleanup are applied to Filter
        /// before the base search reads it.
        /// </summary>
        protected override void Search()
        {
            SetPatientRefStatusList();
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The callback passed to the base sets the picker and checkbox defaults and a DateFrom of
        /// today before handing the filter on. After the base call returns, processing sites are
        /// set to just the user's default site location, the selected flag is refreshed, and
        /// ResetSavedFilter is called.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsPatientFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                TimeFrom = null;
                TimeTo = null;
                IsIncludeNotRecorded = true;
                IsIncludeNotUsedOnPatient = true;
                IsIncludePatientRef = true;
                IsIncludePatientRefTheatre = true;
                // A new default filter starts from the start of today, with no time-of-day
                // bounds and all patient-ref statuses included.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies this report's filter type to the base class.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ReportWashAreaReturnsPatientFilterDTO;
        }

        /// <summary>
        /// Prepares Filter for saving. The status list is rebuilt from the checkboxes, and the date
        /// range is nulled on the live Filter before the base runs. The TimeSpans are copied into
        /// the tick fields through ConvertTimeSpanToTicks.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            SetPatientRefStatusList();
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Keeps the current date range across a load. It is parked in _timeFrom/_timeTo before the
        /// base load and put back by UpdateFilterSettingsAfterLoad, so here the time fields serve
        /// only as temporary holders.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Restores the parked date range first, because the following lines overwrite
        /// _timeFrom/_timeTo with the loaded times. The loaded ticks become TimeSpans on Filter and
        /// then picker values. The status checkboxes are synced from the loaded list before the
        /// base finishes the load.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            GetPatientRefStatusList();
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

        #region nested types

        /// <summary>
        /// Tags which multi-select dialog is open; the values are used only within this class.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint = 0,
            ProcessingSite = 1,
            Operator = 2
        }

        #endregion
    }
}
