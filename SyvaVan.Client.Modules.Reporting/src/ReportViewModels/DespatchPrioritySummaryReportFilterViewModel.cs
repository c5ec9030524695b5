/*
 * Holds and edits the search criteria for the despatch priority summary report, writing every
 * bound value straight into the base class's Filter, a ReportDespatchPrioritySummaryFilterDTO.
 * Text, number, flag and date fields are plain pass-through properties. Twelve id or priority
 * lists are edited through multi-select dialogs that share one interaction request: each Show
 * method records which list is open in _selectedItemEnum and raises the request, and on
 * confirmation HandleMultiSelectResponse sends the ticked items to the matching Update method. The
 * lookup lists behind those dialogs are fetched asynchronously in InitViewData and cached in
 * fields that stay null until their callbacks run. The base class drives the rest through
 * overrides: Search collapses empty lists, CreateDefaultFilter presets today and the user's
 * default site, and the save and load hooks move dates and times around the stored filter.
 */
#region Using Directives
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Enums;
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using System.Linq;
using SyvaVan.Common.TransferObjects;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.TransferObjects.Admin;
using System;
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure;
#endregion

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under IDespatchPrioritySummaryReportFilterViewModel, so code that imports
    /// that interface receives this class.
    /// </summary>
    [Export(typeof(IDespatchPrioritySummaryReportFilterViewModel))]
    public sealed class DespatchPrioritySummaryReportFilterViewModel : ReportFilterSearchViewModel<ReportDespatchPrioritySummaryFilterDTO>, IDespatchPrioritySummaryReportFilterViewModel
    {
        #region Fields      

        /// <summary>
        /// Source of every lookup list the dialogs offer; it is only called from InitViewData,
        /// where each call hands its result back through a callback.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// One command per multi-select dialog, each created once in the constructor and exposed
        /// read-only as ICommand below.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectBudgetHolderCommand;
        private DelegateCommand _selectLevel1Command;
        private DelegateCommand _selectLevel2Command;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectCategoryCommand;
        private DelegateCommand _selectCostCentreCommand;
        private DelegateCommand _selectDisplayPriorityCommand;
        private DelegateCommand _selectDespatchPriorityCommand;

        /// <summary>
        /// Remembers which dialog is open. Each Show method writes it just before raising the
        /// request, and HandleMultiSelectResponse reads it when the answer comes back.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// A single request object serves all twelve dialogs; the view subscribes to it through
        /// SelectedItemRequest and shows whatever Confirmation is raised.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Cached lookup rows for the dialogs. Each stays null until its data service callback
        /// assigns a copy of the returned list, and the Show methods test for that null.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _budgetHolderList;
        private IList<LookupHeaderDTO> _level1List;
        private IList<LookupHeaderDTO> _level2List;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<LookupHeaderDTO> _categoryList;
        private IList<LookupHeaderDTO> _costCentreList;

        /// <summary>
        /// The match options offered for Description, filled once in InitViewData with starts-with,
        /// contains and ends-with.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Values bound to the time pickers. Filter keeps the time as a TimeSpan, and these hold
        /// the DateTime form the pickers need.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Constructors
        #region DefaultConstructor
        /// <summary>
        /// MEF calls this constructor and supplies the lookups data service.
        /// </summary>
        [ImportingConstructor]
        public DespatchPrioritySummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            // No lookup is requested here; the lists are first loaded when InitViewData runs.
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Operator is the only command given a can-execute check, so its button can stay
            // disabled until the operator list has loaded.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            _selectDisplayPriorityCommand = new DelegateCommand(ShowDisplayPriority);
            _selectDespatchPriorityCommand = new DelegateCommand(ShowDespatchPriority);

            // Created once and kept for the object's lifetime, so the view's binding to
            // SelectedItemRequest keeps pointing at the same request.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }
        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// The fields are exposed as ICommand, which lets the view bind them while
        /// RaiseCanExecuteChanged stays reachable through the DelegateCommand field.
        /// </summary>
        public ICommand SelectTransferPointCommand => _selectTransferPointCommand;
        public ICommand SelectSpecialityCommand => _selectSpecialityCommand;
        public ICommand SelectBudgetHolderCommand => _selectBudgetHolderCommand;
        public ICommand SelectLevel1Command => _selectLevel1Command;
        public ICommand SelectLevel2Command => _selectLevel2Command;
        public ICommand SelectProcessingSiteCommand => _selectProcessingSiteCommand;
        public ICommand SelectOperatorCommand => _selectOperatorCommand;
        public ICommand SelectItemTypeCommand => _selectItemTypeCommand;
        public ICommand SelectCategoryCommand => _selectCategoryCommand;
        public ICommand SelectCostCentreCommand => _selectCostCentreCommand;
        public ICommand SelectDespatchPriorityCommand => _selectDespatchPriorityCommand;
        public ICommand SelectDisplayPriorityCommand => _selectDisplayPriorityCommand;

        #endregion

        #region Notifications

        /// <summary>
        /// Fixed window title for this filter view.
        /// </summary>
        public string Title { get { return "Despatch Priority Report Filter"; } }

        /// <summary>
        /// Reads and writes Filter directly, so Filter must be set before the view binds.
        /// Notification is raised only when the value actually changes, so writing the same date
        /// again stays silent.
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

        /// <summary>
        /// Same pass-through pattern as DateFrom, backed by Filter.DateTo.
        /// </summary>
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
        /// The picker binds a DateTime; only its time of day is passed on to Filter.TimeFrom.
        /// _timeFrom is also briefly used during loading to hold DateFrom.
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
                    // Every change to the picker value is mirrored into Filter.TimeFrom, including
                    // a change to null.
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
                    // Keeps Filter.TimeTo in step with the picker value in the same way as
                    // TimeFrom.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        /// <summary>
        /// These two flags are a pair of radio options. Changing either raises both, so the view
        /// refreshes the other one too.
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get
            {
                return Filter.IsTimeLinkedToDate;
            }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    // Raised after the field is written, so the view reading
                    // IsTimeIndependentFromDate sees the updated filter. The setter only sets this
                    // flag; clearing the other one is up to the caller.
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        public bool IsTimeIndependentFromDate
        {
            get
            {
                return Filter.IsTimeIndependentFromDate;
            }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    // Mirrors IsTimeLinkedToDate. Writing one flag here does not clear the other,
                    // which is why UpdateFilterSettingsAfterLoad checks the pair.
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                }
            }
        }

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

        /// <summary>
        /// Chosen from DescriptionFilterList and stored alongside Description, so it controls how
        /// the Description text is matched.
        /// </summary>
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

        /// <summary>
        /// Same pass-through pattern: Filter holds the value and the property only adds change
        /// notification.
        /// </summary>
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

        /// <summary>
        /// Nullable, so the view can leave the lot number empty; the value goes to Filter
        /// unchanged.
        /// </summary>
        public int? LotNumber
        {
            get
            {
                return Filter.LotNumber;
            }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        /// <summary>
        /// Three-state: true, false and null are each stored as given in Filter.IsCredit.
        /// </summary>
        public bool? IsCredit
        {
            get
            {
                return Filter.IsCredit;
            }
            set
            {
                if (Filter.IsCredit != value)
                {
                    Filter.IsCredit = value;
                    RaisePropertyChanged(() => IsCredit);
                }
            }
        }

        /// <summary>
        /// Same three-state pass-through as IsCredit, backed by Filter.IsTrackable.
        /// </summary>
        public bool? IsTrackable
        {
            get
            {
                return Filter.IsTrackable;
            }
            set
            {
                if (Filter.IsTrackable != value)
                {
                    Filter.IsTrackable = value;
                    RaisePropertyChanged(() => IsTrackable);
                }
            }
        }

        public string InvoiceRef
        {
            get
            {
                return Filter.InvoiceRef;
            }
            set
            {
                if (Filter.InvoiceRef != value)
                {
                    Filter.InvoiceRef = value;
                    RaisePropertyChanged(() => InvoiceRef);
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection raises notification, while the options added in
        /// InitViewData reach the view through the collection's own change events.
        /// </summary>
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

        /// <summary>
        /// Exposed as IInteractionRequest so the view can listen for dialogs without being able to
        /// raise them.
        /// </summary>
        public IInteractionRequest SelectedItemRequest => _selectedItemRequest;

        /// <summary>
        /// Only a confirmed dialog changes the filter; cancelling keeps the previous selection. The
        /// edited list comes back through Confirmation.Content, so it must be the same
        /// List&lt;SelectedItemViewModel&gt; type that was passed in.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes. The same list object is handed to the
            // dialog and read back, so the ticks the user sets on its items are the answer.
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    // Cast back to the list type that was passed in as Content.
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// The list to update is chosen by _selectedItemEnum, set by the Show method that opened
        /// the dialog. Only one multi-select dialog can be pending at a time, or the answer would
        /// go to the wrong list.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Unlike the Show methods, the Update methods do not check Filter for null, so Filter
            // must be set when a dialog is confirmed.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.BudgetHolder:
                    UpdateBudgetHolderFilter(response);
                    break;
                case MultiSelectEnum.Level1:
                    UpdateLevel1Filter(response);
                    break;
                case MultiSelectEnum.Level2:
                    UpdateLevel2Filter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
                    break;
                case MultiSelectEnum.CostCentre:
                    UpdateCostCentreFilter(response);
                    break;
                case MultiSelectEnum.DespatchPriority:
                    UpdateDespatchPriorityFilter(response);
                    break;
                case MultiSelectEnum.DisplayPriority:
                    UpdateDisplayPriorityFilter(response);
                    break;
                // An unknown value does nothing, so the answer is discarded.
                default: break;
            }
        }

        /// <summary>
        /// With reset true, every multi-select goes back to empty (null) except processing site,
        /// which goes back to the user's default site, matching CreateDefaultFilter. With reset
        /// false, only empty lists are collapsed to null and any selections are kept. A missing
        /// Filter is ignored.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // Guards against being called before the base class has created a Filter.
            if (Filter == null)
                return;

            if (reset)
            {
                // Null means no restriction on that list, the same state ClearMultiSelection
                // leaves.
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                // Processing site is the one lookup that is never left empty on reset.
                Filter.ProcessingSiteIds = new List<Guid>();
                // DefaultSiteLocationId comes from the base class's AuthorizationService; the
                // rebuilt list holds exactly that one id.
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
                Filter.PackCategoryIds = null;
                Filter.CostCentreIds = null;
                Filter.PackPriorityEnums = null;
                Filter.DespatchPriorityEnums = null;
            }
            else
            {
                // The null-conditional makes a null list compare as null, and null == 0 is false,
                // so a null list is left alone. For example, SpecialityIds = [] becomes null,
                // while SpecialityIds = [id] is kept.
                if (Filter.TransferPointIds?.Count == 0)
                    Filter.TransferPointIds = null;
                if (Filter.SpecialityIds?.Count == 0)
                    Filter.SpecialityIds = null;
                if (Filter.BudgetHolderIds?.Count == 0)
                    Filter.BudgetHolderIds = null;
                if (Filter.Level1Ids?.Count == 0)
                    Filter.Level1Ids = null;
                if (Filter.Level2Ids?.Count == 0)
                    Filter.Level2Ids = null;
                // Processing site is collapsed here too, so a user who unticks every site searches
                // with no site restriction.
                if (Filter.ProcessingSiteIds?.Count == 0)
                    Filter.ProcessingSiteIds = null;
                if (Filter.OperatorIds?.Count == 0)
                    Filter.OperatorIds = null;
                if (Filter.ItemTypeIds?.Count == 0)
                    Filter.ItemTypeIds = null;
                if (Filter.PackCategoryIds?.Count == 0)
                    Filter.PackCategoryIds = null;
                if (Filter.CostCentreIds?.Count == 0)
                    Filter.CostCentreIds = null;
                // PackPriorityEnums is the list edited by the display priority dialog.
                if (Filter.PackPriorityEnums?.Count == 0)
                    Filter.PackPriorityEnums = null;
                if (Filter.DespatchPriorityEnums?.Count == 0)
                    Filter.DespatchPriorityEnums = null;
            }
        }

        /// <summary>
        /// fieldId is the filter property name, except for display priority. The view sends
        /// "DisplayPriorityEnums", which maps to Filter.PackPriorityEnums. Unknown ids are ignored.
        /// Each case also raises its Is...Selected property so the view's selection indicator
        /// updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // The string is compared exactly and is case-sensitive, so it must match the key the
            // view sends.
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "BudgetHolderIds":
                    Filter.BudgetHolderIds = null;
                    RaisePropertyChanged(() => IsBudgetHolderSelected);
                    break;
                case "Level1Ids":
                    Filter.Level1Ids = null;
                    RaisePropertyChanged(() => IsLevel1Selected);
                    break;
                case "Level2Ids":
                    Filter.Level2Ids = null;
                    RaisePropertyChanged(() => IsLevel2Selected);
                    break;
                case "ProcessingSiteIds":
                    // Here processing site is cleared to null like the rest, not reset to the
                    // default site as ResetMultiSiteLists(true) does.
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                // Category is keyed by the filter property name PackCategoryIds, not by the
                // Category names used elsewhere in this class.
                case "PackCategoryIds":
                    Filter.PackCategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;
                case "CostCentreIds":
                    Filter.CostCentreIds = null;
                    RaisePropertyChanged(() => IsCostCentreSelected);
                    break;
                // This key has no matching filter property. It stands for PackPriorityEnums.
                case "DisplayPriorityEnums":
                    Filter.PackPriorityEnums = null;
                    RaisePropertyChanged(() => IsDisplayPrioritySelected);
                    break;
                case "DespatchPriorityEnums":
                    Filter.DespatchPriorityEnums = null;
                    RaisePropertyChanged(() => IsDespatchPrioritySelected);
                    break;
                // An unknown key changes nothing and raises no notification.
                default: break;
            }
        }

        #region Transfer Point

        /// <summary>
        /// When inactive items are hidden, an inactive item stays listed if it is already selected,
        /// so reopening the dialog never silently drops a saved choice. Selected ids not found in
        /// the lookup are not shown, and they are lost when the dialog is confirmed.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Set before the list is built so the confirmation is routed to
            // UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            // A new list is built on every call, so the dialog shows no ticks left over from an
            // earlier cancelled opening.
            var response = new List<SelectedItemViewModel>();
            // IsShowInactive comes from the base class; when true every row is listed whether
            // active or not.
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    // && binds tighter than ||, so this reads: active, or already in the filter.
                    if (item.IsActive || Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Ticks are applied in a second pass over the rows actually listed. For example, with
            // saved ids [A, C] and rows A, B and C, rows A and C start ticked and B does not.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var item in response.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            // The title is shown by whatever dialog the view attaches to SelectedItemRequest.
            ShowMultiSelect(response, "Select Transfer Point");
        }

        /// <summary>
        /// The filter takes the ticked ids in dialog order. A null response leaves the filter
        /// unchanged; ticking nothing stores an empty list, which Search later turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ids are taken only from the listed rows, so a saved id with no matching row is
                // absent from the new list. With rows A, B and C and ticks on A and C, the result
                // is [A.Id, C.Id].
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                // Raised so the view's indicator reflects whether at least one transfer point is
                // now ticked.
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-null list with at least one id; an empty list and null both read as
        /// nothing selected. Filter must be set, since the getter dereferences it.
        /// </summary>
        public bool IsTransferPointSelected { get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; } }
        #endregion

        #region Speciality

        /// <summary>
        /// Same build, tick and show pattern as ShowTransferPoint, using _specialityList and
        /// Filter.SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _specialityList)
                {
                    // An inactive speciality is kept in the dialog only while it is part of the
                    // current selection.
                    if (item.IsActive || Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in response.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Speciality");
        }

        /// <summary>
        /// Replaces SpecialityIds with the ticked ids in dialog order; a null response leaves it
        /// unchanged.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// True only when at least one speciality id is stored.
        /// </summary>
        public bool IsSpecialitySelected { get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; } }
        #endregion

        #region Budget Holder

        /// <summary>
        /// Same pattern again, over _budgetHolderList and Filter.BudgetHolderIds.
        /// </summary>
        private void ShowBudgetHolder()
        {
            if (_budgetHolderList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.BudgetHolder;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _budgetHolderList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _budgetHolderList)
                {
                    if (item.IsActive || Filter != null && Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.BudgetHolderIds != null)
            {
                foreach (var item in response.Where(x => Filter.BudgetHolderIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Budget Holder");
        }

        /// <summary>
        /// Ticking nothing stores an empty list here; Search turns that into null before the query
        /// runs.
        /// </summary>
        private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.BudgetHolderIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }

        public bool IsBudgetHolderSelected { get { return Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count > 0; } }
        #endregion

        #region Level 1

        /// <summary>
        /// Same pattern over _level1List and Filter.Level1Ids.
        /// </summary>
        private void ShowLevel1()
        {
            if (_level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level1;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level1List)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _level1List)
                {
                    if (item.IsActive || Filter != null && Filter.Level1Ids != null && Filter.Level1Ids.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.Level1Ids != null)
            {
                foreach (var item in response.Where(x => Filter.Level1Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Level 1");
        }

        /// <summary>
        /// Writes the ticked Level 1 ids in dialog order and refreshes IsLevel1Selected.
        /// </summary>
        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        public bool IsLevel1Selected { get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; } }
        #endregion

        #region Level 2

        /// <summary>
        /// Same pattern over _level2List and Filter.Level2Ids.
        /// </summary>
        private void ShowLevel2()
        {
            if (_level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level2;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level2List)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _level2List)
                {
                    if (item.IsActive || Filter != null && Filter.Level2Ids != null && Filter.Level2Ids.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.Level2Ids != null)
            {
                foreach (var item in response.Where(x => Filter.Level2Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Level 2");
        }

        /// <summary>
        /// Writes the ticked Level 2 ids in dialog order and refreshes IsLevel2Selected.
        /// </summary>
        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        public bool IsLevel2Selected { get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; } }
        #endregion

        #region Processing Site

        /// <summary>
        /// Rows are in description order because InitViewData sorts the processing site list when
        /// it arrives.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // The default site set by CreateDefaultFilter stays listed even if it is
                    // inactive, because it is in ProcessingSiteIds.
                    if (item.IsActive || Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in response.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Processing Site");
        }

        /// <summary>
        /// Unticking every site stores an empty list, which Search collapses to null.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Right after CreateDefaultFilter this reads true, because the default site has been
        /// added.
        /// </summary>
        public bool IsProcessingSiteSelected { get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; } }
        #endregion

        #region Operator

        /// <summary>
        /// The operator lookup arrives asynchronously. The command stays disabled until the list is
        /// loaded, and the load callback calls RaiseCanExecuteChanged.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            // Called by the command each time its can-execute state is queried; false while the
            // operator lookup has not arrived.
            return _operatorList != null;
        }

        private void ShowOperator()
        {
            // Unlike the other Show methods there is no null check on the list here;
            // ShowOperatorEnabled is what keeps the bound control disabled until _operatorList is
            // set.
            _selectedItemEnum = MultiSelectEnum.Operator;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _operatorList)
                {
                    // Only operators of the suggested lookup type were loaded, so inactive
                    // operators appear only when already selected.
                    if (item.IsActive || Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var item in response.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Operator");
        }

        /// <summary>
        /// Writes the ticked operator ids in dialog order and refreshes IsOperatorSelected.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected { get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; } }
        #endregion

        #region Item Type

        /// <summary>
        /// Same pattern over _itemTypeList and Filter.ItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _itemTypeList)
                {
                    if (item.IsActive || Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var item in response.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Item Type");
        }

        /// <summary>
        /// Writes the ticked item type ids in dialog order and refreshes IsItemTypeSelected.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected { get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; } }
        #endregion

        #region Category

        /// <summary>
        /// Same pattern over _categoryList, writing to Filter.PackCategoryIds.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _categoryList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _categoryList)
                {
                    if (item.IsActive || Filter != null && Filter.PackCategoryIds != null && Filter.PackCategoryIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.PackCategoryIds != null)
            {
                foreach (var item in response.Where(x => Filter.PackCategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Category");
        }

        /// <summary>
        /// Category picks are stored in PackCategoryIds, the key ClearMultiSelection also uses.
        /// </summary>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PackCategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public bool IsCategorySelected { get { return Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count > 0; } }
        #endregion

        #region Cost Center

        /// <summary>
        /// Same pattern over _costCentreList and Filter.CostCentreIds.
        /// </summary>
        private void ShowCostCentre()
        {
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.CostCentre;
            var response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _costCentreList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _costCentreList)
                {
                    if (item.IsActive || Filter != null && Filter.CostCentreIds != null && Filter.CostCentreIds.Contains(item.Id))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.CostCentreIds != null)
            {
                foreach (var item in response.Where(x => Filter.CostCentreIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Cost Centre");
        }

        /// <summary>
        /// Writes the ticked cost centre ids in dialog order and refreshes IsCostCentreSelected.
        /// </summary>
        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        public bool IsCostCentreSelected { get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; } }
        #endregion

        #region Display Priority

        /// <summary>
        /// Priority choices are a fixed list, not a lookup. Name holds the enum member name so it
        /// can round-trip through Enum.Parse. For example, Temporary becomes "Temporary" and parses
        /// back to PackPriorityEnum.Temporary.
        /// </summary>
        private void ShowDisplayPriority()
        {
            // No lookup is needed, so unlike most other Show methods there is no wait for loaded
            // data.
            _selectedItemEnum = MultiSelectEnum.DisplayPriority;
            var response = new List<SelectedItemViewModel>();
            // The first argument is the display text and the second becomes Name, the value
            // matched and parsed later.
            response.Add(new SelectedItemViewModel("None", PackPriorityEnum.None.ToString(), true));
            response.Add(new SelectedItemViewModel("Permanent", PackPriorityEnum.Permanent.ToString(), true));
            response.Add(new SelectedItemViewModel("Temporary", PackPriorityEnum.Temporary.ToString(), true));
            // Stored priorities are matched to rows by comparing Name with the enum's string form.
            if (Filter != null && Filter.PackPriorityEnums != null)
            {
                foreach (var pp in Filter.PackPriorityEnums)
                {
                    // Every stored priority must be one of the three listed here. Any other value
                    // makes FirstOrDefault return null and this line throws.
                    response.FirstOrDefault(x => x.Name == pp.ToString()).IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Display Priority");
        }

        /// <summary>
        /// A null response leaves PackPriorityEnums unchanged; any other response replaces it.
        /// </summary>
        private void UpdateDisplayPriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The list is rebuilt from scratch, so any earlier picks not ticked now are
                // dropped.
                Filter.PackPriorityEnums = new List<PackPriorityEnum>();
                foreach (var item in response.Where(x => x.IsSelected))
                {
                    // Enum.Parse turns each ticked row's Name back into the enum value. For
                    // example, a ticked Permanent row adds PackPriorityEnum.Permanent.
                    Filter.PackPriorityEnums.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
                }
                RaisePropertyChanged(() => IsDisplayPrioritySelected);
            }
        }

        /// <summary>
        /// True only when at least one display priority is stored.
        /// </summary>
        public bool IsDisplayPrioritySelected { get { return Filter.PackPriorityEnums != null && Filter.PackPriorityEnums.Count > 0; } }
        #endregion

        #region Despatch Priority

        /// <summary>
        /// Despatch priority uses the same PackPriorityEnum values as display priority, but stores
        /// them in DespatchPriorityEnums.
        /// </summary>
        private void ShowDespatchPriority()
        {
            // Records DespatchPriority so the confirmation goes to UpdateDespatchPriorityFilter
            // rather than the display priority handler.
            _selectedItemEnum = MultiSelectEnum.DespatchPriority;
            var response = new List<SelectedItemViewModel>();
            response.Add(new SelectedItemViewModel("None", PackPriorityEnum.None.ToString(), true));
            response.Add(new SelectedItemViewModel("Permanent", PackPriorityEnum.Permanent.ToString(), true));
            response.Add(new SelectedItemViewModel("Temporary", PackPriorityEnum.Temporary.ToString(), true));
            if (Filter != null && Filter.DespatchPriorityEnums != null)
            {
                foreach (var pp in Filter.DespatchPriorityEnums)
                {
                    // The same rule as display priority holds: each stored value must be one of
                    // the three rows, or FirstOrDefault returns null and this line throws.
                    response.FirstOrDefault(x => x.Name == pp.ToString()).IsSelected = true;
                }
            }
            ShowMultiSelect(response, "Select Despatch Priority");
        }

        private void UpdateDespatchPriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Rebuilt from scratch on each confirmation, so unticked priorities are dropped.
                Filter.DespatchPriorityEnums = new List<PackPriorityEnum>();
                foreach (var item in response.Where(x => x.IsSelected))
                {
                    // Parses each ticked Name back into a PackPriorityEnum value.
                    Filter.DespatchPriorityEnums.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
                }
                RaisePropertyChanged(() => IsDespatchPrioritySelected);
            }
        }

        /// <summary>
        /// True only when at least one despatch priority is stored.
        /// </summary>
        public bool IsDespatchPrioritySelected { get { return Filter.DespatchPriorityEnums != null && Filter.DespatchPriorityEnums.Count > 0; } }
        #endregion

        #endregion

        #region Protected      

        /// <summary>
        /// Lookups load asynchronously. Each _...List field stays null until its callback runs, and
        /// every Show method except operator opens no dialog until then. The times are converted
        /// back from the filter's TimeSpan so the time pickers show them.
        /// </summary>
        protected override void InitViewData()
        {
            // Filter must be set by the time the next lines read Filter.TimeFrom and
            // Filter.TimeTo.
            base.InitViewData();
            // The result is assigned through the TimeFrom property, so its setter also writes the
            // converted value back into Filter.TimeFrom and notifies the view.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => { TimeTo = value; });

            // Built only once, so reinitialising does not add the options again.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // Each lookup callback replaces its field with a fresh copy of the returned rows, so
            // reinitialising swaps in new data instead of appending to the old list.
            _dataService.GetAllCombinedPackItemTypes(list =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllPackCategories(list =>
            {
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllCostCentres(list =>
            {
                _costCentreList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllProcessingSiteLocations(list =>
            {
                // Processing sites, transfer points and operators are sorted by description; the
                // other lookups keep the order the service returns.
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllTransferPoints(list =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllLevel1s(list =>
            {
                _level1List = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllLevel2s(list =>
            {
                _level2List = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllBudgetHolders(list =>
            {
                _budgetHolderList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllCostCentres(list =>
            {
                _costCentreList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllCombinedPackItemTypes(list =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllPackCategories(list =>
            {
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);
            // Only operators of the OperatorSuggested lookup type are offered.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.OperatorSuggested, list =>
            {
                // Sorted by description, like processing sites and transfer points, so operators
                // appear alphabetically in the dialog.
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Re-evaluates ShowOperatorEnabled now that _operatorList is set, enabling the
                // operator button.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        /// <summary>
        /// Runs before each search the base class performs.
        /// </summary>
        protected override void Search()
        {
            // An empty selection list is turned into null before searching, so "nothing ticked"
            // and "never opened" reach the search as the same value.
            ResetMultiSiteLists(false);
            // The base search then runs with the adjusted Filter.
            base.Search();
        }

        /// <summary>
        /// The default filter starts from the start of today with time independent from date.
        /// Processing site is preset to the user's default site, so a fresh filter is scoped to one
        /// site rather than all.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchPrioritySummaryFilterDTO> callback)
        {
            // The base class builds the new filter and passes it to this lambda, which adjusts it
            // before handing it on to the caller's callback.
            base.CreateDefaultFilter((filter) =>
            {
                // These go through the property setters, which clear the picker values and write
                // null into the time fields of whichever object Filter refers to at that moment.
                TimeFrom = null;
                TimeTo = null;
                // DateTime.Today is midnight of the current local date, so the range starts at the
                // beginning of today; DateTo is left as the base set it.
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                // Called last, so the caller receives the filter with the date and time-mode
                // defaults already applied.
                callback(filter);
            });

            // This runs after base.CreateDefaultFilter returns. It relies on Filter already being
            // the new default by then; if the base completes the callback later, this default site
            // would land on the old filter.
            Filter.ProcessingSiteIds = new List<Guid>();
            // Starts a new list holding only the default site, replacing any earlier site
            // selection.
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            // The time-mode flags were written on the DTO directly, bypassing the setters, so both
            // notifications are raised here for the view.
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged(() => IsTimeLinkedToDate);
            // Marks the filter as unsaved, since it no longer matches any stored filter.
            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies which kind of saved filter this view model reads and writes, so only filters
        /// saved for this report are offered.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            // Fixed to the despatch priority summary filter.
            return ReportFilterNameEnum.ReportDespatchPrioritySummaryFilter;
        }

        /// <summary>
        /// Dates are cleared before saving, so a saved filter never fixes a date range; only the
        /// time of day and the other criteria are stored. Times are stored as ticks alongside the
        /// TimeSpan values.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Clearing these changes the live Filter, which is why CheckFilterSettingsBeforeLoad
            // parks the dates before a later load.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            // The TimeSpan values are also stored as ticks, which UpdateFilterSettingsAfterLoad
            // converts back after a load.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            // The base save step runs only after the dates and ticks have been adjusted.
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// The load sequence is CheckFilterSettingsBeforeLoad, then the load, then
        /// UpdateFilterSettingsAfterLoad. The current DateFrom and DateTo are parked in the time
        /// fields here so they survive the load. Saved filters carry null dates, so without this
        /// step loading a filter would blank the date range the user had on screen.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // The time fields are reused as temporary storage here, so the pickers' values are
            // overwritten until UpdateFilterSettingsAfterLoad sets them again.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            // The base load check runs after the dates are parked.
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // This restores the dates parked before the load. It must run before TimeFrom and
            // TimeTo are reassigned below, because those setters overwrite _timeFrom and _timeTo.
            DateFrom = _timeFrom;
            // DateTo is restored from the parked value in the same way as DateFrom.
            DateTo = _timeTo;
            // Saved filters carry times as ticks, not as TimeSpan. Rebuild the TimeSpan first,
            // then the DateTime shown by the time pickers. Going through the properties keeps
            // Filter.TimeFrom and TimeFrom in step.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            // Assigned through the properties, so their setters convert the value back into
            // Filter.TimeFrom and Filter.TimeTo and notify the pickers.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // The two time modes are treated as mutually exclusive. A loaded filter with both set,
            // or both cleared, falls back to time independent from date, which is the same mode
            // CreateDefaultFilter picks.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                // Example: a loaded filter with both flags false sets independent to true, and the
                // linked setter then finds no change; with both true, only the linked setter
                // changes anything.
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            // The base post-load step runs after the dates, times and flags are settled.
            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion

        /// <summary>
        /// Records which multi-select dialog is open, so the shared confirmation callback knows
        /// which filter list to update.
        /// </summary>
        private enum MultiSelectEnum
        {
            /// <summary>
            /// Each Show method sets one of these values before raising the shared request.
            /// </summary>
            TransferPoint,
            Speciality,
            BudgetHolder,
            Level1,
            Level2,
            ProcessingSite,
            Operator,
            ItemType,
            Category,
            CostCentre,
            /// <summary>
            /// The two priority values are the only entries with no lookup list behind them; their
            /// dialogs are built from fixed rows.
            /// </summary>
            DespatchPriority,
            DisplayPriority,
        }
    }
}
