/*
 * Backs the filter screen for the pack duration report. Its properties read and write a
 * ReportPackDurationFilterDTO held in the base class's Filter, and raise a change notification
 * only when the value actually changes. Thirteen multi-select fields share one dialog path: a Show
 * method builds a SelectedItemViewModel list from a lookup list, records the open field in
 * _selectedItemEnum and raises _selectedItemRequest; on confirmation HandleMultiSelectResponse
 * routes the ticked ids to the matching Update method. InitViewData starts the ILookupsDataService
 * calls that fill the lookup lists, and each lookup-backed Show method opens nothing until its
 * list has arrived. Time-of-day pickers keep DateTime values here and push TimeSpans into the
 * filter; AmendFilterSettingsBeforeSave turns those into ticks and UpdateFilterSettingsAfterLoad
 * turns them back.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.ObjectModel;

#endregion

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under IPackDurationReportFilterViewModel, so callers resolve it by that
    /// interface; the importing constructor receives the lookups service from the container.
    /// </summary>
    [Export(typeof(IPackDurationReportFilterViewModel))]
    public sealed class PackDurationReportFilterViewModel : ReportFilterSearchViewModel<ReportPackDurationFilterDTO>, IPackDurationReportFilterViewModel
    {
        /// <summary>
        /// One value per multi-select dialog. Several values share a lookup list (DespatchLocation
        /// reads the transfer point list; the despatch cost centre and level values read the cost
        /// centre and level lists), so this value, not the list, decides which filter field a
        /// confirmed dialog writes to.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            ProcessingSite,
            CostCentre,
            Level1,
            Level2,
            DespatchLocation,
            DespatchCostCentre,
            DespatchLevel1,
            DespatchLevel2,
            ItemType,
            Priority,
            Category
        }

        #region Fields

        /// <summary>
        /// Source of every lookup list. It is used only in InitViewData, where each call fills one
        /// of the list fields below through its callback.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Each command is created once in the constructor and bound to one Show method; the public
        /// Select...Command properties hand them to the view as ICommand.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectCostCentreCommand;
        private DelegateCommand _selectLevel1Command;
        private DelegateCommand _selectLevel2Command;
        private DelegateCommand _selectDespatchLocationCommand;
        private DelegateCommand _selectDespatchCostCentreCommand;
        private DelegateCommand _selectDespatchLevel1Command;
        private DelegateCommand _selectDespatchLevel2Command;
        private DelegateCommand _selectPackItemTypeCommand;
        private DelegateCommand _selectPriorityCommand;
        private DelegateCommand _selectCategoryCommand;
        /// <summary>
        /// Records which dialog is open. Each Show method writes it before raising the request, and
        /// HandleMultiSelectResponse reads it when the confirmation callback runs, so the response
        /// goes to whichever field was opened last.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The single interaction request shared by all thirteen dialogs; the view subscribes
        /// through SelectedItemRequest and shows the Confirmation's title and item list.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Lookup lists stay null until the matching service callback in InitViewData assigns a
        /// copy, and the Show methods return early while their list is null. The despatch dialogs
        /// read these same lists and have no lists of their own.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _costCentreList;
        private IList<LookupHeaderDTO> _level1List;
        private IList<LookupHeaderDTO> _level2List;
        private IList<LookupHeaderDTO> _itemTypeList;
        /// <summary>
        /// Priority choices are fixed rather than looked up; InitViewData fills this list with
        /// three enum values.
        /// </summary>
        private IList<PackPriorityEnum> _priorityList;
        private IList<LookupHeaderDTO> _categoryList;
        /// <summary>
        /// Match modes offered for the description text, built once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Pickers bind to these DateTime values, while the filter stores only a TimeSpan for the
        /// time of day; each time setter keeps the two in step. CheckFilterSettingsBeforeLoad also
        /// uses these four fields to hold the date ranges during a filter load.
        /// </summary>
        private DateTime? _startTimeFrom;
        private DateTime? _startTimeTo;
        private DateTime? _endTimeFrom;
        private DateTime? _endTimeTo;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public PackDurationReportFilterViewModel(ILookupsDataService dataService)
        {
            // The commands have no can-execute check, so the buttons stay enabled before the
            // lookups load; the Show methods cover that case by returning without opening a
            // dialog.
            _dataService = dataService;
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectDespatchLocationCommand = new DelegateCommand(ShowDespatchLocation);
            _selectDespatchCostCentreCommand = new DelegateCommand(ShowDespatchCostCentre);
            _selectDespatchLevel1Command = new DelegateCommand(ShowDespatchLevel1);
            _selectDespatchLevel2Command = new DelegateCommand(ShowDespatchLevel2);
            _selectPackItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectPriorityCommand = new DelegateCommand(ShowPriority);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);

            // Created once in a readonly field and never replaced, so the view's binding to
            // SelectedItemRequest stays valid for the life of the view model.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Bound by the view; executing it runs ShowTransferPoint, which opens the shared dialog
        /// once the transfer point list has loaded.
        /// </summary>
        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectCostCentreCommand
        {
            get { return _selectCostCentreCommand; }
        }

        public ICommand SelectLevel1Command
        {
            get { return _selectLevel1Command; }
        }

        public ICommand SelectLevel2Command
        {
            get { return _selectLevel2Command; }
        }

        /// <summary>
        /// Opens a dialog fed from the transfer point list, but the selection is stored in
        /// DespatchLocationIds, separately from TransferPointIds.
        /// </summary>
        public ICommand SelectDespatchLocationCommand
        {
            get { return _selectDespatchLocationCommand; }
        }

        public ICommand SelectDespatchCostCentreCommand
        {
            get { return _selectDespatchCostCentreCommand; }
        }

        public ICommand SelectDespatchLevel1Command
        {
            get { return _selectDespatchLevel1Command; }
        }

        public ICommand SelectDespatchLevel2Command
        {
            get { return _selectDespatchLevel2Command; }
        }

        public ICommand SelectPackItemTypeCommand
        {
            get { return _selectPackItemTypeCommand; }
        }

        public ICommand SelectPriorityCommand
        {
            get { return _selectPriorityCommand; }
        }

        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
        }

        /// <summary>
        /// Constant caption; it does not depend on any filter value.
        /// </summary>
        public string Title
        {
            get { return "Item Turn Around Time Report Filter"; }
        }

        /// <summary>
        /// Return dates are stored in the filter's StartDate range, not in a field of their own.
        /// Like the other wrappers here, the setter ignores an equal value, so no notification
        /// fires when nothing changes.
        /// </summary>
        public DateTime? ReturnDateFrom
        {
            get { return Filter.StartDateFrom; }
            set
            {
                if (Filter.StartDateFrom != value)
                {
                    Filter.StartDateFrom = value;
                    RaisePropertyChanged(() => ReturnDateFrom);
                }
            }
        }

        public DateTime? ReturnDateTo
        {
            get { return Filter.StartDateTo; }
            set
            {
                if (Filter.StartDateTo != value)
                {
                    Filter.StartDateTo = value;
                    RaisePropertyChanged(() => ReturnDateTo);
                }
            }
        }

        /// <summary>
        /// Keeps the picker's DateTime locally and writes only its converted TimeSpan to
        /// Filter.StartTimeFrom. Setting null also passes null to ConvertDateToTimeSpan.
        /// </summary>
        public DateTime? StartTimeFrom
        {
            get { return _startTimeFrom; }
            set
            {
                if (_startTimeFrom != value)
                {
                    _startTimeFrom = value;
                    // The TimeSpan is written before the notification is raised, so anything
                    // reacting to StartTimeFrom already sees the updated filter.
                    Filter.StartTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeFrom);
                }
            }
        }

        public DateTime? StartTimeTo
        {
            get { return _startTimeTo; }
            set
            {
                if (_startTimeTo != value)
                {
                    _startTimeTo = value;
                    Filter.StartTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTimeTo);
                }
            }
        }

        /// <summary>
        /// Despatch dates are stored in the filter's EndDate range. CreateDefaultFilter sets
        /// EndDateFrom to today, so a new filter starts with this field already filled.
        /// </summary>
        public DateTime? DespatchDateFrom
        {
            get { return Filter.EndDateFrom; }
            set
            {
                if (Filter.EndDateFrom != value)
                {
                    Filter.EndDateFrom = value;
                    RaisePropertyChanged(() => DespatchDateFrom);
                }
            }
        }

        public DateTime? DespatchDateTo
        {
            get { return Filter.EndDateTo; }
            set
            {
                if (Filter.EndDateTo != value)
                {
                    Filter.EndDateTo = value;
                    RaisePropertyChanged(() => DespatchDateTo);
                }
            }
        }

        /// <summary>
        /// End times follow the same pattern as start times: the DateTime stays in _endTimeFrom and
        /// the TimeSpan goes to Filter.EndTimeFrom.
        /// </summary>
        public DateTime? EndTimeFrom
        {
            get { return _endTimeFrom; }
            set
            {
                if (_endTimeFrom != value)
                {
                    _endTimeFrom = value;
                    Filter.EndTimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeFrom);
                }
            }
        }

        public DateTime? EndTimeTo
        {
            get { return _endTimeTo; }
            set
            {
                if (_endTimeTo != value)
                {
                    _endTimeTo = value;
                    Filter.EndTimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTimeTo);
                }
            }
        }

        /// <summary>
        /// Free text that travels with DescriptionFilterType. The choices for that type come from
        /// DescriptionFilterList.
        /// </summary>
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
        /// The selected value is stored on the filter; the list it is picked from is built in
        /// InitViewData with three entries.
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

        /// <summary>
        /// Duration bounds are kept as separate hour and minute parts and passed through unchanged.
        /// There is no range check and no carry from minutes into hours; DurationFilterType travels
        /// alongside them in the filter.
        /// </summary>
        public int? DurationFromHours
        {
            get { return Filter.DurationFromHours; }
            set
            {
                if (Filter.DurationFromHours != value)
                {
                    Filter.DurationFromHours = value;
                    RaisePropertyChanged(() => DurationFromHours);
                }
            }
        }

        public int? DurationFromMins
        {
            get { return Filter.DurationFromMins; }
            set
            {
                if (Filter.DurationFromMins != value)
                {
                    Filter.DurationFromMins = value;
                    RaisePropertyChanged(() => DurationFromMins);
                }
            }
        }

        public int? DurationToHours
        {
            get { return Filter.DurationToHours; }
            set
            {
                if (Filter.DurationToHours != value)
                {
                    Filter.DurationToHours = value;
                    RaisePropertyChanged(() => DurationToHours);
                }
            }
        }

        public int? DurationToMins
        {
            get { return Filter.DurationToMins; }
            set
            {
                if (Filter.DurationToMins != value)
                {
                    Filter.DurationToMins = value;
                    RaisePropertyChanged(() => DurationToMins);
                }
            }
        }

        public ReportNumericFilterTypeEnum DurationFilterType
        {
            get { return Filter.DurationFilterType; }
            set
            {
                if (Filter.DurationFilterType != value)
                {
                    Filter.DurationFilterType = value;
                    RaisePropertyChanged(() => DurationFilterType);
                }
            }
        }

        /// <summary>
        /// Turning grouping off also turns SeparatePagePerTransferPoint off through its setter, so
        /// the view is notified of both changes. Turning grouping on leaves the page option as it
        /// was.
        /// </summary>
        public bool GroupByTransferPoint
        {
            get { return Filter.GroupByTransferPoint; }
            set
            {
                if (Filter.GroupByTransferPoint != value)
                {
                    Filter.GroupByTransferPoint = value;
                    RaisePropertyChanged(() => GroupByTransferPoint);
                    if (value == false)
                        SeparatePagePerTransferPoint = false;
                }
            }
        }

        /// <summary>
        /// Can be set on its own, but GroupByTransferPoint resets it to false whenever grouping is
        /// switched off.
        /// </summary>
        public bool SeparatePagePerTransferPoint
        {
            get { return Filter.SeparatePagePerTransferPoint; }
            set
            {
                if (Filter.SeparatePagePerTransferPoint != value)
                {
                    Filter.SeparatePagePerTransferPoint = value;
                    RaisePropertyChanged(() => SeparatePagePerTransferPoint);
                }
            }
        }

        /// <summary>
        /// Nullable, so it has three states (true, false and null), and each is passed to the
        /// filter as given.
        /// </summary>
        public bool? WasLocked
        {
            get { return Filter.WasLocked; }
            set
            {
                if (Filter.WasLocked != value)
                {
                    Filter.WasLocked = value;
                    RaisePropertyChanged(() => WasLocked);
                }
            }
        }

        /// <summary>
        /// Normally filled by InitViewData writing the field directly; assigning through this
        /// setter replaces the collection and notifies the view.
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

        /// <summary>
        /// Exposed as IInteractionRequest so the view can only subscribe; only ShowMultiSelect
        /// raises it.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises the shared request with the prepared list as its content. The callback acts only
        /// when the dialog is confirmed, so cancelling leaves the filter untouched. It also casts
        /// Content back to List&lt;SelectedItemViewModel&gt;, so the dialog must leave a list of
        /// that type there.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routes by the field recorded when the dialog opened. A value without a case would be
            // ignored, but each enum value has one here.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.CostCentre:
                    UpdateCostCentreFilter(response);
                    break;
                case MultiSelectEnum.Level1:
                    UpdateLevel1Filter(response);
                    break;
                case MultiSelectEnum.Level2:
                    UpdateLevel2Filter(response);
                    break;
                case MultiSelectEnum.DespatchLocation:
                    UpdateDespatchLocationFilter(response);
                    break;
                case MultiSelectEnum.DespatchCostCentre:
                    UpdateDespatchCostCentreFilter(response);
                    break;
                case MultiSelectEnum.DespatchLevel1:
                    UpdateDespatchLevel1Filter(response);
                    break;
                case MultiSelectEnum.DespatchLevel2:
                    UpdateDespatchLevel2Filter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Priority:
                    UpdatePriorityFilter(response);
                    break;
                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
                    break;
            }
        }

        /// <summary>
        /// When reset is true, every multi-select field is cleared except processing sites, which
        /// fall back to a one-item list holding the default site from AuthorizationService. When
        /// reset is false, empty lists become null, so a dialog confirmed with nothing ticked
        /// behaves like a field never set. Nothing happens while Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter != null)
            {
                if (reset)
                {
                    Filter.TransferPointIds = null;
                    Filter.SpecialityIds = null;
                    // A fresh list is created before the add, so the default site replaces any
                    // earlier processing site selection rather than joining it.
                    Filter.ProcessingSiteIds = new List<Guid>();
                    Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                    Filter.CostCentreIds = null;
                    Filter.Level1Ids = null;
                    Filter.Level2Ids = null;
                    Filter.DespatchLocationIds = null;
                    Filter.DespatchCostCentreIds = null;
                    Filter.DespatchLevel1Ids = null;
                    Filter.DespatchLevel2Ids = null;
                    Filter.ItemTypeIds = null;
                    Filter.PriorityList = null;
                    Filter.PackCategoryIds = null;
                }
                else
                {
                    // Example: confirming the transfer point dialog with no boxes ticked stores an
                    // empty list, and this check turns it into null before the search runs.
                    if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                        Filter.TransferPointIds = null;

                    if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                        Filter.SpecialityIds = null;

                    if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                        Filter.ProcessingSiteIds = null;

                    if (Filter.CostCentreIds != null && Filter.CostCentreIds.Count == 0)
                        Filter.CostCentreIds = null;

                    if (Filter.Level1Ids != null && Filter.Level1Ids.Count == 0)
                        Filter.Level1Ids = null;

                    if (Filter.Level2Ids != null && Filter.Level2Ids.Count == 0)
                        Filter.Level2Ids = null;

                    if (Filter.DespatchLocationIds != null && Filter.DespatchLocationIds.Count == 0)
                        Filter.DespatchLocationIds = null;

                    if (Filter.DespatchCostCentreIds != null && Filter.DespatchCostCentreIds.Count == 0)
                        Filter.DespatchCostCentreIds = null;

                    if (Filter.DespatchLevel1Ids != null && Filter.DespatchLevel1Ids.Count == 0)
                        Filter.DespatchLevel1Ids = null;

                    if (Filter.DespatchLevel2Ids != null && Filter.DespatchLevel2Ids.Count == 0)
                        Filter.DespatchLevel2Ids = null;

                    if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                        Filter.ItemTypeIds = null;

                    // PriorityList holds enum values rather than Guids, but empty is normalised to
                    // null in the same way as the id lists.
                    if (Filter.PriorityList != null && Filter.PriorityList.Count == 0)
                        Filter.PriorityList = null;

                    if (Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count == 0)
                        Filter.PackCategoryIds = null;
                }
            }
        }

        /// <summary>
        /// fieldId must match one of the filter property names exactly; any other string falls
        /// through and changes nothing. Each case sets the field to null and raises the matching
        /// Is...Selected property so the view updates its selected indicator.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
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
                    
                case "ProcessingSiteIds":
                    // Clearing processing sites here leaves them null; unlike
                    // ResetMultiSiteLists(true), it does not restore the default site.
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                    
                case "CostCentreIds":
                    Filter.CostCentreIds = null;
                    RaisePropertyChanged(() => IsCostCentreSelected);
                    break;
                    
                case "Level1Ids":
                    Filter.Level1Ids = null;
                    RaisePropertyChanged(() => IsLevel1Selected);
                    break;
                    
                case "Level2Ids":
                    Filter.Level2Ids = null;
                    RaisePropertyChanged(() => IsLevel2Selected);
                    break;
                    
                case "DespatchLocationIds":
                    Filter.DespatchLocationIds = null;
                    RaisePropertyChanged(() => IsDespatchLocationSelected);
                    break;
                    
                case "DespatchCostCentreIds":
                    Filter.DespatchCostCentreIds = null;
                    RaisePropertyChanged(() => IsDespatchCostCentreSelected);
                    break;
                    
                case "DespatchLevel1Ids":
                    Filter.DespatchLevel1Ids = null;
                    RaisePropertyChanged(() => IsDespatchLevel1Selected);
                    break;
                    
                case "DespatchLevel2Ids":
                    Filter.DespatchLevel2Ids = null;
                    RaisePropertyChanged(() => IsDespatchLevel2Selected);
                    break;
                    
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                    
                case "PriorityList":
                    Filter.PriorityList = null;
                    RaisePropertyChanged(() => IsPrioritySelected);
                    break;
                    
                // The key is PackCategoryIds, the filter property name, not Category, the enum
                // value used for the dialog.
                case "PackCategoryIds":
                    Filter.PackCategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;
            }
        }

        // multi TransferPoint select code
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Set before the list is built so that HandleMultiSelectResponse routes the confirmed
            // result to UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var list = new List<SelectedItemViewModel>();
            // With show-inactive on, every transfer point is offered. Otherwise inactive points
            // are dropped unless already selected, so a saved selection of a point that is now
            // inactive stays visible and can be unticked.
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.TransferPointIds != null) && Filter.TransferPointIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.TransferPointIds != null)
            {
                // Pre-ticks the current selection. Example: with TransferPointIds holding A and C
                // and the list A, B, C, items A and C open ticked and B opens unticked.
                foreach (var item in list.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the whole selection with the ticked ids, in dialog order. A null response
        /// leaves the filter unchanged; a confirmation with nothing ticked stores an empty list,
        /// which IsTransferPointSelected reports as false.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty list. It reads Filter without a null check, so it
        /// throws if the view binds before Filter exists.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        // multi Speciality select code

        private void ShowSpeciality()
        {
            // Returns without a dialog until GetAllPackSpecialities has called back.
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _specialityList)
                {
                    // Inactive specialities are kept only when SpecialityIds already contains
                    // them, so previous choices survive the inactive filter.
                    if (item.IsActive || ((Filter != null) && (Filter.SpecialityIds != null) && Filter.SpecialityIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in list.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The Where and Select build a new list each time, so the filter never shares the
                // dialog's item list.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        // multi ProcessingSite select code

        private void ShowProcessingSite()
        {
            // Returns without a dialog until GetAllProcessingSiteLocations has called back.
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // CreateDefaultFilter pre-fills ProcessingSiteIds with the default site, so
                    // that site is listed here even when it is inactive.
                    if (item.IsActive || ((Filter != null) && (Filter.ProcessingSiteIds != null) && Filter.ProcessingSiteIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in list.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Confirming with nothing ticked removes the default site as well, and Search then
                // turns the empty list into null.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        // multi CostCentre select code

        private void ShowCostCentre()
        {
            // Returns without a dialog until GetAllCostCentres has called back;
            // ShowDespatchCostCentre waits on the same list.
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.CostCentre;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _costCentreList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _costCentreList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.CostCentreIds != null) && Filter.CostCentreIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.CostCentreIds != null)
            {
                foreach (var item in list.Where(x => Filter.CostCentreIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Cost Centre");
        }

        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Only CostCentreIds is replaced; a despatch cost centre selection made from the
                // same list stays as it was.
                Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        public bool IsCostCentreSelected
        {
            get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; }
        }

        // multi Level1 select code

        private void ShowLevel1()
        {
            // Returns without a dialog until GetAllLevel1s has called back; ShowDespatchLevel1
            // waits on the same list.
            if (_level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level1;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level1List)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _level1List)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.Level1Ids != null) && Filter.Level1Ids.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.Level1Ids != null)
            {
                foreach (var item in list.Where(x => Filter.Level1Ids.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Level 1");
        }

        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Writes only Level1Ids, even though the despatch level 1 dialog offers the same
                // items.
                Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        public bool IsLevel1Selected
        {
            get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; }
        }

        // multi Level2 select code

        private void ShowLevel2()
        {
            // Returns without a dialog until GetAllLevel2s has called back; ShowDespatchLevel2
            // waits on the same list.
            if (_level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level2;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level2List)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _level2List)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.Level2Ids != null) && Filter.Level2Ids.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.Level2Ids != null)
            {
                foreach (var item in list.Where(x => Filter.Level2Ids.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Level 2");
        }

        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Writes only Level2Ids, even though the despatch level 2 dialog offers the same
                // items.
                Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        public bool IsLevel2Selected
        {
            get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; }
        }

        /// <summary>
        /// Sources its items from the transfer point list, so it opens only after
        /// GetAllTransferPoints has called back. Like that list, its items appear in Description
        /// order.
        /// </summary>
        private void ShowDespatchLocation()
        {
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DespatchLocation;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    // The kept-if-selected check reads DespatchLocationIds, not TransferPointIds,
                    // so an inactive point ticked only as a transfer point is hidden here.
                    if (item.IsActive || ((Filter != null) && (Filter.DespatchLocationIds != null) && Filter.DespatchLocationIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.DespatchLocationIds != null)
            {
                foreach (var item in list.Where(x => Filter.DespatchLocationIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Despatch Location");
        }

        private void UpdateDespatchLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores the result under DespatchLocationIds; TransferPointIds is not touched.
                Filter.DespatchLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDespatchLocationSelected);
            }
        }

        public bool IsDespatchLocationSelected
        {
            get { return Filter.DespatchLocationIds != null && Filter.DespatchLocationIds.Count > 0; }
        }

        // multi DespatchCostCentre select code

        private void ShowDespatchCostCentre()
        {
            // Reuses the cost centre list; the DespatchCostCentre value recorded below sends the
            // result to DespatchCostCentreIds.
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DespatchCostCentre;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _costCentreList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _costCentreList)
                {
                    // Inactive cost centres stay listed only when DespatchCostCentreIds already
                    // holds them.
                    if (item.IsActive || ((Filter != null) && (Filter.DespatchCostCentreIds != null) && Filter.DespatchCostCentreIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.DespatchCostCentreIds != null)
            {
                foreach (var item in list.Where(x => Filter.DespatchCostCentreIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Despatch Cost Centre");
        }

        private void UpdateDespatchCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces DespatchCostCentreIds only; CostCentreIds keeps its own selection.
                Filter.DespatchCostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDespatchCostCentreSelected);
            }
        }

        public bool IsDespatchCostCentreSelected
        {
            get { return Filter.DespatchCostCentreIds != null && Filter.DespatchCostCentreIds.Count > 0; }
        }

        // multi DespatchLevel1 select code

        private void ShowDespatchLevel1()
        {
            // Reuses the level 1 list; the DespatchLevel1 value recorded below sends the result to
            // DespatchLevel1Ids.
            if (_level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DespatchLevel1;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level1List)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _level1List)
                {
                    // Inactive items stay listed only when DespatchLevel1Ids already holds them.
                    if (item.IsActive || ((Filter != null) && (Filter.DespatchLevel1Ids != null) && Filter.DespatchLevel1Ids.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.DespatchLevel1Ids != null)
            {
                foreach (var item in list.Where(x => Filter.DespatchLevel1Ids.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Despatch Level 1");
        }

        private void UpdateDespatchLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.DespatchLevel1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDespatchLevel1Selected);
            }
        }

        public bool IsDespatchLevel1Selected
        {
            get { return Filter.DespatchLevel1Ids != null && Filter.DespatchLevel1Ids.Count > 0; }
        }

        // multi DespatchLevel2 select code

        private void ShowDespatchLevel2()
        {
            // Reuses the level 2 list; the DespatchLevel2 value recorded below sends the result to
            // DespatchLevel2Ids.
            if (_level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DespatchLevel2;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level2List)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _level2List)
                {
                    // Inactive items stay listed only when DespatchLevel2Ids already holds them.
                    if (item.IsActive || ((Filter != null) && (Filter.DespatchLevel2Ids != null) && Filter.DespatchLevel2Ids.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.DespatchLevel2Ids != null)
            {
                foreach (var item in list.Where(x => Filter.DespatchLevel2Ids.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Despatch Level 2");
        }

        private void UpdateDespatchLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.DespatchLevel2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDespatchLevel2Selected);
            }
        }

        public bool IsDespatchLevel2Selected
        {
            get { return Filter.DespatchLevel2Ids != null && Filter.DespatchLevel2Ids.Count > 0; }
        }

        // multi ItemType select code

        private void ShowItemType()
        {
            // Returns without a dialog until GetAllCombinedPackItemTypes has called back.
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _itemTypeList)
                {
                    // Inactive item types stay listed only when ItemTypeIds already holds them.
                    if (item.IsActive || ((Filter != null) && (Filter.ItemTypeIds != null) && Filter.ItemTypeIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var item in list.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stored under ItemTypeIds; a confirmation with nothing ticked becomes null at the
                // next Search.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        // multi Priority select code

        private void ShowPriority()
        {
            // Has no null guard because _priorityList is filled synchronously in InitViewData
            // rather than by a service callback. The inactive filter does not apply, so all three
            // priorities are offered each time.
            _selectedItemEnum = MultiSelectEnum.Priority;
            var list = new List<SelectedItemViewModel>();

            // Priorities carry no ids, so the enum's ToString text is passed as the first two
            // constructor arguments, and the dialog lists them in the order Medium, Low, High.
            foreach (var item in _priorityList)
                list.Add(new SelectedItemViewModel(item.ToString(), item.ToString(), true));

            ////select any previous selections
            if (Filter != null && Filter.PriorityList != null)
            {
                // Previous choices are matched by comparing Name with each stored priority's text.
                foreach (var item in Filter.PriorityList)
                    list.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
            }

            ShowMultiSelect(list, "Select Priority");
        }

        private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Rebuilt from scratch each time. Enum.Parse reverses the ToString used in
                // ShowPriority; for example, an item named High parses back to
                // PackPriorityEnum.High.
                Filter.PriorityList = new List<PackPriorityEnum>();
                foreach (var item in response.Where(x => x.IsSelected))
                    Filter.PriorityList.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));

                RaisePropertyChanged(() => IsPrioritySelected);
            }
        }

        /// <summary>
        /// Same rule as the id-based checks: true only when at least one priority is stored.
        /// </summary>
        public bool IsPrioritySelected
        {
            get { return Filter.PriorityList != null && Filter.PriorityList.Count > 0; }
        }

        // multi Category select code

        private void ShowCategory()
        {
            // Returns without a dialog until GetAllPackCategories has called back.
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;
            var list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _categoryList)
                    list.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _categoryList)
                {
                    // Inactive categories stay listed only when PackCategoryIds already holds
                    // them.
                    if (item.IsActive || ((Filter != null) && (Filter.PackCategoryIds != null) && Filter.PackCategoryIds.Contains(item.Id)))
                        list.Add(new SelectedItemViewModel(item));
                }
            }

            ////select any previous selections
            if (Filter != null && Filter.PackCategoryIds != null)
            {
                foreach (var item in list.Where(x => Filter.PackCategoryIds.Contains(x.Id)))
                    item.IsSelected = true;
            }
            ShowMultiSelect(list, "Select Category");
        }

        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The result is stored under PackCategoryIds, the same name ClearMultiSelection
                // and ResetMultiSiteLists use.
                Filter.PackCategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public bool IsCategorySelected
        {
            get { return Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count > 0; }
        }

        #endregion

        #region Service Access

        /// <summary>
        /// Loads view data in a fixed order: base state, then the time pickers from the filter's
        /// TimeSpans, then the fixed choice lists, then the asynchronous lookups.
        /// </summary>
        protected override void InitViewData()
        {
            // Must be first to ensure correct times are loaded
            base.InitViewData();

            // Each call passes a setter lambda; when the helper invokes it, the value goes through
            // the property, so the DateTime field is set, a TimeSpan is written back to Filter and
            // the view is notified.
            ConvertFilterTimeSpanToDate(Filter.StartTimeFrom, value => StartTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.StartTimeTo, value => StartTimeTo = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeFrom, value => EndTimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.EndTimeTo, value => EndTimeTo = value);

            // The null check lets a second InitViewData call reuse the existing collection instead
            // of adding duplicate entries. The field is assigned directly, so no
            // DescriptionFilterList notification is raised here.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Starts);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // Built once, in the order the priority dialog shows: Medium, Low, High.
            if (_priorityList == null)
            {
                _priorityList = new List<PackPriorityEnum>();
                _priorityList.Add(PackPriorityEnum.Medium);
                _priorityList.Add(PackPriorityEnum.Low);
                _priorityList.Add(PackPriorityEnum.High);
            }

            // The lookup lists are filled inside the service callbacks. The Show methods enumerate
            // these fields, so they open no dialog until the callbacks have run. The processing
            // site and transfer point lists are sorted by Description.
            _dataService.GetAllCombinedPackItemTypes(list => _itemTypeList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllProcessingSiteLocations(list => _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
            // Because this list is sorted, the despatch location dialog, which reads the same
            // list, also shows points in Description order.
            _dataService.GetAllTransferPoints(list => _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
            _dataService.GetAllPackSpecialities(list => _specialityList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllCostCentres(list => _costCentreList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllLevel1s(list => _level1List = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllLevel2s(list => _level2List = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllPackCategories(list => _categoryList = new List<LookupHeaderDTO>(list), true);
        }

        /// <summary>
        /// Empty selections are normalised to null before the base search runs, so this call must
        /// come first.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The wrapped callback clears the four time pickers and sets the despatch-from date to the
        /// start of today before passing the filter on.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackDurationFilterDTO> callback)
        {
            // The wrapper resets the four time pickers through their setters and sets EndDateFrom
            // on the new filter before passing it to the caller's callback, so the callback
            // receives the adjusted filter.
            base.CreateDefaultFilter(filter =>
            {
                StartTimeFrom = null;
                StartTimeTo = null;
                EndTimeFrom = null;
                EndTimeTo = null;
                filter.EndDateFrom = DateTime.Today;
                callback(filter);
            });
            // These lines run after base.CreateDefaultFilter returns and act on the current
            // Filter. They seed processing sites with the default site so that
            // IsProcessingSiteSelected reads true.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackDurationReportFilter;
        }

        /// <summary>
        /// Clearing the four date bounds means a saved filter carries no fixed date ranges, and
        /// times are kept only in their tick fields through ConvertTimeSpanToTicks. The base method
        /// runs last so it sees the amended filter.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.StartDateFrom = default( DateTime? );
            Filter.StartDateTo = default( DateTime? );
            Filter.EndDateFrom = default( DateTime? );
            Filter.EndDateTo = default( DateTime? );
            Filter.StartTimeFromTicks = ConvertTimeSpanToTicks(Filter.StartTimeFrom);
            Filter.StartTimeToTicks = ConvertTimeSpanToTicks(Filter.StartTimeTo);
            Filter.EndTimeFromTicks = ConvertTimeSpanToTicks(Filter.EndTimeFrom);
            Filter.EndTimeToTicks = ConvertTimeSpanToTicks(Filter.EndTimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Copies the four date bounds into the time-picker fields, which here serve only as
        /// holding slots. The fields are written directly, so no setter runs and the filter's
        /// TimeSpans stay as they are. UpdateFilterSettingsAfterLoad reads the slots back.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _startTimeFrom = Filter.StartDateFrom;
            _startTimeTo = Filter.StartDateTo;
            _endTimeFrom = Filter.EndDateFrom;
            _endTimeTo = Filter.EndDateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The held dates are restored first because the time setters further down overwrite
            // these same four fields.
            ReturnDateFrom = _startTimeFrom;
            ReturnDateTo = _startTimeTo;
            DespatchDateFrom = _endTimeFrom;
            DespatchDateTo = _endTimeTo;

            // Each TimeSpan is rebuilt from its ticks before ConvertTimeSpanToDate reads it; with
            // the order swapped, the pickers would show the times from before the load.
            Filter.StartTimeFrom = ConvertTicksToTimeSpan(Filter.StartTimeFromTicks);
            Filter.StartTimeTo = ConvertTicksToTimeSpan(Filter.StartTimeToTicks);

            // Going through the setters notifies the view and writes a TimeSpan converted from the
            // new DateTime back to Filter.StartTimeFrom.
            StartTimeFrom = ConvertTimeSpanToDate(Filter.StartTimeFrom);
            StartTimeTo = ConvertTimeSpanToDate(Filter.StartTimeTo);

            Filter.EndTimeFrom = ConvertTicksToTimeSpan(Filter.EndTimeFromTicks);
            Filter.EndTimeTo = ConvertTicksToTimeSpan(Filter.EndTimeToTicks);

            EndTimeFrom = ConvertTimeSpanToDate(Filter.EndTimeFrom);
            EndTimeTo = ConvertTimeSpanToDate(Filter.EndTimeTo);

            // The base update runs last, after every date and time has been rebuilt.
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion
    }
}
