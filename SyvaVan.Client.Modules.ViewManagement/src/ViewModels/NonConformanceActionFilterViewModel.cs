/*
 * A filter editor for non-conformance action searches: most properties read and write a field of
 * the NonConformancePackFilterDTO held by the base class as Filter, and raise change notification
 * only when the value really changes. Six fields that can hold several Ids share one dialog path.
 * A Show method builds SelectedItemViewModel rows, records which field is being edited in
 * _selectedItemEnum and raises _selectedItemRequest. On confirmation, HandleMultiSelectResponse
 * passes the ticked Ids to the matching Update method, which writes them to Filter. InitViewData
 * builds the fixed option lists and asks ILookupsDataService for each lookup list. Search turns
 * empty Id lists into null before the base search runs.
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
using SyvaVan.Client.Modules.ViewManagement.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The MEF export under the interface lets the view model be imported by that interface, and
    /// KeepAlive = false makes Prism drop the instance from its region when it is deactivated, so a
    /// fresh instance and fresh lookups are built the next time it is shown.
    /// </summary>
    [Export(typeof(INonConformanceActionFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class NonConformanceActionFilterViewModel :
        EditFilterSearchViewModel<NonConformancePackFilterDTO>, INonConformanceActionFilterViewModel
    {
        #region Private member variables

        /// <summary>
        /// Records which of the six dialogs is open. ShowMultiSelect has one shared callback, and
        /// that callback uses this value to choose the Filter field that receives the ticked Ids.
        /// </summary>
        private enum MultiSelectEnum
        {
            Module,
            Theatre,
            PatientImpact,
            AccountableOperator,
            ActionStatus,
            DefaultTransferPoint
        }

        /// <summary>
        /// Each command is created once in the constructor and exposed through a get-only ICommand
        /// property. None is given a CanExecute delegate, so each can always run; the Show methods
        /// return early instead while their source list is still null.
        /// </summary>
        private readonly DelegateCommand _selectModuleCommand;
        private readonly DelegateCommand _selectActionStatusCommand;
        private readonly DelegateCommand _selectTransferPointCommand;
        private readonly DelegateCommand _selectTheatreCommand;
        private readonly DelegateCommand _clearSiteLocationCommand;
        private readonly DelegateCommand _selectNonConformancePatientImpactCommand;
        private readonly DelegateCommand _selectNonConformanceAccountableOperatorCommand;
        /// <summary>
        /// Set by each Show method just before the dialog is raised. Only one value is stored, so a
        /// confirmed response always goes to the field of the dialog opened most recently.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One interaction request serves all six dialogs; the view listens to it through
        /// SelectedItemRequest, and the content and title of each Raise call decide what the dialog
        /// shows.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// These six source lists stay null until their lookup callback in InitViewData assigns
        /// them, and each Show method treats null as "not loaded yet" and opens nothing.
        /// </summary>
        private IList<ForeignKeyItem> _moduleList;
        private IEnumerable<ForeignKeyItem> _theatreList;
        private IEnumerable<LookupHeaderDTO> _patientImpacts;
        private IEnumerable<ForeignKeyItem> _accountableOperatorList;
        private List<LookupHeaderDTO> _actionStatusList;
        private IEnumerable<ForeignKeyItem> _transferPointList;
        /// <summary>
        /// Option lists bound by the view. The three enum lists are built once in InitViewData; the
        /// lookup collections are replaced as a whole each time their callback runs.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<ForeignKeyItem> _ncReasonList;
        private ObservableCollection<ForeignKeyItem> _ncOperatorList;
        private ObservableCollection<ForeignKeyItem> _ncLastUpdateOperatorList;
        private ObservableCollection<FilterExclusionTypeEnum> _signedOffFilterList;
        private ObservableCollection<FilterExclusionTypeEnum> _adHocFilterList;
        private ObservableCollection<LookupHeaderDTO> _ncRootCauseList;
        private ObservableCollection<ForeignKeyItem> _siteLocationList;

        #endregion

        /// <summary>
        /// Only wires the commands and the interaction request; no lookup data is requested here,
        /// because InitViewData loads it.
        /// </summary>
        [ImportingConstructor]
        public NonConformanceActionFilterViewModel(ILookupsDataService dataService, IPackItemTypeService packItemService)
        {
            _dataService = dataService;
            _selectModuleCommand = new DelegateCommand(ShowModule);
            _selectActionStatusCommand = new DelegateCommand(ShowActionStatus);
            _selectTheatreCommand = new DelegateCommand(ShowTheatre);
            _selectTransferPointCommand = new DelegateCommand(ShowDefaultTransferPoint);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _clearSiteLocationCommand = new DelegateCommand(ClearSiteLocation);
            _selectNonConformancePatientImpactCommand = new DelegateCommand(ShowPatientImpact);
            _selectNonConformanceAccountableOperatorCommand = new DelegateCommand(ShowAccountableOperator);
        }
        #region public properties

        public ICommand SelectModuleCommand
        {
            get { return _selectModuleCommand; }
        }

        public ICommand SelectActionStatusCommand
        {
            get { return _selectActionStatusCommand; }
        }

        public ICommand SelectTheatreCommand
        {
            get { return _selectTheatreCommand; }
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        /// <summary>
        /// Runs ClearSiteLocation, which sets SiteLocationId to null through its property so the
        /// view is notified.
        /// </summary>
        public ICommand ClearSiteLocationCommand { get { return _clearSiteLocationCommand; } }

        public ICommand SelectNonConformancePatientImpactCommand { get { return _selectNonConformancePatientImpactCommand; } }

        public ICommand SelectNonConformanceAccountableOperatorCommand { get { return _selectNonConformanceAccountableOperatorCommand; } }

        /// <summary>
        /// A fixed caption; it never changes, so no change notification is raised for it.
        /// </summary>
        public string Title
        {
            get
            {
                return "Non Conformance Action Filter";
            }
        }

        /// <summary>
        /// Reads and writes Filter.PageSize directly, so Filter must already be assigned before the
        /// view binds. Writing the same value raises no PropertyChanged.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get
            {
                return Filter.PageSize;
            }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// Nullable dates are compared with the lifted != operator: null to null counts as no
        /// change, and null to a date counts as a change.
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
        /// The Description text is matched in the way chosen by DescriptionFilterType, whose
        /// options are the three values in DescriptionFilterList.
        /// </summary>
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

        /// <summary>
        /// Each nullable Guid property below follows the same pattern: null means no value is set
        /// in Filter, and only a real change from or to null raises a notification.
        /// </summary>
        public Guid? Operator
        {
            get
            {
                return Filter.Operator;
            }
            set
            {
                if (Filter.Operator != value)
                {
                    Filter.Operator = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        public Guid? NonConformanceReasonId
        {
            get
            {
                return Filter.NonConformanceReasonId;
            }
            set
            {
                if (Filter.NonConformanceReasonId != value)
                {
                    Filter.NonConformanceReasonId = value;
                    RaisePropertyChanged(() => NonConformanceReasonId);
                }
            }
        }

        public string NonConformanceUniqueCode
        {
            get
            {
                return Filter.NonConformanceUniqueCode;
            }
            set
            {
                if (Filter.NonConformanceUniqueCode != value)
                {
                    Filter.NonConformanceUniqueCode = value;
                    RaisePropertyChanged(() => NonConformanceUniqueCode);
                }
            }
        }

        public string Comment
        {
            get
            {
                return Filter.Comment;
            }
            set
            {
                if (Filter.Comment != value)
                {
                    Filter.Comment = value;
                    RaisePropertyChanged(() => Comment);
                }
            }
        }

        public DateTime? LastUpdatedFrom
        {
            get
            {
                return Filter.LastUpdatedFrom;
            }
            set
            {
                if (Filter.LastUpdatedFrom != value)
                {
                    Filter.LastUpdatedFrom = value;
                    RaisePropertyChanged(() => LastUpdatedFrom);
                }
            }
        }

        public DateTime? LastUpdatedTo
        {
            get
            {
                return Filter.LastUpdatedTo;
            }
            set
            {
                if (Filter.LastUpdatedTo != value)
                {
                    Filter.LastUpdatedTo = value;
                    RaisePropertyChanged(() => LastUpdatedTo);
                }
            }
        }

        public Guid? LastUpdateOperator
        {
            get
            {
                return Filter.LastUpdateOperator;
            }
            set
            {
                if (Filter.LastUpdateOperator != value)
                {
                    Filter.LastUpdateOperator = value;
                    RaisePropertyChanged(() => LastUpdateOperator);
                }
            }
        }

        /// <summary>
        /// Set from one of the three values in SignedOffFilterList: Exclude, Include or Only.
        /// </summary>
        public FilterExclusionTypeEnum SignedOffFilterType
        {
            get { return Filter.SignedOffFilterType; }
            set
            {
                if (Filter.SignedOffFilterType != value)
                {
                    Filter.SignedOffFilterType = value;
                    RaisePropertyChanged(() => SignedOffFilterType);
                }
            }
        }
        /// <summary>
        /// Starts as Exclude, because CreateDefaultFilter sets it through this setter before the
        /// original filter is cloned.
        /// </summary>
        public FilterExclusionTypeEnum AdHocFilterType
        {
            get
            {
                return Filter.AdHocFilterType;
            }
            set
            {
                if (Filter.AdHocFilterType != value)
                {
                    Filter.AdHocFilterType = value;
                    RaisePropertyChanged(() => AdHocFilterType);
                }
            }
        }

        public Guid? RootCause
        {
            get
            {
                return Filter.RootCause;
            }
            set
            {
                if (Filter.RootCause != value)
                {
                    Filter.RootCause = value;
                    RaisePropertyChanged(() => RootCause);
                }
            }
        }
        /// <summary>
        /// CreateDefaultFilter sets this to the signed-in user's default site location, and
        /// ClearSiteLocation resets it to null. The choices come from SiteLocationList.
        /// </summary>
        public Guid? SiteLocationId
        {
            get
            {
                return Filter.SiteLocationId;
            }
            set
            {
                if (Filter.SiteLocationId != value)
                {
                    Filter.SiteLocationId = value;
                    RaisePropertyChanged(() => SiteLocationId);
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

        /// <summary>
        /// A plain bool on Filter; it is not reset by ResetMultiSiteLists.
        /// </summary>
        public bool SortNewestFirst
        {
            get
            {
                return Filter.SortNewestFirst;
            }
            set
            {
                if (Filter.SortNewestFirst != value)
                {
                    Filter.SortNewestFirst = value;
                    RaisePropertyChanged(() => SortNewestFirst);
                }
            }
        }

        /// <summary>
        /// InitViewData fills the backing field directly, so that first fill raises no notification
        /// through this setter; only a later assignment of a different collection does.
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

        public ObservableCollection<FilterExclusionTypeEnum> SignedOffFilterList
        {
            get { return _signedOffFilterList; }
            set
            {
                if (_signedOffFilterList != value)
                {
                    _signedOffFilterList = value;
                    RaisePropertyChanged(() => SignedOffFilterList);
                }
            }
        }

        public ObservableCollection<FilterExclusionTypeEnum> AdHocFilterList
        {
            get { return _adHocFilterList; }
            set
            {
                if (_adHocFilterList != value)
                {
                    _adHocFilterList = value;
                    RaisePropertyChanged(() => AdHocFilterList);
                }
            }
        }

        /// <summary>
        /// The InitViewData callbacks assign the lookup collections through these setters, so bound
        /// combo boxes get a notification when the sorted list arrives.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> NCReasonList
        {
            get { return _ncReasonList; }
            set
            {
                if (_ncReasonList != value)
                {
                    _ncReasonList = value;
                    RaisePropertyChanged(() => NCReasonList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> NCOperatorList
        {
            get { return _ncOperatorList; }
            set
            {
                if (_ncOperatorList != value)
                {
                    _ncOperatorList = value;
                    RaisePropertyChanged(() => NCOperatorList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> NCLastUpdateOperatorList
        {
            get { return _ncLastUpdateOperatorList; }
            set
            {
                if (_ncLastUpdateOperatorList != value)
                {
                    _ncLastUpdateOperatorList = value;
                    RaisePropertyChanged(() => NCLastUpdateOperatorList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> NCRootCauseList
        {
            get { return _ncRootCauseList; }
            set
            {
                if (_ncRootCauseList != value)
                {
                    _ncRootCauseList = value;
                    RaisePropertyChanged(() => NCRootCauseList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SiteLocationList
        {
            get
            {
                return _siteLocationList;
            }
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
        /// The view binds its dialog trigger to this; each Raise call carries a Confirmation whose
        /// Content is the list of rows to tick.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// The callback runs when the dialog closes. A cancelled dialog leaves Filter unchanged.
        /// The `as` cast yields null if the returned content is not a
        /// List&lt;SelectedItemViewModel&gt;, and each Update method ignores a null response.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse(confirmation.Content as List<SelectedItemViewModel>);
                    }
                });
        }

        /// <summary>
        /// The dispatch depends on _selectedItemEnum still holding the value set by the Show method
        /// that opened this dialog. Example: after ShowTheatre, a confirmed response goes to
        /// UpdateTheatreFilter and overwrites only TheatreIds.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Module:
                    UpdateModuleFilter(response);
                    break;
                case MultiSelectEnum.Theatre:
                    UpdateTheatreFilter(response);
                    break;
                case MultiSelectEnum.PatientImpact:
                    UpdatePatientImpactFilter(response);
                    break;
                case MultiSelectEnum.AccountableOperator:
                    UpdateAccountableOperatorFilter(response);
                    break;
                case MultiSelectEnum.ActionStatus:
                    UpdateActionStatusFilter(response);
                    break;
                case MultiSelectEnum.DefaultTransferPoint:
                    UpdateDefaultTransferPointFilter(response);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// With reset true, all six Id lists are set to null. With false, only empty lists are set
        /// to null, so "nothing ticked" and "never chosen" reach the search in the same form.
        /// Example: ModuleIds = [] becomes null, while TheatreIds = [g1] stays as it is. A null
        /// Filter is left alone.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
                return;

            if (reset)
            {
                Filter.ModuleIds = null;
                Filter.TheatreIds = null;
                Filter.PatientImpactIds = null;
                Filter.AccountableOperatorIds = null;
                Filter.ActionStatusIds = null;
                Filter.TransferPointIds = null;
            }
            else
            {
                if (Filter.ModuleIds != null && Filter.ModuleIds.Count == 0)
                {
                    Filter.ModuleIds = null;
                }

                if (Filter.TheatreIds != null && Filter.TheatreIds.Count == 0)
                {
                    Filter.TheatreIds = null;
                }

                if (Filter.PatientImpactIds != null && Filter.PatientImpactIds.Count == 0)
                {
                    Filter.PatientImpactIds = null;
                }

                if (Filter.AccountableOperatorIds != null && Filter.AccountableOperatorIds.Count == 0)
                {
                    Filter.AccountableOperatorIds = null;
                }

                if (Filter.ActionStatusIds != null && Filter.ActionStatusIds.Count == 0)
                {
                    Filter.ActionStatusIds = null;
                }

                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
            }
        }

        /// <summary>
        /// The fieldId strings are the DTO property names. Each case nulls that list and raises the
        /// matching Is…Selected property so the view's selected state clears. An unknown fieldId
        /// does nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "PatientImpactIds":
                    Filter.PatientImpactIds = null;
                    RaisePropertyChanged(() => IsPatientImpactSelected);
                    break;
                case "AccountableOperatorIds":
                    Filter.AccountableOperatorIds = null;
                    RaisePropertyChanged(() => IsAccountableOperatorSelected);
                    break;
                case "ActionStatusIds":
                    Filter.ActionStatusIds = null;
                    RaisePropertyChanged(() => IsActionStatusSelected);
                    break;
                case "ModuleIds":
                    Filter.ModuleIds = null;
                    RaisePropertyChanged(() => IsModuleSelected);
                    break;
                case "TheatreIds":
                    Filter.TheatreIds = null;
                    RaisePropertyChanged(() => IsTheatreSelected);
                    break;
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsDefaultTransferPointSelected);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Area

        private void ShowModule()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_moduleList == null)
            {
                return;
            }
            // Set before ShowMultiSelect so the shared confirmation callback sends the response to
            // UpdateModuleFilter.
            _selectedItemEnum = MultiSelectEnum.Module;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            // _moduleList is filled only when the GetAllLicensedModules callback runs in
            // InitViewData. If that callback has not run yet, the list is null and no dialog is
            // opened.
            foreach (ForeignKeyItem item in _moduleList)
            {
                content.Add(new SelectedItemViewModel(item));
            }
            // Ticks the rows whose Id is already in ModuleIds, so the dialog reopens with the
            // previous choice. Example: with ModuleIds = [a] and rows a, b, only row a starts
            // ticked. Ids with no matching row are simply not shown.
            if (Filter != null && Filter.ModuleIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ModuleIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Area");
        }

        /// <summary>
        /// Replaces ModuleIds with the Ids of the ticked rows, in row order. If none are ticked,
        /// the list is empty rather than null, so IsModuleSelected becomes false and Search later
        /// turns the empty list into null.
        /// </summary>
        private void UpdateModuleFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ModuleIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsModuleSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty list; both null and [] read as "no area selected".
        /// </summary>
        public bool IsModuleSelected
        {
            get
            {
                return Filter.ModuleIds != null && Filter.ModuleIds.Count > 0;
            }
        }

        #endregion

        #region Theatre

        private void ShowTheatre()
        {
            if (_theatreList == null)
            {
                return;
            }
            // Same order as the other dialogs: record the field, build the rows, pre-tick them
            // from Filter, then raise.
            _selectedItemEnum = MultiSelectEnum.Theatre;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            // _theatreList is assigned only in the GetAllTheatres callback, and no dialog is opened
            // until that callback has run.
            foreach (ForeignKeyItem item in _theatreList)
            {
                content.Add(new SelectedItemViewModel(item));
            }
            if (Filter != null && Filter.TheatreIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.TheatreIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Theatre");
        }

        /// <summary>
        /// Overwrites TheatreIds with the Ids of the ticked rows; a null response from a failed
        /// cast leaves the existing list untouched.
        /// </summary>
        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        /// <summary>
        /// Reads Filter.TheatreIds without a null check on Filter, so Filter must be set before the
        /// view binds this.
        /// </summary>
        public bool IsTheatreSelected
        {
            get
            {
                return Filter.TheatreIds != null && Filter.TheatreIds.Count > 0;
            }
        }

        #endregion

        #region Patient Impact

        private void ShowPatientImpact()
        {
            if (_patientImpacts == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.PatientImpact;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            // A synthetic first row with Id Guid.Empty. When it is ticked, Guid.Empty goes into
            // PatientImpactIds next to real lookup Ids, and when the dialog reopens it is
            // pre-ticked through the same Contains check.
            content.Add(new SelectedItemViewModel(new ForeignKeyItem { Id = Guid.Empty, Description = "No Patient Impact", IsActive = true }));
            // _patientImpacts is assigned only in the GetPatientImpacts callback, so the pop-up is
            // opened only once that callback has run.
            foreach (LookupHeaderDTO item in _patientImpacts)
            {
                content.Add(new SelectedItemViewModel(item));
            }
            if (Filter != null && Filter.PatientImpactIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.PatientImpactIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Patient Impact");
        }

        /// <summary>
        /// The ticked rows may include the Guid.Empty row added in ShowPatientImpact; it is stored
        /// like any other Id.
        /// </summary>
        private void UpdatePatientImpactFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PatientImpactIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsPatientImpactSelected);
            }
        }

        /// <summary>
        /// An empty list that still holds only Guid.Empty counts as selected, because the check is
        /// on Count, not on the values.
        /// </summary>
        public bool IsPatientImpactSelected
        {
            get
            {
                return Filter.PatientImpactIds != null && Filter.PatientImpactIds.Count > 0;
            }
        }

        #endregion

        #region Accountable Operator

        private void ShowAccountableOperator()
        {
            if (_accountableOperatorList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.AccountableOperator;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            // Like patient impact, this dialog adds a Guid.Empty row at the top. Area and transfer
            // point add no such row.
            content.Add(new SelectedItemViewModel(new ForeignKeyItem { Id = Guid.Empty, Description = "No Accountable Operator", IsActive = true }));
            foreach (ForeignKeyItem item in _accountableOperatorList)
            {
                content.Add(new SelectedItemViewModel(item));
            }
            if (Filter != null && Filter.AccountableOperatorIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.AccountableOperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Accountable Operator");
        }

        /// <summary>
        /// Stores the ticked Ids, including Guid.Empty if the "No Accountable Operator" row was
        /// ticked.
        /// </summary>
        private void UpdateAccountableOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.AccountableOperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsAccountableOperatorSelected);
            }
        }

        /// <summary>
        /// Raised by UpdateAccountableOperatorFilter and by ClearMultiSelection, so the view's
        /// selected state stays in step with Filter.AccountableOperatorIds.
        /// </summary>
        public bool IsAccountableOperatorSelected
        {
            get
            {
                return Filter.AccountableOperatorIds != null && Filter.AccountableOperatorIds.Count > 0;
            }
        }

        #endregion

        #region Action Status

        private void ShowActionStatus()
        {
            if (_actionStatusList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ActionStatus;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            // Guid.Empty again marks the "No Action Status Set" row. The statuses after it keep
            // the order the data service returned, because the InitViewData callback does not sort
            // them.
            content.Add(new SelectedItemViewModel(new ForeignKeyItem { Id = Guid.Empty, Description = "No Action Status Set", IsActive = true }));
            foreach (LookupHeaderDTO item in _actionStatusList)
            {
                content.Add(new SelectedItemViewModel(item));
            }
            if (Filter != null && Filter.ActionStatusIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ActionStatusIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Action Status");
        }

        /// <summary>
        /// Stores the ticked status Ids, which may include Guid.Empty; IsActionStatusSelected is
        /// refreshed right after.
        /// </summary>
        private void UpdateActionStatusFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ActionStatusIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsActionStatusSelected);
            }
        }

        /// <summary>
        /// True for any non-empty ActionStatusIds, whatever Ids it holds.
        /// </summary>
        public bool IsActionStatusSelected
        {
            get
            {
                return Filter.ActionStatusIds != null && Filter.ActionStatusIds.Count > 0;
            }
        }

        #endregion

        #region Default Transfer Point

        private void ShowDefaultTransferPoint()
        {
            if (_transferPointList == null)
            {
                return;
            }
            // The transfer point rows come from _transferPointList, already sorted by Description
            // in its callback, so the dialog keeps that order.
            _selectedItemEnum = MultiSelectEnum.DefaultTransferPoint;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            foreach (ForeignKeyItem item in _transferPointList)
            {
                content.Add(new SelectedItemViewModel(item));
            }
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Default Transfer Point");
        }

        /// <summary>
        /// Writes Filter.TransferPointIds, the field that ClearMultiSelection clears under the
        /// "TransferPointIds" key.
        /// </summary>
        private void UpdateDefaultTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDefaultTransferPointSelected);
            }
        }

        /// <summary>
        /// The view reads this for the transfer point selection; it is raised after each update and
        /// after ClearMultiSelection("TransferPointIds").
        /// </summary>
        public bool IsDefaultTransferPointSelected
        {
            get
            {
                return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0;
            }
        }

        #endregion

        /// <summary>
        /// Empty Id lists are turned into null before the base search builds its request, so a
        /// dialog confirmed with nothing ticked does not narrow the results.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void InitViewData()
        {
            // The base initialisation runs first; the local option lists and lookups are added
            // afterwards.
            base.InitViewData();

            // The three enum lists are created only when null, so a second InitViewData call keeps
            // the same collection instances and their bindings.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            if (_signedOffFilterList == null)
            {
                _signedOffFilterList = new ObservableCollection<FilterExclusionTypeEnum>();
                _signedOffFilterList.Add(FilterExclusionTypeEnum.Exclude);
                _signedOffFilterList.Add(FilterExclusionTypeEnum.Include);
                _signedOffFilterList.Add(FilterExclusionTypeEnum.Only);
            }

            if (_adHocFilterList == null)
            {
                _adHocFilterList = new ObservableCollection<FilterExclusionTypeEnum>();
                _adHocFilterList.Add(FilterExclusionTypeEnum.Exclude);
                _adHocFilterList.Add(FilterExclusionTypeEnum.Include);
                _adHocFilterList.Add(FilterExclusionTypeEnum.Only);
            }

            // Each lookup request is issued on every InitViewData call; a later response replaces
            // the earlier collection instead of merging with it. Most lists are sorted by
            // Description; patient impacts and action statuses keep the service order.
            _dataService.GetAllNonConformanceReasons((list) =>
            {
                NCReasonList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, false);

            _dataService.GetAllNonConformanceOperators((list) =>
            {
                NCOperatorList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
            });

            _dataService.GetAllNonConformanceLastUpdateOperators((list) =>
            {
                NCLastUpdateOperatorList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
            });

            _dataService.GetAllNonConformanceRootCauses((list) =>
            {
                NCRootCauseList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, false);

            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                SiteLocationList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, false);

            // Copied into a new list and stored only in the field. No notification is raised,
            // because the patient impact list is read only when ShowPatientImpact builds its rows.
            _dataService.GetPatientImpacts((list) =>
            {
                _patientImpacts = new List<LookupHeaderDTO>(list);
            });

            _dataService.GetAllNonConformanceActionStatuses((list) =>
            {
                _actionStatusList = new List<LookupHeaderDTO>(list);
            }, false);
            // Accountable operators come from the operator table filtered by
            // OperatorLookupTypeEnum.Accountable and are sorted by Description.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Accountable, (list) =>
            {
                _accountableOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllTransferPoints((list) =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, false);

            _dataService.GetAllTheatres((list) =>
            {
                _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, false);

            // A new _moduleList is created each time this callback runs. Modules are taken in
            // Description order, and those with reference code CSSD or Sterrad are left out. Each
            // remaining ModuleDTO becomes a ForeignKeyItem with the same Id, Description and
            // IsActive. Example: licensed modules CSSD, Theatres and Sterrad yield a one-item
            // list.
            _dataService.GetAllLicensedModules((list) =>
            {
                _moduleList = new List<ForeignKeyItem>();
                foreach (ModuleDTO item in list.OrderBy(x => x.Description))
                {
                    switch (item.ReferenceCode)
                    {
                        case ModuleEnum.CSSD:
                        case ModuleEnum.Sterrad:
                            continue;
                        default:
                            _moduleList.Add(new ForeignKeyItem { Id = item.Id, Description = item.Description, IsActive = item.IsActive });
                            break;
                    }
                }
            });


        }

        /// <summary>
        /// The caller's callback is passed on through the base method. The site location and ad hoc
        /// defaults below are set only after base.CreateDefaultFilter returns, and they use Filter,
        /// so that call must already have assigned Filter. Cloning last makes OriginalFilter hold
        /// the filter with both defaults applied.
        /// </summary>
        protected override void CreateDefaultFilter(Action<NonConformancePackFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                callback.Invoke(filter);
            });

            SiteLocationId = base.AuthorizationService.DefaultSiteLocationId;
            AdHocFilterType = FilterExclusionTypeEnum.Exclude;


            OriginalFilter = (NonConformancePackFilterDTO)Filter.Clone();
        }

        /// <summary>
        /// Clears the site location through the property setter, so the view sees the change and a
        /// later Search sends no site location.
        /// </summary>
        private void ClearSiteLocation()
        {
            SiteLocationId = null;
        }
    }
}
