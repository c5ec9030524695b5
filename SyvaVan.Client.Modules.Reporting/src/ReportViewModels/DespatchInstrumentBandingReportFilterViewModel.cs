/*
 * Drives a report filter screen: the scalar properties read and write straight through to the
 * Filter DTO held by the generic ReportFilterSearchViewModel base, and raise a change notice only
 * when the value differs. InitViewData asks ILookupsDataService for the lookup lists, and each
 * list lands in a private field when its callback runs. Each Select command turns one cached list
 * into SelectedItemViewModel rows, ticks the ids already in the filter and raises the shared
 * SelectedItemRequest. When that dialog is confirmed, HandleMultiSelectResponse uses the
 * _selectedItemEnum value that the Show method set to pick the Filter id list to overwrite. Times
 * are bound as DateTime? but kept on the filter as TimeSpan, and as ticks in a saved filter.
 * Overrides of Search, CreateDefaultFilter and the save and load hooks tidy the id lists, set
 * defaults and carry dates and times across a saved filter.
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
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, and built through the ImportingConstructor below.
    /// Filter, IsShowInactive, AuthorizationService and the save and load hook methods come from
    /// the base class, typed here to ReportDespatchInstrumentBandingFilterDTO.
    /// </summary>
    [Export(typeof(IDespatchInstrumentBandingReportFilterViewModel))]
    public sealed class DespatchInstrumentBandingReportFilterViewModel : 
        ReportFilterSearchViewModel<ReportDespatchInstrumentBandingFilterDTO>, IDespatchInstrumentBandingReportFilterViewModel
    {
        /// <summary>
        /// One member per multi-select dialog. The Show methods store it in _selectedItemEnum, and
        /// HandleMultiSelectResponse switches on it to choose which Update method gets the
        /// confirmed rows.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            BudgetHolder,
            Level1,
            Level2,
            ProcessingSite,
            Operator,
            ItemType,
            Category,
            CostCentre
        }

        /// <summary>
        /// Source of every lookup list. Its Get methods take a callback that stores the result, so
        /// the lists fill in whenever the callbacks run, not when InitViewData returns.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Created once in the constructor and exposed as ICommand. Only the operator command has a
        /// can-execute check; the other Show methods test their own list and return quietly when it
        /// is still null.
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

        /// <summary>
        /// Names the dialog that is open. A Show method sets it just before raising the shared
        /// request, and the confirmation callback reads it. It must still name that dialog when the
        /// callback runs, or the response goes into another filter list.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One InteractionRequest serves all ten dialogs. The view listens to it through
        /// SelectedItemRequest, and each Show method raises it with its own title and rows.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup caches. Each stays null until its data-service callback in InitViewData assigns
        /// it, and the Show methods and ShowOperatorEnabled test for that null. Transfer points,
        /// operators and processing sites are ForeignKeyItem lists sorted by Description. The
        /// others are LookupHeaderDTO lists in the order the service returns them.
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
        /// Fixed choice lists for the description match type and the summary grouping. InitViewData
        /// builds them on its first call and keeps them after that.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<SelectedItemViewModel> _summaryGroupList;

        /// <summary>
        /// DateTime values bound to the time pickers, while the filter keeps TimeFrom and TimeTo as
        /// TimeSpan. During a load, CheckFilterSettingsBeforeLoad also uses these fields to hold
        /// the filter's dates until UpdateFilterSettingsAfterLoad puts them back.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        [ImportingConstructor]
        public DespatchInstrumentBandingReportFilterViewModel(ILookupsDataService dataService)
        {
            // Kept for InitViewData, which makes every lookup request. The constructor itself
            // loads nothing, so all lists start null.
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // ShowOperatorEnabled keeps this command disabled until the operator list exists. The
            // operator callback in InitViewData calls RaiseCanExecuteChanged so the bound control
            // checks again. This is also why ShowOperator has no null check of its own.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);

            // Created before any command can run, because every Show method reaches it through
            // ShowMultiSelect.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectBudgetHolderCommand
        {
            get { return _selectBudgetHolderCommand; }
        }

        public ICommand SelectLevel1Command
        {
            get { return _selectLevel1Command; }
        }

        public ICommand SelectLevel2Command
        {
            get { return _selectLevel2Command; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
        }

        public ICommand SelectCostCentreCommand
        {
            get { return _selectCostCentreCommand; }
        }

        /// <summary>
        /// Constant text for the view header; nothing in the class changes it.
        /// </summary>
        public string Title
        {
            get { return "Instrument Banding Report Filter"; }
        }

        #region Base Properties - Both Screen and Saved Filters

        /// <summary>
        /// Every property in this region follows the same rule: read and write the Filter field
        /// directly, and raise PropertyChanged only when the new value differs. Writing the same
        /// value again sends no notice. All of them dereference Filter, so they need a filter to
        /// exist before the view binds.
        /// </summary>
        public bool ShowDetails
        {
            get { return Filter.ShowDetails; }
            set
            {
                if (Filter.ShowDetails != value)
                {
                    Filter.ShowDetails = value;
                    RaisePropertyChanged(() => ShowDetails);
                }
            }
        }

        /// <summary>
        /// The date range stays on the filter only while the screen is in use.
        /// AmendFilterSettingsBeforeSave clears both dates before a save, so saved filters never
        /// carry them.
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

        /// <summary>
        /// The setter keeps two copies in step. _timeFrom holds the DateTime the picker binds to,
        /// and Filter.TimeFrom holds the TimeSpan that ConvertDateToTimeSpan makes from it. A
        /// change through this setter always updates both.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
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

        /// <summary>
        /// Same pairing as TimeFrom: _timeTo for the picker, and Filter.TimeTo as the converted
        /// TimeSpan.
        /// </summary>
        public DateTime? TimeTo
        {
            get { return _timeTo; }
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

        /// <summary>
        /// This flag and IsTimeIndependentFromDate are shown as a pair, so each setter raises a
        /// notice for both. The setter writes only its own flag. If a loaded filter has both flags
        /// equal, UpdateFilterSettingsAfterLoad sets independent to true and linked to false.
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get { return Filter.IsTimeLinkedToDate; }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        /// <summary>
        /// Mirror of IsTimeLinkedToDate: it writes only its own flag but raises both notices so
        /// every binding to either flag refreshes.
        /// </summary>
        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                }
            }
        }
        #endregion Base Properties - Both Screen and Saved Filters

        #region Base Properties - Screen Only Filters
        /// <summary>
        /// Properties from here to the region end are bound to screen fields and pass straight
        /// through to the Filter DTO, with the same change-only notification.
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
        /// Chosen from DescriptionFilterList, which InitViewData fills with Exact, Wildcard and
        /// Anywhere.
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
        /// Nullable, so the field can be left empty; a null LotNumber is stored as null on the
        /// filter.
        /// </summary>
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

        /// <summary>
        /// Plain int passed through unchanged; this class gives the number no meaning of its own.
        /// </summary>
        public int BandBy
        {
            get { return Filter.BandBy; }
            set
            {
                if (Filter.BandBy != value)
                {
                    Filter.BandBy = value;
                    RaisePropertyChanged(() => BandBy);
                }
            }
        }

        /// <summary>
        /// Nullable bool, so the filter can hold true, false or no choice at all (null).
        /// </summary>
        public Boolean? IsTrackable
        {
            get { return Filter.IsTrackable; }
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
            get { return Filter.InvoiceRef; }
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
        /// Enum value for the summary grouping. The SummaryGroupList rows carry the matching enum
        /// names as strings, built with ToString in InitViewData.
        /// </summary>
        public ReportFilterLookupsEnum SummaryGroup
        {
            get { return Filter.SummaryGroup; }
            set
            {
                if (Filter.SummaryGroup != value)
                {
                    Filter.SummaryGroup = value;
                    RaisePropertyChanged(() => SummaryGroup);
                }
            }
        }

        /// <summary>
        /// InitViewData assigns the backing field directly, so building the list raises no notice.
        /// Only a later assignment through this setter does.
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
        /// Same as DescriptionFilterList: the first build writes the field, and only replacing the
        /// collection through this setter notifies the view.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> SummaryGroupList
        {
            get { return _summaryGroupList; }
            set
            {
                if (_summaryGroupList != value)
                {
                    _summaryGroupList = value;
                    RaisePropertyChanged(() => SummaryGroupList);
                }
            }
        }
        #endregion Base Properties - Screen Only Filters

        #region Interaction events
        /// <summary>
        /// Exposed as the interface type so the view can attach its dialog trigger. Raising the
        /// request stays inside this class.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Wraps the rows in a Confirmation and raises the shared request. The callback runs only
        /// once the dialog closes, so the filter changes later and not during this call.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation {Title = title, Content = content},
            confirmation =>
            {
                // A dialog that is cancelled or closed unconfirmed leaves the filter and the
                // Is…Selected flags as they were.
                if (confirmation.Confirmed)
                {
                    // The cast needs the dialog to hand back a List<SelectedItemViewModel> in
                    // Content; any other type throws InvalidCastException here.
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Routes the confirmed rows by _selectedItemEnum. Each branch overwrites one Filter id
        /// list with the ticked ids and raises that list's Is…Selected notice. No default branch
        /// exists, so a value outside the enum does nothing.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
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
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Does nothing when Filter is null. With reset true, every id list is cleared to null
        /// except processing sites, which go back to the user's default site. With reset false,
        /// each list that is empty becomes null and lists with ids are left alone.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }
            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                // Processing site is the one list that does not end up null: it is rebuilt with
                // AuthorizationService.DefaultSiteLocationId, the same value CreateDefaultFilter
                // uses.
                Filter.ProcessingSiteIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
                Filter.PackCategoryIds = null;
                Filter.CostCentreIds = null;
            }
            else
            {
                // Search calls this branch, so a dialog confirmed with nothing ticked (an empty
                // list) goes out the same way as a list never chosen (null). Example:
                // TransferPointIds = [] becomes null, while [id1] stays as it is.
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }
                if (Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count == 0)
                {
                    Filter.BudgetHolderIds = null;
                }
                if (Filter.Level1Ids != null && Filter.Level1Ids.Count == 0)
                {
                    Filter.Level1Ids = null;
                }
                if (Filter.Level2Ids != null && Filter.Level2Ids.Count == 0)
                {
                    Filter.Level2Ids = null;
                }
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }
                if (Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count == 0)
                {
                    Filter.PackCategoryIds = null;
                }
                if (Filter.CostCentreIds != null && Filter.CostCentreIds.Count == 0)
                {
                    Filter.CostCentreIds = null;
                }
            }
        }

        /// <summary>
        /// Overrides a base hook that passes the filter property name. It nulls that list and
        /// raises its Is…Selected notice. A fieldId that matches no case changes nothing.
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

                // The category list is stored as PackCategoryIds, but its notice is
                // IsCategorySelected.
                case "PackCategoryIds":
                    Filter.PackCategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;

                case "CostCentreIds":
                    Filter.CostCentreIds = null;
                    RaisePropertyChanged(() => IsCostCentreSelected);
                    break;
            }
        }
        
#endregion

        #region Transfer Point
        /// <summary>
        /// Pattern shared by all ten Show methods: check the cache, record the dialog in
        /// _selectedItemEnum, build the rows, tick the ones already chosen, then raise the dialog.
        /// The enum is set only after the null check, so an early return leaves the previous value
        /// in place.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var viewModelList = new List<SelectedItemViewModel>();

            // When IsShowInactive (from the base) is true, every row is offered whether or not it
            // is active.
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    // When inactive rows are hidden, a row is still kept if its id is already in
                    // the filter, so a chosen item that has since gone inactive can still be seen
                    // and unticked. Example: A active, B inactive, C active, and TransferPointIds
                    // = [B] gives the rows A, B, C with B ticked. With TransferPointIds null, the
                    // rows are A and C.
                    if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // A second pass ticks the rows whose Id is in the filter list. Ids in the filter with
            // no row here get no row, but they stay in the filter until the dialog is confirmed.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.TransferPointIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }

            ShowMultiSelect(viewModelList, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the whole filter list with the ids of the ticked rows, in row order. A null
        /// response is ignored. Confirming with nothing ticked stores an empty list, not null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // ToList makes a new list, so the filter does not share the dialog's row
                // collection.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }
        
        /// <summary>
        /// True only when at least one id is chosen. Null and empty both read as "none". Filter
        /// must not be null when this is read.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }
        #endregion Transfer Point

        #region Speciality
        /// <summary>
        /// Same flow as ShowTransferPoint, over the speciality lookups and Filter.SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _specialityList)
                {
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.SpecialityIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }
            ShowMultiSelect(viewModelList, "Select Speciality");
        }

        /// <summary>
        /// Overwrites SpecialityIds with the ticked ids; a null response leaves it unchanged.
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
        /// False for both null and empty SpecialityIds.
        /// </summary>
        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }
        #endregion Speciality

        #region Budget Holder
        /// <summary>
        /// Same flow as ShowTransferPoint, over the budget holder lookups and
        /// Filter.BudgetHolderIds.
        /// </summary>
        private void ShowBudgetHolder()
        {
            if (_budgetHolderList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.BudgetHolder;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _budgetHolderList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _budgetHolderList)
                {
                    if (item.IsActive || (Filter != null && Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.BudgetHolderIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.BudgetHolderIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }

            ShowMultiSelect(viewModelList, "Select Budget Holder");
        }

        /// <summary>
        /// Overwrites BudgetHolderIds with the ticked ids and refreshes IsBudgetHolderSelected.
        /// </summary>
        private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.BudgetHolderIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }
        
        /// <summary>
        /// False for both null and empty BudgetHolderIds.
        /// </summary>
        public bool IsBudgetHolderSelected
        {
            get { return Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count > 0; }
        }
        #endregion Budget Holder

        #region Level1
        /// <summary>
        /// Same flow as ShowTransferPoint, over the Level1 lookups and Filter.Level1Ids.
        /// </summary>
        private void ShowLevel1()
        {
            if (_level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level1;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _level1List)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _level1List)
                {
                    if (item.IsActive || (Filter != null && Filter.Level1Ids != null && Filter.Level1Ids.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.Level1Ids != null)
            {
                var filtered = viewModelList.Where(x => Filter.Level1Ids.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }

            ShowMultiSelect(viewModelList, "Select Level 1");
        }

        /// <summary>
        /// Overwrites Level1Ids with the ticked ids; a null response leaves it unchanged.
        /// </summary>
        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }
        
        public bool IsLevel1Selected
        {
            get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; }
        }

        #endregion Level1

        #region Level2
        /// <summary>
        /// Same flow as ShowTransferPoint, over the Level2 lookups and Filter.Level2Ids.
        /// </summary>
        private void ShowLevel2()
        {
            if (_level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level2;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _level2List)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _level2List)
                {
                    if (item.IsActive || (Filter != null && Filter.Level2Ids != null && Filter.Level2Ids.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.Level2Ids != null)
            {
                var filtered = viewModelList.Where(x => Filter.Level2Ids.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }

            ShowMultiSelect(viewModelList, "Select Level 2");
        }

        /// <summary>
        /// Overwrites Level2Ids with the ticked ids and refreshes IsLevel2Selected.
        /// </summary>
        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }
        
        public bool IsLevel2Selected
        {
            get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; }
        }

        #endregion Level2

        #region Processing Site

        /// <summary>
        /// Same flow as ShowTransferPoint. The filter usually starts with the default site, so that
        /// row arrives ticked.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // If the default site is inactive and inactive rows are hidden, its row still
                    // shows because its id is in ProcessingSiteIds.
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }

            ShowMultiSelect(viewModelList, "Select Processing Site");
        }

        /// <summary>
        /// Overwrites ProcessingSiteIds. Unticking every site stores an empty list, which Search
        /// then turns into null.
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
        /// Starts true after CreateDefaultFilter, which puts the default site into
        /// ProcessingSiteIds.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }
        #endregion Processing Site

        #region Operator

        /// <summary>
        /// Can-execute check for the operator command: enabled once the operator callback has
        /// stored the list.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Same flow as ShowTransferPoint but with no null check, because the command's can-execute
        /// check keeps it from running before _operatorList is assigned.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _operatorList)
                {
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.OperatorIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }
            ShowMultiSelect(viewModelList, "Select Operator");
        }

        /// <summary>
        /// Overwrites OperatorIds with the ticked ids and refreshes IsOperatorSelected.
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
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }
        #endregion Operator

        #region Item Type

        /// <summary>
        /// Same flow as ShowTransferPoint, over the item type lookups and Filter.ItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _itemTypeList)
                {
                    if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.ItemTypeIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }

            ShowMultiSelect(viewModelList, "Select Item Type");
        }

        /// <summary>
        /// Overwrites ItemTypeIds with the ticked ids; a null response leaves it unchanged.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }
        
        public bool IsItemTypeSelected
        {
            get
            {
                return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0;
            }
        }
        #endregion Item Type

        #region Category

        /// <summary>
        /// Same flow as ShowTransferPoint. The selection is stored in Filter.PackCategoryIds, which
        /// is why this region's checks read that list.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _categoryList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _categoryList)
                {
                    // Inactive categories are hidden unless PackCategoryIds already holds them.
                    if (item.IsActive || (Filter != null && Filter.PackCategoryIds != null && Filter.PackCategoryIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.PackCategoryIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.PackCategoryIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }
            ShowMultiSelect(viewModelList, "Select Category");
        }

        /// <summary>
        /// Writes the ticked ids into PackCategoryIds and raises IsCategorySelected, the same
        /// pairing ClearMultiSelection uses.
        /// </summary>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PackCategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }
        
        public bool IsCategorySelected
        {
            get { return Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count > 0; }
        }
        #endregion Category

        #region Cost Centre
        /// <summary>
        /// Same flow as ShowTransferPoint, over the cost centre lookups and Filter.CostCentreIds.
        /// </summary>
        private void ShowCostCentre()
        {
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.CostCentre;
            var viewModelList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _costCentreList)
                {
                    viewModelList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _costCentreList)
                {
                    if (item.IsActive || (Filter != null && Filter.CostCentreIds != null && Filter.CostCentreIds.Contains(item.Id)))
                    {
                        viewModelList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.CostCentreIds != null)
            {
                var filtered = viewModelList.Where(x => Filter.CostCentreIds.Contains(x.Id));
                foreach (var model in filtered)
                {
                    model.IsSelected = true;
                }
            }

            ShowMultiSelect(viewModelList, "Select Cost Centre");
        }

        /// <summary>
        /// Overwrites CostCentreIds with the ticked ids and refreshes IsCostCentreSelected.
        /// </summary>
        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }
        
        public bool IsCostCentreSelected
        {
            get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; }
        }
        #endregion Cost Centre

        /// <summary>
        /// Called when the view data is set up. It rebuilds the time pickers from the filter, fills
        /// the fixed choice lists once, and requests every lookup list. The lists are filled by
        /// callbacks, so each Show method opens no dialog until its callback has run.
        /// </summary>
        protected override void InitViewData()
        {
            // The base runs first, so the filter it prepares is there before the time pickers
            // below read it.
            base.InitViewData();

            // Rebuilds the picker values from the filter's TimeSpans through the property setters,
            // so _timeFrom and _timeTo are updated and notices are raised.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Built only when still null, so later calls keep the same collection instances the
            // view is bound to.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>
                {
                    ReportFilterTypeEnum.Exact,
                    ReportFilterTypeEnum.Wildcard,
                    ReportFilterTypeEnum.Anywhere
                };
            }

            if (_summaryGroupList == null)
            {
                _summaryGroupList = new ObservableCollection<SelectedItemViewModel>();
                // Each row pairs a display label with the enum name as text, so the chosen row's
                // value lines up with a ReportFilterLookupsEnum member through its name.
                _summaryGroupList.Add(new SelectedItemViewModel("Transfer Point", ReportFilterLookupsEnum.TransferPoint.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Level 1 & Transfer Point", ReportFilterLookupsEnum.Level1TransferPoint.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Level 2 & Transfer Point", ReportFilterLookupsEnum.Level2TransferPoint.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Budget Holder & Transfer Point", ReportFilterLookupsEnum.BudgetHolderTransferPoint.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Cost Centre & Transfer Point", ReportFilterLookupsEnum.CostCentreTransferPoint.ToString(), true));
            }

            // Each request stores its result by callback into a new List copy. Until a callback
            // runs, the matching Show method opens nothing.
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
                // Processing sites, transfer points and operators are sorted by Description before
                // caching. The LookupHeaderDTO lists keep the service's order.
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

            // Operators are asked for with OperatorLookupTypeEnum.SterilizingMachine, so the
            // dialog offers only the operators the service returns for that type.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.SterilizingMachine, list =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // The only callback that touches a command. Without this call, the operator
                // command would keep the disabled state it reported before the list arrived.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        protected override void Search()
        {
            // Empty id lists become null before the base search runs, so "nothing ticked" is sent
            // the same way as "never chosen".
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The base builds the filter and calls back with it. The wrapper clears the picker times,
        /// sets today as DateFrom, puts the time mode to independent and only then passes the
        /// filter to the caller.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchInstrumentBandingFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter => 
                {
                    TimeFrom = null;
                    TimeTo = null;
                    filter.DateFrom = DateTime.Today;
                    filter.IsTimeIndependentFromDate = true;
                    filter.IsTimeLinkedToDate = false;
                    callback.Invoke(filter);
                });
            // Runs after base.CreateDefaultFilter returns and works on the Filter the base holds
            // at that point. It sets processing sites to the user's default site and raises the
            // notices that the callback's direct DTO writes did not raise.
            Filter.ProcessingSiteIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged(() => IsTimeLinkedToDate);
            // Called last, after the defaults are in place.
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            // Identifies this screen's saved filters to the base class.
            return ReportFilterNameEnum.DespatchInstrumentBanding;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // Dates are cleared so a saved filter never stores a fixed date range. The TimeSpans
            // are copied into tick fields, which UpdateFilterSettingsAfterLoad turns back into
            // TimeSpans. This runs before the base save step.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Stores the current DateFrom and DateTo in the time fields before the base load step.
            // A saved filter has no dates, and UpdateFilterSettingsAfterLoad writes these values
            // back afterwards.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The order matters. The held dates are restored first, because the TimeFrom and
            // TimeTo setters below overwrite _timeFrom and _timeTo. Then the ticks become
            // TimeSpans, and the TimeSpans become picker DateTimes.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);
            // Repairs a time mode left with both flags equal. Example: both false, or both true,
            // becomes independent true and linked false, the same as the CreateDefaultFilter
            // default.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
