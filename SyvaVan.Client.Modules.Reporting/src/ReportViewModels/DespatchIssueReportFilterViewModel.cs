using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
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
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// View model to support the <see cref="DespatchIssueReportFilterView"/> view.
    /// </summary>
    [Export(typeof(IDespatchIssueReportFilterViewModel))]
    public sealed class DespatchIssueReportFilterViewModel :
        ReportFilterSearchViewModel<ReportDespatchIssueFilterDTO>, IDespatchIssueReportFilterViewModel
    {
        #region Fields

        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// The command for selecting transfer points, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;

        /// <summary>
        /// The command for selecting specialities, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectSpecialityCommand;

        /// <summary>
        /// The command for selecting budget holders, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectBudgetHolderCommand;

        /// <summary>
        /// The command for selecting Level 1s, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectLevel1Command;

        /// <summary>
        /// The command for selecting Level 2s, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectLevel2Command;

        /// <summary>
        /// The command for selecting processing sites, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectProcessingSiteCommand;

        /// <summary>
        /// The command for selecting operators, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectOperatorCommand;

        /// <summary>
        /// The command for selecting item types, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectItemTypeCommand;

        /// <summary>
        /// The command for selecting pack categories, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectCategoryCommand;

        /// <summary>
        /// The command for selecting cost centre, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectCostCentreCommand;

        /// <summary>
        /// The command for selecting despatch priority, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectDespatchPriorityCommand;

        /// <summary>
        /// The command for selecting Item size, bound from the FilterContentRegion View.
        /// </summary>
        private DelegateCommand _selectItemSizeCommand;

        private MultiSelectEnum _selectedItemEnum;

        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        private IList<ForeignKeyItem> _transferPointList;

        private IList<LookupHeaderDTO> _specialityList;

        private IList<LookupHeaderDTO> _budgetHolderList;

        private IList<LookupHeaderDTO> _level1List;

        private IList<LookupHeaderDTO> _level2List;

        /// <summary>
        /// The list of Operators for populating the picker window.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;

        private IList<ForeignKeyItem> _processingSiteList;

        private IList<LookupHeaderDTO> _itemTypeList;

        private IList<LookupHeaderDTO> _categoryList;

        private IList<LookupHeaderDTO> _costCentreList;

        private IList<LookupHeaderDTO> _itemSizeList;

        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        private ObservableCollection<SelectedItemViewModel> _summaryContentCountList;

        private ObservableCollection<SelectedItemViewModel> _summaryGroupList;

        private ObservableCollection<SelectedItemViewModel> _summaryOptionalGroupList;

        private String _summaryGroupFilterLabel;

        private Boolean _isSummaryGroupOptional;

        private DateTime? _timeFrom;

        private DateTime? _timeTo;

        private Boolean _isContentCountVisible;

        private Boolean _isGroupByLocationVisible;

        private Boolean _isGroupByOptionVisible;

        private Boolean _isExportResultsDirectVisible;

        private String _title;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Creates a new instance of the DespatchIssueReportFilterViewModel.
        /// </summary>
        /// <param name="dataService">The service for retrieving sites and other Lookups.</param>
        [ImportingConstructor]
        public DespatchIssueReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            // Mulit select commands
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectDespatchPriorityCommand = new DelegateCommand(ShowDespatchPriority);
            _selectItemSizeCommand = new DelegateCommand(ShowItemSize);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion // Constructors

        #region Properties

        #region Commands

        /// <summary>
        /// Command for showing the transfer point picker.
        /// </summary>
        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        /// <summary>
        /// Command for showing the speciality picker.
        /// </summary>
        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        /// <summary>
        /// Command for showing the budget holder picker.
        /// </summary>
        public ICommand SelectBudgetHolderCommand
        {
            get { return _selectBudgetHolderCommand; }
        }

        /// <summary>
        /// Command for showing the Level 1 picker.
        /// </summary>
        public ICommand SelectLevel1Command
        {
            get { return _selectLevel1Command; }
        }

        /// <summary>
        /// Command for showing the Level 2 picker.
        /// </summary>
        public ICommand SelectLevel2Command
        {
            get { return _selectLevel2Command; }
        }

        /// <summary>
        /// Command for showing the processing site picker.
        /// </summary>
        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        /// <summary>
        /// Command for showing the operator picker.
        /// </summary>
        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        /// <summary>
        /// Command for showing the item type picker.
        /// </summary>
        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        /// <summary>
        /// Command for showing the category picker.
        /// </summary>
        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
        }

        /// <summary>
        /// Command for showing the cost centre picker.
        /// </summary>
        public ICommand SelectCostCentreCommand
        {
            get { return _selectCostCentreCommand; }
        }

        /// <summary>
        /// Command for showing the despatch priority picker.
        /// </summary>
        public ICommand SelectDespatchPriorityCommand
        {
            get { return _selectDespatchPriorityCommand; }
        }

        /// <summary>
        /// Command for showing the item size picker.
        /// </summary>
        public ICommand SelectItemSizeCommand
        {
            get { return _selectItemSizeCommand; }
        }

        #endregion // Commands

        /// <summary>
        /// Property for binding report title based to the navigation context.
        /// </summary>
        public String Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Property for binding report filter labels based to the navigation context.
        /// When set to TRUE, the IsVisible property of the quantity summary filter controls should be 
        /// set to VISIBLE, otherwise HIDDEN.
        /// </summary>
        public Boolean IsContentCountVisible
        {
            get { return _isContentCountVisible; }
            set
            {
                if (_isContentCountVisible != value)
                {
                    _isContentCountVisible = value;
                    RaisePropertyChanged(() => IsContentCountVisible);
                }
            }
        }

        /// <summary>
        /// Property for binding report filter labels based to the navigation context.
        /// When set to TRUE, the IsVisible property of the group by location filter controls should be
        /// set to VISIBLE, otherwise HIDDEN.
        /// </summary>
        public Boolean IsGroupByLocationVisible
        {
            get { return _isGroupByLocationVisible; }
            set
            {
                if (_isGroupByLocationVisible != value)
                {
                    _isGroupByLocationVisible = value;
                    RaisePropertyChanged(() => IsGroupByLocationVisible);
                }
            }
        }

        /// <summary>
        /// Property for binding report filter labels based to the navigation context.
        /// When set to TRUE, the IsVisible property of the group by option filter controls should be 
        /// set to VISIBLE, otherwise HIDDEN.
        /// </summary>
        public Boolean IsGroupByOptionVisible
        {
            get { return _isGroupByOptionVisible; }
            set
            {
                if (_isGroupByOptionVisible != value)
                {
                    _isGroupByOptionVisible = value;
                    RaisePropertyChanged(() => IsGroupByOptionVisible);
                }
            }
        }

        /// <summary>
        /// Property for binding report filter labels based to the navigation context.
        /// When set to TRUE, the IsVisible property of the export direct filter controls should be
        /// set to VISIBLE, otherwise HIDDEN.
        /// </summary>
        public Boolean IsExportResultsDirectVisible
        {
            get { return _isExportResultsDirectVisible; }
            set
            {
                if (_isExportResultsDirectVisible != value)
                {
                    _isExportResultsDirectVisible = value;
                    RaisePropertyChanged(() => IsExportResultsDirectVisible);
                }
            }
        }

        /// <summary>
        /// Property for binding summary group filter label based to the navigation context.
        /// </summary>
        public String SummaryGroupFilterLabel
        {
            get { return _summaryGroupFilterLabel; }
            set
            {
                if (_summaryGroupFilterLabel != value)
                {
                    _summaryGroupFilterLabel = value;
                    RaisePropertyChanged(() => SummaryGroupFilterLabel);
                }
            }
        }

        /// <summary>
        /// Property for binding the filter from date from the ViewModel to the view.
        /// This is an override of the base property.
        /// </summary>
        public new DateTime? DateFrom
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

        /// <summary>
        /// Property for binding the filter from date to the ViewModel to the view.
        /// This is an override of the base property.
        /// </summary>
        public new DateTime? DateTo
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
        /// Property for binding the filter time from to the ViewModel from the view.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // The picker's DateTime is kept for binding, and only its time of day is
                    // stored in the filter as a TimeSpan. Null clears the limit.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// Property for binding the filter time to to the ViewModel from the view.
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
        /// Property for binding the filter time linked to date to the ViewModel from the view.
        /// </summary>
        public Boolean IsTimeLinkedToDate
        {
            get { return Filter.IsTimeLinkedToDate; }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    // The two modes are opposites kept in the filter, so a change to one also
                    // raises change notice for the other. The setter does not clear the other flag
                    // itself.
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        /// <summary>
        /// Property for binding the filter time linked to date to the ViewModel from the view.
        /// </summary>
        public Boolean IsTimeIndependentFromDate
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

        /// <summary>
        /// Property for binding the filter description to the view.
        /// </summary>
        public String Description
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
        /// Property for binding the filter description type to the ViewModel from the view.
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

        /// <summary>
        /// Property for binding the filter unique code to the view.
        /// </summary>
        public String UniqueCode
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

        /// <summary>
        /// Property for binding the filter user code to the view.
        /// </summary>
        public String UserCode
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

        /// <summary>
        /// Property for binding the filter GIAI code to the view.
        /// </summary>
        public String GIAI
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
        /// Property for binding the filter nlot number to the view.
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
        /// Property for binding the filter boolean IsCredit to the ViewModel from the view.
        /// </summary>
        public Boolean? IsCredit
        {
            get { return Filter.IsCredit; }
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
        /// Property for binding the filter boolean IsTrackable to the ViewModel from the view.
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

        /// <summary>
        /// Property for binding the filter despatch reference to the ViewModel from the view.
        /// </summary>
        public String InvoiceRef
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
        /// Property for binding the filter summary count view to the ViewModel.
        /// </summary>
        public ReportFilterLookupsEnum SummaryCount
        {
            get { return Filter.SummaryCount; }
            set
            {
                if (Filter.SummaryCount != value)
                {
                    Filter.SummaryCount = value;
                    RaisePropertyChanged(() => SummaryCount);
                }
            }
        }

        /// <summary>
        /// Property for binding the filter summary group view to the ViewModel.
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
        /// Property for binding TRUE or FALSE value to the ViewModel/
        /// IsGroupByTransferPoint from the view.
        /// </summary>
        public Boolean GroupByTransferPoint
        {
            get { return Filter.GroupByTransferPoint; }
            set
            {
                if (Filter.GroupByTransferPoint != value)
                {
                    Filter.GroupByTransferPoint = value;
                    RaisePropertyChanged(() => GroupByTransferPoint);
                }
            }
        }

        /// <summary>
        /// Property for binding the filter despatch limit view of results to the ViewModel.
        /// </summary>
        public Int32? DisplayTopNumOfResults
        {
            get { return Filter.DisplayTopNumOfResults; }
            set
            {
                if (Filter.DisplayTopNumOfResults != value)
                {
                    Filter.DisplayTopNumOfResults = value;
                    RaisePropertyChanged(() => DisplayTopNumOfResults);
                }
            }
        }

        /// <summary>
        /// List Of description filter types.
        /// Used to populate the picker.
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
        /// List Of summary count.
        /// Used to populate the combo box.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> SummaryContentCountList
        {
            get { return _summaryContentCountList; }
            set
            {
                if (_summaryContentCountList != value)
                {
                    _summaryContentCountList = value;
                    RaisePropertyChanged(() => SummaryContentCountList);
                }
            }
        }

        /// <summary>
        /// List Of summary group.
        /// Used to populate the combo box binder.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> SummaryGroupList
        {
            // Which list is bound depends on the calling report, set in OnNavigatedToView.
            get { return _isSummaryGroupOptional ? _summaryOptionalGroupList : _summaryGroupList; }
        }

        /// <summary>
        /// Interaction request used to show the multi-select picker.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion // Properties

        #region MultiSelect Code

        /// <summary>
        /// Shows the GenericMultiSelectView thru interaction request.
        /// </summary>
        /// <param name="content"> The list of selected view models.</param>
        /// <param name="title">The Title of the view.</param>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The picker is modal. Its content list is passed back on confirm, and IsSelected
            // flags set in the dialog show up on the response. When the user cancels, the filter
            // stays as it was.
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, response =>
            {
                if (response.Confirmed)
                {
                    // The response is routed by _selectedItemEnum, which each Show method sets
                    // before raising, so only one picker may be open at a time.
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)response.Content);
                }
            });

        }

        /// <summary>
        /// Sets the relevant filter based on the type of multi select control clicked.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> list of entities
        /// of the type clicked.</param>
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
                case MultiSelectEnum.DespatchPriority:
                    UpdateDespatchPriorityFilter(response);
                    break;
                case MultiSelectEnum.ItemSize:
                    UpdateItemSizeFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Resets the multi-site lists in the filter.
        /// </summary>
        /// <param name="reset">TRUE to clear all the lists, FALSE to only clear the empty ones.</param>
        private void ResetMultiSiteLists(Boolean reset)
        {
            // Filter may not exist yet, and then there is nothing to reset.
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                // Clear all the lists in the filter
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                // A full reset never leaves the site list empty. It holds just the user's default
                // site, the same as a new default filter.
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId); // Reset to home site default
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
                Filter.PackCategoryIds = null;
                Filter.CostCentreIds = null;
                Filter.DespatchPriorityEnums = null;
                Filter.ItemSizeIds = null;
            }
            else
            {
                // If the list is empty then set the values in the filter to null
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
                if (Filter.DespatchPriorityEnums != null && Filter.DespatchPriorityEnums.Count == 0)
                {
                    Filter.DespatchPriorityEnums = null;
                }
                if (Filter.ItemSizeIds != null && Filter.ItemSizeIds.Count == 0)
                {
                    Filter.ItemSizeIds = null;
                }
            }
        }

        /// <summary>
        /// This method is a switch to set the filters to null.
        /// </summary>
        /// <param name="fieldId">Identifies the filter item to clear.</param>
        protected override void ClearMultiSelection(String fieldId)
        {
            // fieldId must match the filter property name exactly. Any other value is ignored with
            // no error.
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
                case "PackCategoryIds":
                    Filter.PackCategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;
                case "CostCentreIds":
                    Filter.CostCentreIds = null;
                    RaisePropertyChanged(() => IsCostCentreSelected);
                    break;
                case "DespatchPriorityEnums":
                    Filter.DespatchPriorityEnums = null;
                    RaisePropertyChanged(() => IsDespatchPrioritySelected);
                    break;
                case "ItemSizeIds":
                    Filter.ItemSizeIds = null;
                    RaisePropertyChanged(() => IsItemSizeSelected);
                    break;
            }
        }

        #region TransferPoint

        /// <summary>
        /// Creates the TransferPoint <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected transfer points and check them
                foreach (ForeignKeyItem transferPoint in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(transferPoint));
                }
            }
            else
            {
                // Find the selected transfer points and check them, but show only the active Transfer Points
                foreach (ForeignKeyItem transferPoint in _transferPointList)
                {
                    // Inactive entries are hidden unless they are already in the filter. This
                    // keeps an earlier choice visible so it can be unticked.
                    if (transferPoint.IsActive || 
                        (Filter != null && Filter.TransferPointIds != null &&
                         Filter.TransferPointIds.Contains(transferPoint.Id)))
                    {
                        content.Add(new SelectedItemViewModel(transferPoint));
                    }
                }
            }

            // Find the selected transfer points and check them
            if (Filter != null && Filter.TransferPointIds != null)
            {
                // Ticks are set after the list is built, so only the entries shown can be ticked.
                // A selected id that is no longer in the lookup list drops out when the user
                // confirms.
                foreach (SelectedItemViewModel transferPoint in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    transferPoint.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Updates the TransferPoint filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of TransferPoints from the view.</param>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The new selection replaces the old one completely. Confirming with nothing
                // ticked stores an empty list, which Search later turns into null.
                Filter.TransferPointIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        } 

        /// <summary>
        /// Property that returns TRUE if there are TransferPoints selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsTransferPointSelected
        {
            // Null and empty both count as no selection. This drives the bold button state.
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        } 
        #endregion // TransferPoint
        #region Speciality

        /// <summary>
        /// Creates the Speciality <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO speciality in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(speciality));
                }
            }
            else
            {
                foreach (LookupHeaderDTO speciality in _specialityList)
                {
                    if (speciality.IsActive || 
                        (Filter != null && Filter.SpecialityIds != null &&
                         Filter.SpecialityIds.Contains(speciality.Id)))
                    {
                        content.Add(new SelectedItemViewModel(speciality));
                    }
                }
            }

            // Check if specialities already selected
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel speciality in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    speciality.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        /// <summary>
        /// Updates the Speciality filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of Specialities from the view.</param>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are Specialities selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        } 
        #endregion // Speciality

        #region BudgetHolder

        /// <summary>
        /// Creates the BudgetHolder <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowBudgetHolder()
        {
            if (_budgetHolderList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.BudgetHolder;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected BudgetHolders and check them
                foreach (LookupHeaderDTO BudgetHolder in _budgetHolderList)
                {
                    content.Add(new SelectedItemViewModel(BudgetHolder));
                }
            }
            else
            {
                // Find the selected BudgetHolders and check them
                foreach (LookupHeaderDTO BudgetHolder in _budgetHolderList)
                {
                    if (BudgetHolder.IsActive || 
                        (Filter != null && Filter.BudgetHolderIds != null &&
                         Filter.BudgetHolderIds.Contains(BudgetHolder.Id)))
                    {
                        content.Add(new SelectedItemViewModel(BudgetHolder));
                    }
                }
            }

            // Find the selected BudgetHolders and check them
            if (Filter != null && Filter.BudgetHolderIds != null)
            {
                foreach (SelectedItemViewModel BudgetHolder in content.Where(x => Filter.BudgetHolderIds.Contains(x.Id)))
                {
                    BudgetHolder.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Budget Holder");
        }

        /// <summary>
        /// Updates the BudgetHolder filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of BudgetHolders from the view.</param>
        private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.BudgetHolderIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are BudgetHolders selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsBudgetHolderSelected
        {
            get { return Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count > 0; }
        }
        #endregion // BudgetHolder
        #region Level1

        /// <summary>
        /// Creates the Level1 <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowLevel1()
        {
            if (_level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level1;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected Level1s and check them
                foreach (LookupHeaderDTO level1 in _level1List)
                {
                    content.Add(new SelectedItemViewModel(level1));
                }
            }
            else
            {
                // Find the selected Level1s and check them
                foreach (LookupHeaderDTO level1 in _level1List)
                {
                    if (level1.IsActive || 
                        (Filter != null && Filter.Level1Ids != null &&
                         Filter.Level1Ids.Contains(level1.Id)))
                    {
                        content.Add(new SelectedItemViewModel(level1));
                    }
                }
            }

            // Find the selected Level1s and check them
            if (Filter != null && Filter.Level1Ids != null)
            {
                foreach (SelectedItemViewModel level1 in content.Where(x => Filter.Level1Ids.Contains(x.Id)))
                {
                    level1.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Level 1");
        }

        /// <summary>
        /// Updates the Level1 filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of Level1s from the view.</param>
        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level1Ids =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are Level1s selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsLevel1Selected
        {
            get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; }
        } 
        #endregion // Level1
        #region Level2

        /// <summary>
        /// Creates the Level2 <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowLevel2()
        {
            if (_level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level2;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected Level2s and check them
                foreach (LookupHeaderDTO level2 in _level2List)
                {
                    content.Add(new SelectedItemViewModel(level2));
                }
            }
            else
            {
                // Find the selected Level2s and check them
                foreach (LookupHeaderDTO level2 in _level2List)
                {
                    if (level2.IsActive || 
                        (Filter != null && Filter.Level2Ids != null &&
                         Filter.Level2Ids.Contains(level2.Id)))
                    {
                        content.Add(new SelectedItemViewModel(level2));
                    }
                }
            }

            // Find the selected Level2s and check them
            if (Filter != null && Filter.Level2Ids != null)
            {
                foreach (SelectedItemViewModel level2 in content.Where(x => Filter.Level2Ids.Contains(x.Id)))
                {
                    level2.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Level 2");
        }

        /// <summary>
        /// Updates the Level2 filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of Level2s from the view.</param>
        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level2Ids =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are Level2s selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsLevel2Selected
        {
            get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; }
        }
        #endregion // Level2

        #region ProcessingSite Sites

        /// <summary>
        /// Creates the ProcessingSite <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected processing site and check them
                foreach (ForeignKeyItem ProcessingSite in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(ProcessingSite));
                }
            }
            else
            {
                // Find the selected processing site and check them
                foreach (ForeignKeyItem ProcessingSite in _processingSiteList)
                {
                    if (ProcessingSite.IsActive || 
                        (Filter != null && Filter.ProcessingSiteIds != null &&
                         Filter.ProcessingSiteIds.Contains(ProcessingSite.Id)))
                    {
                        content.Add(new SelectedItemViewModel(ProcessingSite));
                    }
                }
            }

            // Find the selected processing site and check them
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel ProcessingSite in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    ProcessingSite.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        /// <summary>
        /// Updates the ProcessingSite filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of processing sites from the view.</param>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are processing sites selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        } 
        #endregion // ProcessingSite
        #region Operator

        /// <summary>
        /// Allows the operator picker only once the operator lookup has arrived.
        /// </summary>
        private Boolean ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Creates the Operator <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem Operator in _operatorList)
                {
                    content.Add(new SelectedItemViewModel(Operator));
                }
            }
            else
            {
                foreach (ForeignKeyItem Operator in _operatorList)
                {
                    if (Operator.IsActive || 
                        (Filter != null && Filter.OperatorIds != null &&
                         Filter.OperatorIds.Contains(Operator.Id)))
                    {
                        content.Add(new SelectedItemViewModel(Operator));
                    }
                }
            }

            // Find the selected Operators and check them
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel Operator in content.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    Operator.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Operator");
        }

        /// <summary>
        /// Updates the Operator filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of Operators from the view.</param>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are Operators selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        } 
        #endregion // Operator

        #region ItemType

        /// <summary>
        /// Creates the ItemType <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected item types and check them
                foreach (LookupHeaderDTO ItemType in _itemTypeList)
                {
                    content.Add(new SelectedItemViewModel(ItemType));
                }
            }
            else
            {
                // Find the selected item types and check them
                foreach (LookupHeaderDTO ItemType in _itemTypeList)
                {
                    if (ItemType.IsActive || 
                        (Filter != null && Filter.ItemTypeIds != null &&
                         Filter.ItemTypeIds.Contains(ItemType.Id)))
                    {
                        content.Add(new SelectedItemViewModel(ItemType));
                    }
                }
            }

            // Find the selected item types and check them
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (SelectedItemViewModel ItemType in content.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    ItemType.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Item Type");
        }

        /// <summary>
        /// Updates the ItemType filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of ItemTypes from the view.</param>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are ItemTypes selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        #endregion // ItemType
        #region Category

        /// <summary>
        /// Creates the Category <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected item types and check them
                foreach (LookupHeaderDTO Category in _categoryList)
                {
                    content.Add(new SelectedItemViewModel(Category));
                }
            }
            else
            {
                // Find the selected item types and check them
                foreach (LookupHeaderDTO Category in _categoryList)
                {
                    if (Category.IsActive || 
                        (Filter != null && Filter.PackCategoryIds != null &&
                         Filter.PackCategoryIds.Contains(Category.Id)))
                    {
                        content.Add(new SelectedItemViewModel(Category));
                    }
                }
            }

            // Find the selected Categorys and check them
            if (Filter != null && Filter.PackCategoryIds != null)
            {
                foreach (SelectedItemViewModel category in content.Where(x => Filter.PackCategoryIds.Contains(x.Id)))
                {
                    category.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Category");
        }

        /// <summary>
        /// Updates the Category filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of Categorys from the view.</param>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PackCategoryIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are Categorys selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsCategorySelected
        {
            get { return Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count > 0; }
        } 

        #endregion // Category
        #region CostCentres

        /// <summary>
        /// Creates the CostCentre <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowCostCentre()
        {
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.CostCentre;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected cost centres and check them
                foreach (LookupHeaderDTO CostCentre in _costCentreList)
                {
                    content.Add(new SelectedItemViewModel(CostCentre));
                }
            }
            else
            {
                // Find the selected cost centres and check them
                foreach (LookupHeaderDTO CostCentre in _costCentreList)
                {
                    if (CostCentre.IsActive ||
                        (Filter != null && Filter.CostCentreIds != null &&
                         Filter.CostCentreIds.Contains(CostCentre.Id)))
                    {
                        content.Add(new SelectedItemViewModel(CostCentre));
                    }
                }
            }

            // Find the selected cost centres and check them
            if (Filter != null && Filter.CostCentreIds != null)
            {
                foreach (SelectedItemViewModel CostCentre in content.Where(x => Filter.CostCentreIds.Contains(x.Id)))
                {
                    CostCentre.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Cost Centre");
        }

        /// <summary>
        /// Updates the CostCentre filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of CostCentres from the view.</param>
        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CostCentreIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are CostCentres selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsCostCentreSelected
        {
            get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; }
        } 
        #endregion // CostCentres
        #region DespatchPriority

        /// <summary>
        /// Creates the DespatchPriority <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowDespatchPriority()
        {
            _selectedItemEnum = MultiSelectEnum.DespatchPriority;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            // Priorities are a fixed list, not a lookup. Each entry's Name is the PackPriorityEnum
            // name, and "Permanent" maps to Override.
            content.Add(new SelectedItemViewModel("None", PackPriorityEnum.None.ToString(), true));
            content.Add(new SelectedItemViewModel("Permanent", PackPriorityEnum.Override.ToString(), true));
            content.Add(new SelectedItemViewModel("Temporary", PackPriorityEnum.Temporary.ToString(), true));

            // Find the selected priorities and check them
            if (Filter != null && Filter.DespatchPriorityEnums != null)
            {
                foreach (PackPriorityEnum pp in Filter.DespatchPriorityEnums)
                {
                    // The lookup is by enum name. A saved priority that is not among the three
                    // entries gives null here, and the next line then throws.
                    SelectedItemViewModel selected = content.FirstOrDefault(x => x.Name == pp.ToString());
                    selected.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Despatch Priority");
        }

        /// <summary>
        /// Updates the DespatchPriority filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/>
        /// list of DespatchPriority from the view.</param>
        private void UpdateDespatchPriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.DespatchPriorityEnums = new List<PackPriorityEnum>();
                foreach (SelectedItemViewModel item in response.Where(x => x.IsSelected))
                {
                    // Enum.Parse relies on Name being an exact PackPriorityEnum member name, as
                    // set up in ShowDespatchPriority.
                    Filter.DespatchPriorityEnums.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
                }
                RaisePropertyChanged(() => IsDespatchPrioritySelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are DespatchPriority selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsDespatchPrioritySelected
        {
            get { return Filter.DespatchPriorityEnums != null && Filter.DespatchPriorityEnums.Count > 0; }
        }
        #endregion // DespatchPriority
        #region Item Size

        /// <summary>
        /// Creates the ItemSize <see cref="List{SelectedItemViewModel}"/>.
        /// </summary>
        private void ShowItemSize()
        {
            if (_itemSizeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemSize;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // Find the selected item sizes and check them
                foreach (LookupHeaderDTO ItemSize in _itemSizeList)
                {
                    content.Add(new SelectedItemViewModel(ItemSize));
                }
            }
            else
            {
                // Find the selected item sizes and check them
                foreach (LookupHeaderDTO ItemSize in _itemSizeList)
                {
                    if (ItemSize.IsActive || 
                        (Filter != null && Filter.ItemSizeIds != null &&
                         Filter.ItemSizeIds.Contains(ItemSize.Id)))
                    {
                        content.Add(new SelectedItemViewModel(ItemSize));
                    }
                }
            }

            // Find the selected item sizes and check them
            if (Filter != null && Filter.ItemSizeIds != null)
            {
                foreach (SelectedItemViewModel ItemSize in content.Where(x => Filter.ItemSizeIds.Contains(x.Id)))
                {
                    ItemSize.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Item Size");
        }

        /// <summary>
        /// Updates the ItemSize filter.
        /// </summary>
        /// <param name="response">The <see cref="List{SelectedItemViewModel}"/> 
        /// list of ItemSizes from the view.</param>
        private void UpdateItemSizeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemSizeIds =
                    response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemSizeSelected);
            }
        }

        /// <summary>
        /// Property that returns TRUE if there are ItemSizes selected, otherwise FALSE.
        /// Used by UI to switch buttons from soft to bold.
        /// </summary>
        public Boolean IsItemSizeSelected
        {
            get { return Filter.ItemSizeIds != null && Filter.ItemSizeIds.Count > 0; }
        } 
        #endregion // ItemSize
        #endregion // MultiSelect Code

        #region Methods

        /// <summary>
        /// This method overrides the base method. It is used to initialise the filter
        /// according to which report type is requested.
        /// </summary>
        /// <param name="navigationContext">Specifies the <see cref="NavigationContext"/> of the request.</param>
        /// <param name="callback">Action to execute once all the parameters of the context are loaded.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The calling function decides which filter sections are visible and which title is
            // shown. An unknown or missing value hides all the optional sections.
            String fromFunction = GetValueFromContext("FromFunction");

            _title = "Despatch Report Filter";
            _summaryGroupFilterLabel = "Group Summary Page By";
            // The title, label and optional flag are reset on each navigation, because the same
            // instance may serve different reports.
            _isSummaryGroupOptional = false;

            switch (fromFunction)
            {
                case "DespatchIssueReport":
                    IsContentCountVisible = true;
                    IsGroupByLocationVisible = false;
                    IsGroupByOptionVisible = false;
                    IsExportResultsDirectVisible = true;
                    break;
                case "DespatchIssueLocationSummaryReport":
                    IsContentCountVisible = true;
                    IsGroupByLocationVisible = true;
                    IsGroupByOptionVisible = false;
                    IsExportResultsDirectVisible = false;
                    _title = "Despatch Summary Report Filter";
                    break;
                case "DespatchIssueGroupedByLocationReport":
                    IsContentCountVisible = true;
                    IsGroupByLocationVisible = true;
                    // This switches SummaryGroupList to the list that starts with "No Grouping".
                    _isSummaryGroupOptional = true;
                    IsGroupByOptionVisible = false;
                    IsExportResultsDirectVisible = true;
                    _summaryGroupFilterLabel = "Group Results By";
                    break;
                case "DespatchTotalByLocationReport":
                    IsContentCountVisible = false;
                    IsGroupByLocationVisible = false;
                    IsGroupByOptionVisible = true;
                    IsExportResultsDirectVisible = false;
                    break;
                default:
                    IsContentCountVisible = false;
                    IsGroupByLocationVisible = false;
                    IsGroupByOptionVisible = false;
                    IsExportResultsDirectVisible = false;
                    break;
            }
            
            // The title and label are set through their fields, or through a getter with no
            // setter, so change notice is raised here by hand.
            RaisePropertyChanged(() => Title);
            RaisePropertyChanged(() => SummaryGroupFilterLabel);
            
            // The base call comes last so that InitViewData sees the visibility flags set above.
            // Default grouping depends on IsGroupByLocationVisible.
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// This method is used to load all the data required to populate the view.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Convert times from time span to date for display purposes.
            ConvertFilterTimeSpanToDate(
                Filter.TimeFrom,
                (value) =>
                {
                    TimeFrom = value;
                });

            // Convert times from time span to date for display purposes.
            ConvertFilterTimeSpanToDate(
                Filter.TimeTo,
                (value) =>
                {
                    TimeTo = value;
                });

            if (_descriptionFilterList == null)
            {
                // These lists are built only once for each instance, so later navigations reuse
                // the same collections and any selection bound to them.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>
                {
                    ReportFilterTypeEnum.Exact,
                    ReportFilterTypeEnum.StartsWith,
                    ReportFilterTypeEnum.Contains
                };
            }
            if (_summaryContentCountList == null)
            {
                _summaryContentCountList = new ObservableCollection<SelectedItemViewModel>();
                _summaryContentCountList.Add(
                    new SelectedItemViewModel("Combined", ReportFilterLookupsEnum.All.ToString(), true));
                _summaryContentCountList.Add(
                    new SelectedItemViewModel("Instruments", ReportFilterLookupsEnum.Instrument.ToString(), true));
                _summaryContentCountList.Add(
                    new SelectedItemViewModel("Components", ReportFilterLookupsEnum.Component.ToString(), true));
            }
            if (_summaryGroupList == null)
            {
                _summaryGroupList = new ObservableCollection<SelectedItemViewModel>();
                _summaryGroupList.Add(
                    new SelectedItemViewModel("Transfer Point", ReportFilterLookupsEnum.TransferPoint.ToString(), true));
                _summaryGroupList.Add(
                    new SelectedItemViewModel("Level 1 & Transfer Point", ReportFilterLookupsEnum.Level1.ToString(), true));
                _summaryGroupList.Add(
                    new SelectedItemViewModel("Level 2 & Transfer Point", ReportFilterLookupsEnum.Level2.ToString(), true));
                _summaryGroupList.Add(
                    new SelectedItemViewModel("Budget Holder & Transfer Point", ReportFilterLookupsEnum.BudgetHolder.ToString(), true));
                _summaryGroupList.Add(
                    new SelectedItemViewModel("Cost Centre & Transfer Point", ReportFilterLookupsEnum.CostCentre.ToString(), true));
            }
            if (_summaryOptionalGroupList == null)
            {
                _summaryOptionalGroupList = new ObservableCollection<SelectedItemViewModel>();
                _summaryOptionalGroupList.Add(
                    new SelectedItemViewModel("No Grouping", ReportFilterLookupsEnum.NoFilters.ToString(), true));
                _summaryOptionalGroupList.Add(
                    new SelectedItemViewModel("Transfer Point", ReportFilterLookupsEnum.TransferPoint.ToString(), true));
                _summaryOptionalGroupList.Add(
                    new SelectedItemViewModel("Level 1 & Transfer Point", ReportFilterLookupsEnum.Level1.ToString(), true));
                _summaryOptionalGroupList.Add(
                    new SelectedItemViewModel("Level 2 & Transfer Point", ReportFilterLookupsEnum.Level2.ToString(), true));
                _summaryOptionalGroupList.Add(
                    new SelectedItemViewModel("Budget Holder & Transfer Point", ReportFilterLookupsEnum.BudgetHolder.ToString(), true));
                _summaryOptionalGroupList.Add(
                    new SelectedItemViewModel("Cost Centre & Transfer Point", ReportFilterLookupsEnum.CostCentre.ToString(), true));
            }

            // Item Types - only combined item types are for reports
            _dataService.GetAllCombinedPackItemTypes((list) =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);

            // Categories
            _dataService.GetAllPackCategories((list) =>
            {
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);

            // Cost Centres
            _dataService.GetAllCostCentres((list) =>
            {
                _costCentreList = new List<LookupHeaderDTO>(list);
            }, true);

            // Processing Site Location Select List
            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                // Processing sites, transfer points and operators are sorted by description for
                // the picker. Lookup header lists keep the service's order.
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // Transfer Points
            _dataService.GetAllTransferPoints((list) =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // Specialities
            _dataService.GetAllPackSpecialities((list) =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            // Level1s
            _dataService.GetAllLevel1s((list) =>
            {
                _level1List = new List<LookupHeaderDTO>(list);
            }, true);

            // Level 2s
            _dataService.GetAllLevel2s((list) =>
            {
                _level2List = new List<LookupHeaderDTO>(list);
            }, true);

            // BudgetHolders
            _dataService.GetAllBudgetHolders((list) =>
            {
                _budgetHolderList = new List<LookupHeaderDTO>(list);
            }, true);

            // Cost centres, item types and categories are requested a second time. Whichever
            // callback runs last replaces the list, and both requests ask for the same data.
            _dataService.GetAllCostCentres((list) =>
            {
                _costCentreList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllCombinedPackItemTypes((list) =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllPackCategories((list) =>
            {
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);

            // Sizes - only combined item sizes are for reports
            _dataService.GetAllCombinedPackItemSizes((list) =>
            {
                _itemSizeList = new List<LookupHeaderDTO>(list);
            }, true);

            // Operator IDs
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.SterilisationOperators, (list) =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // The operator picker is disabled until this list arrives. Every other picker has
                // no such guard and opens no dialog until its list has loaded.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            // SummaryGroupList has no setter. It switches on _isSummaryGroupOptional, which is set
            // during navigation, so the view has to be told to read it again.
            RaisePropertyChanged(() => SummaryGroupList);


            // The defaults for most filters are blank, but the processing location
            // and group by should always be present.
            if (IsGroupByLocationVisible && Filter != null)
            {
                // When location grouping is shown, a grouping must always be set. The optional
                // list defaults to "No Grouping", and the other list defaults to transfer point.
                SummaryGroup = _isSummaryGroupOptional ? ReportFilterLookupsEnum.NoFilters : ReportFilterLookupsEnum.TransferPoint;
                RaisePropertyChanged(() => SummaryGroup);
            }
        }

        /// <summary>
        /// Tidies up all data filters prior to generating the report.
        /// </summary>
        protected override void Search()
        {
            // The multi-select lists are trimmed, so that there are no null values
            ResetMultiSiteLists(false);

            // When the report has no export-direct option, the flag is forced off so that a value
            // loaded from a saved filter cannot take effect unseen.
            if (!IsExportResultsDirectVisible)
            {
                Filter.ExportResultsDirect = false;
            }

            base.Search();
        }

        /// <summary>
        /// Overrides the base method if the filter needs default values set other than null.
        /// </summary>
        /// <param name="callback"> Action to execute once the 
        /// default filter has been created.</param>
        protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                (filter) =>
                {
                    TimeFrom = null;
                    TimeTo = null;
                    // A new default filter starts at the start of today, with no time of
                    // day limits.
                    filter.DateFrom = DateTime.Today;
                    callback(filter);
                });

            // This runs straight after the base call, so it depends on Filter having been replaced
            // by then. The default processing site is the user's home site, so a fresh filter is
            // never unrestricted by site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // The default count is "Combined".
            SummaryCount = ReportFilterLookupsEnum.All;
            // Save the 'default' filter values for this instance
            ResetSavedFilter();
        }

        /// <summary>
        /// This method overrides the base method. It is used to return the filter type
        /// for a paerticular report function.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.DespatchIssue;
        }

        /// <summary>
        /// Amends the format of the time spans prior to saving.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Set this to null, so they are not saved as Saved Filters.
            Filter.DateFrom = null;
            // Dates are cleared so a saved filter never fixes a date range, and loading it keeps
            // the workstation's dates. TimeSpan values are stored as ticks in the saved form.
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Checks the format of the time spans prior to loading.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Preserve workstation level settings of date from and to.
            _timeFrom = Filter.DateFrom;
            // The loaded filter overwrites DateFrom and DateTo, so the workstation's current dates
            // are parked in the time fields here and put back by UpdateFilterSettingsAfterLoad.
            // Until then _timeFrom and _timeTo hold dates, not times, so TimeFrom and TimeTo must
            // not be read between load steps.
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Amends the format of the time spans after loading.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Preserve workstation level settings of date from and to.
            DateFrom = _timeFrom;
            // Restoring the parked dates must come before TimeFrom and TimeTo are rebuilt below,
            // because those setters overwrite _timeFrom and _timeTo.
            DateTo = _timeTo;
            // Saved filters carry times as ticks, so the TimeSpan fields are rebuilt from the tick
            // values written by AmendFilterSettingsBeforeSave.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            // The DateTime wrappers are refreshed for display. Each setter also writes
            // Filter.TimeFrom or Filter.TimeTo again from the converted value.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // Emergency check, both must not be equal, or a filter problem will arise.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                // Default back to smaller date range
                IsTimeIndependentFromDate = true;
                // Exactly one of the two time modes must be on. A loaded filter with both or
                // neither falls back to time independent of date. The order matters because each
                // setter raises change notice for both properties.
                IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }

        /// <summary>
        /// Identifies which multi-select list is currently being shown.
        /// </summary>
        private enum MultiSelectEnum
        {
            /// <summary>
            /// Set by each Show method and read when the picker confirms, to choose which filter
            /// list to update.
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
            DespatchPriority,
            ItemSize
        }

        #endregion // Methods
    }
}
