/*
 * Holds the despatch summary report filter settings and exposes them to the view, writing most
 * edits straight into the inherited Filter object. When the view data is initialised, ten lookup
 * lists are fetched through the lookups data service and cached in fields. Each select command
 * builds SelectedItemViewModel entries from one cached list, ticks those already in the filter,
 * records which lookup is open in _selectedItemEnum, and raises an interaction request. When the
 * dialog is confirmed, HandleMultiSelectResponse uses that field to send the result to the
 * matching update method, which replaces one Id list in the filter. Times are kept as DateTime
 * values here and as converted values in the filter; they become tick counts before a save and are
 * turned back after a load, and empty Id lists are set to null before a search.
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
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Class that manages the Despatch Summary Filter settings.
    /// </summary>
    [Export(typeof(IDespatchSummaryReportFilterViewModel))]
    public sealed class DespatchSummaryReportFilterViewModel : ReportFilterSearchViewModel<ReportDespatchIssueFilterDTO>,
        IDespatchSummaryReportFilterViewModel
    {
        ///<summary>
        /// Enumeration that tells what Lookup table is being used when calling the Multi-selection view.
        ///</summary>
        enum MultiSelectEnum
        {
            ///<summary>
            /// Transfer point Lookup.
            ///</summary>
            TransferPoint,
            ///<summary>
            /// Speciality Lookup.
            ///</summary>
            Speciality,
            ///<summary>
            /// Budget Holder Lookup.
            ///</summary>
            BudgetHolder,
            ///<summary>
            /// Level 1 Lookup.
            ///</summary>
            Level1,
            ///<summary>
            /// Level 2 Lookup.
            ///</summary>
            Level2,
            ///<summary>
            /// Processing Site Lookup.
            ///</summary>
            ProcessingSite,
            ///<summary>
            /// Operator Lookup.
            ///</summary>
            Operator,
            ///<summary>
            /// Item Type Lookup.
            ///</summary>
            ItemType,
            ///<summary>
            /// Category Lookup.
            ///</summary>
            Category,
            ///<summary>
            /// Cost Centre Lookup.
            ///</summary>
            CostCentre
        }

        ///<summary>
        /// LookupsDataService that handles requests for Lookup items.
        ///</summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Commands bound to the ten select buttons. Each is created once in the constructor and
        /// returned by its read-only property, so bindings always see the same instance.
        /// </summary>
        private readonly DelegateCommand _selectTransferPointCommand;
        private readonly DelegateCommand _selectSpecialityCommand;
        private readonly DelegateCommand _selectBudgetHolderCommand;
        private readonly DelegateCommand _selectLevel1Command;
        private readonly DelegateCommand _selectLevel2Command;
        private readonly DelegateCommand _selectProcessingSiteCommand;
        private readonly DelegateCommand _selectOperatorCommand;
        private readonly DelegateCommand _selectItemTypeCommand;
        private readonly DelegateCommand _selectCategoryCommand;
        private readonly DelegateCommand _selectCostCentreCommand;
        /// <summary>
        /// Lookup whose dialog was opened last. Each Show method sets this just before raising the
        /// request, and HandleMultiSelectResponse reads it when the dialog returns. The response is
        /// therefore written to the Id list of the lookup that most recently set this field.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Cached lookup lists, each null until its data service callback in InitViewData has run.
        /// Transfer points, operators and processing sites are ForeignKeyItem lists sorted by
        /// Description; the rest are LookupHeaderDTO lists in the order the service returns them.
        /// The Show methods read Id and IsActive from these entries.
        /// </summary>
        private IList<Common.TransferObjects.ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _budgetHolderList;
        private IList<LookupHeaderDTO> _level1List;
        private IList<LookupHeaderDTO> _level2List;
        private IList<Common.TransferObjects.ForeignKeyItem> _operatorList;
        private IList<Common.TransferObjects.ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<LookupHeaderDTO> _categoryList;
        private IList<LookupHeaderDTO> _costCentreList;

        /// <summary>
        /// Initializes a new instance of the <see cref="DespatchSummaryReportFilterViewModel"/> class.
        ///</summary>
        ///<param name="dataService">The service that provides the lookup items.</param>
        [ImportingConstructor]
        public DespatchSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // Each command runs one Show method. All but the operator command have no can-execute
            // check; their Show methods return early while the cached list is still null.
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // The operator command stays disabled until _operatorList is loaded, because
            // ShowOperatorEnabled is its can-execute check.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            // The interaction request is created once here, so SelectedItemRequest returns the
            // same instance for the lifetime of this view model.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        /// <summary>
        /// Gets the command for selecting Transfer point filter.
        /// </summary>
        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        /// <summary>
        /// Gets the command for selecting Speciality filter.
        /// </summary>
        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        /// <summary>
        /// Gets the command for selecting Budget Holder filter.
        /// </summary>
        public ICommand SelectBudgetHolderCommand
        {
            get { return _selectBudgetHolderCommand; }
        }

        /// <summary>
        /// Gets the command for selecting Level 1 filter.
        /// </summary>
        public ICommand SelectLevel1Command
        {
            get { return _selectLevel1Command; }
        }

        /// <summary>
        /// Gets the command for selecting Level 2 filter.
        /// </summary>
        public ICommand SelectLevel2Command
        {
            get { return _selectLevel2Command; }
        }

        /// <summary>
        /// Gets the command for selecting Processing Site filter.
        /// </summary>
        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        /// <summary>
        /// Gets the command for selecting Operator filter.
        /// </summary>
        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        /// <summary>
        /// Gets the command for selecting Item Type filter.
        /// </summary>
        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        /// <summary>
        /// Gets the command for selecting Category filter.
        /// </summary>
        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
        }

        /// <summary>
        /// Gets the command for selecting Cost Centre filter.
        /// </summary>
        public ICommand SelectCostCentreCommand
        {
            get { return _selectCostCentreCommand; }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            // Fixed text, so no change notification is ever needed for it.
            get { return "Despatch Summary Report Filter"; }
        }

        /// <summary>
        /// Backing field only; this flag is not stored in the filter, so it is not saved with it.
        /// OnNavigatedToView sets it again on each navigation.
        /// </summary>
        private bool _isSummaryCountVisible;

        /// <summary>
        /// Gets or sets a value indicating whether Summary Count row is visisble or not.
        ///</summary>
        public bool IsSummaryCountVisible
        {
            get { return _isSummaryCountVisible; }
            set
            {
                // The equality check stops PropertyChanged from being raised when a binding writes
                // back the value already held. The other setters in this class use the same
                // pattern.
                if (_isSummaryCountVisible != value)
                {
                    _isSummaryCountVisible = value;
                    RaisePropertyChanged(() => IsSummaryCountVisible);
                }
            }
        }

        #region UI binding multi-select

        /// <summary>
        /// Summary Date From.
        /// </summary>
        public DateTime? DateFrom
        {
            // The date properties have no field of their own. They read and write the filter
            // directly, so the filter always holds the value shown in the view.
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
        /// Summary Date To.
        /// </summary>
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

        private DateTime? _timeFrom;
        /// <summary>
        /// Summary Time From.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                // Unlike the dates, each time is held twice: as a DateTime in _timeFrom for the
                // view, and as the converted value in Filter.TimeFrom. Setting null also passes
                // null to ConvertDateToTimeSpan.
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // The filter value is converted on every change from the view, so
                    // Filter.TimeFrom follows _timeFrom.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        private DateTime? _timeTo;
        /// <summary>
        /// Summary Time To.
        /// </summary>
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // Same conversion as TimeFrom, keeping Filter.TimeTo in step with _timeTo.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether time is linked to date.
        ///</summary>
        public bool IsTimeLinkedToDate
        {
            get { return Filter.IsTimeLinkedToDate; }
            set
            {
                // The two time flags form a pair. This setter changes only its own flag but
                // notifies both, so a view bound to either one re-reads it.
                // UpdateFilterSettingsAfterLoad repairs a loaded filter in which both flags are
                // equal.
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether time is independent from date.
        ///</summary>
        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                // Mirror of IsTimeLinkedToDate: it writes only IsTimeIndependentFromDate and
                // raises change notifications for both flags.
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets description to filter.
        ///</summary>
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
        /// Gets or sets Description Filter Type.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            // The choices offered for this value come from DescriptionFilterList, which
            // InitViewData fills with Contains, StartsWith and EndsWith.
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
        /// Gets or sets unique code to filter.
        ///</summary>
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

        /// <summary>
        /// Gets or sets User code to filter.
        ///</summary>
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

        /// <summary>
        /// Gets or sets GIAI to filter.
        ///</summary>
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
        /// Gets or sets lot number to filter.
        ///</summary>
        public int? LotNumber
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
        /// Gets or sets IsCredit value to filter.
        /// </summary>
        public bool? IsCredit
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
        /// Gets or sets IsTrackable value to filter.
        /// </summary>
        public bool? IsTrackable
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
        /// Gets or sets invoice reference to filter.
        /// </summary>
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
        /// Gets or sets the Summary Group.
        ///</summary>
        public ReportFilterLookupsEnum SummaryGroup
        {
            // The choices for this value are the SummaryGroupList entries, whose values are
            // ReportFilterLookupsEnum member names.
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
        /// Gets or sets the Summary Count.
        /// </summary>
        public ReportFilterLookupsEnum SummaryCount
        {
            // CreateDefaultFilter sets this to CombinedPackContainers, the member behind the first
            // SummaryContentCountList entry.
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

        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Gets the Description list.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                // A setter call replaces the whole collection and notifies the view. InitViewData
                // fills the backing field directly instead, without notification.
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        private ObservableCollection<SelectedItemViewModel> _summaryGroupList;
        /// <summary>
        /// Gets the Summary Group list.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> SummaryGroupList
        {
            get { return _summaryGroupList; }
            set
            {
                // Same replace-and-notify rule as DescriptionFilterList.
                if (_summaryGroupList != value)
                {
                    _summaryGroupList = value;
                    RaisePropertyChanged(() => SummaryGroupList);
                }
            }
        }

        private ObservableCollection<SelectedItemViewModel> _summaryContentCountList;
        /// <summary>
        /// Gets the Summary Content Count list.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> SummaryContentCountList
        {
            get { return _summaryContentCountList; }
            set
            {
                // Same replace-and-notify rule as DescriptionFilterList.
                if (_summaryContentCountList != value)
                {
                    _summaryContentCountList = value;
                    RaisePropertyChanged(() => SummaryContentCountList);
                }
            }
        }

        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Gets the <see cref="IInteractionRequest"/> for the multi-selection of lookup items.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            // Exposed as IInteractionRequest so the view can listen for Raise and show the
            // multi-select dialog.
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Raises the dialog request with the item list as Content and the given title. The
        /// callback runs when the dialog closes and acts only if the dialog was confirmed, so a
        /// cancelled dialog leaves the filter as it was.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // Content is cast back with an explicit cast. A null Content reaches the
                        // update methods as null, which they ignore; Content of any other type
                        // throws InvalidCastException here.
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Sends a confirmed selection to the update method for the lookup recorded in
        /// _selectedItemEnum. Every MultiSelectEnum member has a case here. A new lookup needs both
        /// an enum member and a case; without the case, its responses would match nothing and be
        /// ignored.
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

        /// <summary>
        /// Reset values sent to multi-site lists.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // Returns without change when no filter exists yet. With reset true, every Id list is
            // cleared except processing sites, which become a new list holding only
            // AuthorizationService.DefaultSiteLocationId. Search passes false.
            if (Filter == null)
                return;

            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
                Filter.PackCategoryIds = null;
                Filter.CostCentreIds = null;
            }
            else
            {
                // With reset false, an Id list that exists but is empty becomes null, and lists
                // with entries stay as they are. Example: after unticking all three chosen
                // specialities, SpecialityIds is an empty list. This step turns it into null, so
                // the search filter carries null for that lookup, the same as when nothing was
                // ever chosen.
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
                // Processing sites follow the same rule here. An emptied site list becomes null
                // and does not fall back to the default site.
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
        /// Function to clear content from multi-select.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId must match a filter property name exactly; any other string matches no case
            // and changes nothing. Each case sets the list to null, not to an empty list, and
            // notifies the matching IsXSelected flag so the selected indicator refreshes.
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
                // Category is cleared under the PackCategoryIds name, and its flag is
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

        /// <summary>
        /// Builds the transfer point choices and opens the dialog. It records the lookup, wraps
        /// each entry in a new SelectedItemViewModel, ticks the entries whose Id is in the filter,
        /// then raises the request. The other Show methods repeat these steps with their own list
        /// and filter property.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Set before the dialog is raised so the confirmation callback sends the response to
            // UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var items = new List<SelectedItemViewModel>();
            // With IsShowInactive set, every entry is offered, whatever its IsActive value.
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _transferPointList)
                {
                    // Otherwise inactive entries are hidden unless the filter already names them,
                    // so a filter that names an inactive transfer point still shows it ticked.
                    // Example: A (active), B (inactive, in TransferPointIds) and C (inactive, not
                    // chosen) give the list A, B.
                    if (value.IsActive || (Filter != null && Filter.TransferPointIds != null &&
                                           Filter.TransferPointIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.TransferPointIds != null)
            {
                // Ticking is a second pass over the built items, so it applies in both branches.
                // Ids in the filter that match no loaded entry are not shown.
                foreach (var item in items.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            // New wrapper objects are passed as the dialog content, so ticking in the dialog never
            // changes the cached lookup list.
            ShowMultiSelect(items, "Select Transfer Point");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            // A null response leaves the filter unchanged. Otherwise the Id list is rebuilt from
            // the ticked items only and replaces the old list. Example: four items returned with
            // two ticked set TransferPointIds to those two Ids, and IsTransferPointSelected
            // becomes true; no ticks give an empty list and false.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.TransferPointIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Transfer Point shown.
        /// </summary>
        public bool IsTransferPointSelected
        {
            // True only for a list holding at least one Id; both null and empty count as nothing
            // selected.
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, over _specialityList, with entries matched against
        /// SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            // Recorded before the dialog is raised, so the response goes to
            // UpdateSpecialityFilter.
            _selectedItemEnum = MultiSelectEnum.Speciality;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _specialityList)
                {
                    // Inactive specialities stay visible only when SpecialityIds already contains
                    // them.
                    if (value.IsActive || (Filter != null && Filter.SpecialityIds != null &&
                                           Filter.SpecialityIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in items.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise SpecialityIds becomes the Ids of the ticked
            // items, possibly an empty list, which Search later turns into null.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.SpecialityIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Speciality shown.
        /// </summary>
        public bool IsSpecialitySelected
        {
            // Null and empty both read as nothing selected.
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, over _budgetHolderList, with entries matched against
        /// BudgetHolderIds.
        /// </summary>
        private void ShowBudgetHolder()
        {
            if (_budgetHolderList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.BudgetHolder;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _budgetHolderList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _budgetHolderList)
                {
                    // An inactive budget holder is offered only if BudgetHolderIds already holds
                    // its Id.
                    if (value.IsActive || (Filter != null && Filter.BudgetHolderIds != null &&
                                           Filter.BudgetHolderIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.BudgetHolderIds != null)
            {
                foreach (var item in items.Where(x => Filter.BudgetHolderIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Budget Holder");
        }

        private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise BudgetHolderIds becomes the Ids of the ticked
            // items, then the indicator flag is notified.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.BudgetHolderIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Budget Holder shown.
        /// </summary>
        public bool IsBudgetHolderSelected
        {
            get { return Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, over _level1List, with entries matched against
        /// Level1Ids.
        /// </summary>
        private void ShowLevel1()
        {
            if (_level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level1;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level1List)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _level1List)
                {
                    if (value.IsActive || (Filter != null && Filter.Level1Ids != null &&
                                           Filter.Level1Ids.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.Level1Ids != null)
            {
                foreach (var item in items.Where(x => Filter.Level1Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Level 1");
        }

        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise Level1Ids becomes the Ids of the ticked items,
            // replacing any earlier choice.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.Level1Ids = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Level 1 shown.
        /// </summary>
        public bool IsLevel1Selected
        {
            get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, over _level2List, with entries matched against
        /// Level2Ids.
        /// </summary>
        private void ShowLevel2()
        {
            if (_level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level2;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _level2List)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _level2List)
                {
                    if (value.IsActive || (Filter != null && Filter.Level2Ids != null &&
                                           Filter.Level2Ids.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.Level2Ids != null)
            {
                foreach (var item in items.Where(x => Filter.Level2Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Level 2");
        }

        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise Level2Ids becomes the Ids of the ticked items,
            // replacing any earlier choice.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.Level2Ids = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Level 2 shown.
        /// </summary>
        public bool IsLevel2Selected
        {
            get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; }
        }

        /// <summary>
        /// Same steps for processing sites. After CreateDefaultFilter, ProcessingSiteIds holds the
        /// default site location, so that site is ticked when the dialog first opens and stays
        /// listed even if it is inactive.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _processingSiteList)
                {
                    if (value.IsActive || (Filter != null && Filter.ProcessingSiteIds != null &&
                                           Filter.ProcessingSiteIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in items.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            // A confirmed dialog with nothing ticked stores an empty list here. Search later turns
            // it into null, not back into the default site.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.ProcessingSiteIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Processing Site shown.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        /// <summary>
        /// Can-execute check for the operator command; it returns false until the operators
        /// callback has filled _operatorList. DelegateCommand asks again only when
        /// RaiseCanExecuteChanged is called, which that callback does.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        private void ShowOperator()
        {
            // This method has no null check on _operatorList. It relies on the command's
            // can-execute check to keep it from running before the list is loaded.
            _selectedItemEnum = MultiSelectEnum.Operator;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _operatorList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _operatorList)
                {
                    // Inactive operators stay visible only when OperatorIds already contains them.
                    if (value.IsActive || (Filter != null && Filter.OperatorIds != null &&
                                           Filter.OperatorIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var item in items.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise OperatorIds becomes the Ids of the ticked
            // operators.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.OperatorIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Operator shown.
        /// </summary>
        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, over _itemTypeList, with entries matched against
        /// ItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _itemTypeList)
                {
                    if (value.IsActive || (Filter != null && Filter.ItemTypeIds != null &&
                                           Filter.ItemTypeIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var item in items.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise ItemTypeIds becomes the Ids of the ticked
            // items.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.ItemTypeIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Item Type shown.
        /// </summary>
        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint for categories; the ticked entries are matched against
        /// PackCategoryIds.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _categoryList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _categoryList)
                {
                    if (value.IsActive || (Filter != null && Filter.PackCategoryIds != null &&
                                           Filter.PackCategoryIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.PackCategoryIds != null)
            {
                foreach (var item in items.Where(x => Filter.PackCategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Category");
        }

        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise PackCategoryIds becomes the Ids of the ticked
            // categories, and IsCategorySelected is notified.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.PackCategoryIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected category shown.
        /// </summary>
        public bool IsCategorySelected
        {
            get { return Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, over _costCentreList, with entries matched against
        /// CostCentreIds.
        /// </summary>
        private void ShowCostCentre()
        {
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.CostCentre;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _costCentreList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var value in _costCentreList)
                {
                    if (value.IsActive || (Filter != null && Filter.CostCentreIds != null &&
                                           Filter.CostCentreIds.Contains(value.Id)))
                    {
                        items.Add(new SelectedItemViewModel(value));
                    }
                }
            }

            if (Filter != null && Filter.CostCentreIds != null)
            {
                foreach (var item in items.Where(x => Filter.CostCentreIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Cost Centre");
        }

        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            // A null response is ignored. Otherwise CostCentreIds becomes the Ids of the ticked
            // cost centres.
            if (response != null)
            {
                // Retrieve the list of Ids.
                Filter.CostCentreIds = (from x in response where x.IsSelected select x.Id).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        /// <summary>
        /// Checks if there is any selected Cost Centre shown.
        /// </summary>
        public bool IsCostCentreSelected
        {
            get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; }
        }

        #endregion


        /// <summary>
        /// Method called when navigated to View.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Retrieve value passed if called from another screen.
            var fromFunction = GetValueFromContext("FromFunction");

            // Only the two calling functions named here show the Summary Count row; any other
            // FromFunction value, including none, hides it. The flag is set before the base call,
            // so it is already in place while the base method runs.
            if (fromFunction == "DespatchIssueReport" || fromFunction == "DespatchIssueLocSummaryReport")
                IsSummaryCountVisible = true;
            else
                IsSummaryCountVisible = false;

            // continue to initialize screen
            base.OnNavigatedToView(navigationContext, callback);
        }


        /// <summary>
        /// Function that will handle request for Lookup values needed for screen, in order to populate the view.
        /// </summary>
        protected override void InitViewData()
        {
            // The base initialisation runs before Filter.TimeFrom and Filter.TimeTo are read
            // below.
            base.InitViewData();

            // The converted times are written through the TimeFrom and TimeTo setters. This fills
            // _timeFrom and _timeTo and converts the values back into Filter.TimeFrom and
            // Filter.TimeTo.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Init Descriptions
            if (_descriptionFilterList == null)
            {
                // The choice lists are built only on the first call, and later calls keep the
                // existing collections. They are assigned to the backing fields, so no change
                // notification is raised for them.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            if (_summaryGroupList == null)
            {
                _summaryGroupList = new ObservableCollection<SelectedItemViewModel>();
                // Each entry pairs display text with a ReportFilterLookupsEnum member name. For
                // example, ReportFilterLookupsEnum.Level2.ToString() gives "Level2" for the "Level
                // 2 & Transfer Point" entry.
                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Transfer Point", ReportFilterLookupsEnum.TransferPoint.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Level 1 & Transfer Point", ReportFilterLookupsEnum.Level1.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Level 2 & Transfer Point", ReportFilterLookupsEnum.Level2.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Budget Holder & Transfer Point", ReportFilterLookupsEnum.BudgetHolder.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Cost Centre & Transfer Point", ReportFilterLookupsEnum.CostCentre.ToString(), true));
            }

            if (_summaryContentCountList == null)
            {
                _summaryContentCountList = new ObservableCollection<SelectedItemViewModel>();
                // The first entry, CombinedPackContainers, is also the value CreateDefaultFilter
                // gives SummaryCount.
                _summaryContentCountList.Add(new SelectedItemViewModel(
                    "Combined", ReportFilterLookupsEnum.CombinedPackContainers.ToString(), true));
                _summaryContentCountList.Add(new SelectedItemViewModel(
                    "Instruments", ReportFilterLookupsEnum.Instrument.ToString(), true));
                _summaryContentCountList.Add(new SelectedItemViewModel(
                    "Components", ReportFilterLookupsEnum.Component.ToString(), true));
            }

            // Each lookup arrives through a callback. Until a callback has run, its list field is
            // null, and the matching Show method opens no dialog. The operator command is also
            // disabled until then, through ShowOperatorEnabled.
            _dataService.GetAllCombinedPackItemTypes(list => _itemTypeList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllPackCategories(list => _categoryList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllCostCentres(list => _costCentreList = new List<LookupHeaderDTO>(list), true);
            // Processing sites, transfer points and operators are sorted by Description before
            // caching, and the other lookups keep the order the service returns. Each callback
            // copies the received sequence into a new list, replacing any list from an earlier
            // call.
            _dataService.GetAllProcessingSiteLocations(
                list => _processingSiteList = new List<Common.TransferObjects.ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
            _dataService.GetAllTransferPoints(
                list => _transferPointList = new List<Common.TransferObjects.ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
            _dataService.GetAllPackSpecialities(list => _specialityList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllLevel1s(list => _level1List = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllLevel2s(list => _level2List = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllBudgetHolders(list => _budgetHolderList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllCostCentres(list => _costCentreList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllCombinedPackItemTypes(list => _itemTypeList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllPackCategories(list => _categoryList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.DespatchPerson,
                list =>
                {
                    _operatorList = new List<Common.TransferObjects.ForeignKeyItem>(list.OrderBy(x => x.Description));
                    // The operator command is the only one with a can-execute check. Without this
                    // call it would stay disabled after the list arrives.
                    _selectOperatorCommand.RaiseCanExecuteChanged();
                }, true);
        }

        /// <summary>
        /// Search content
        ///</summary>
        protected override void Search()
        {
            // Empty Id lists are turned into null before the base search runs, so the base works
            // with the adjusted filter.
            ResetMultiSiteLists(reset: false);
            base.Search();
        }

        /// <summary>
        /// Creates the default filter values.
        ///</summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
        {
            // The lambda passed to the base adjusts the new filter and then hands it to the
            // caller's callback. callback(filter) must stay last so the caller receives the filter
            // with the date and flag defaults already set.
            base.CreateDefaultFilter(filter =>
            {
                // Time
                TimeFrom = null;
                // Both times are cleared through their setters, which also pass null through
                // ConvertDateToTimeSpan into the filter times when the value changes.
                TimeTo = null;
                // The default filter starts from the start of today, with time independent
                // from date.
                filter.DateFrom = DateTime.Today;
                // The flags are set as a pair: independent true, linked false. They are written on
                // the filter directly, so the properties are notified after the base call below.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });

            // These statements act on Filter after the base call returns. The processing site list
            // is replaced with one holding just the default site location, and the flags set
            // inside the lambda are announced to the view.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged(() => IsTimeLinkedToDate);
            // SummaryCount goes through its setter, which notifies the view only when the value
            // actually changes.
            SummaryCount = ReportFilterLookupsEnum.CombinedPackContainers;
            ResetSavedFilter();
        }

        /// <summary>
        ///  Method to return the name of this report filter.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.DespatchSummaryReport;
        }

        /// <summary>
        /// Method to amend filter details before Save.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Dates are cleared on the live Filter before saving, so the saved settings carry no
            // dates. The filter is written directly, so no notification is raised for DateFrom or
            // DateTo.
            Filter.DateFrom = null;
            Filter.DateTo = null;

            // Times are also stored as tick counts. UpdateFilterSettingsAfterLoad reads
            // TimeFromTicks and TimeToTicks back through ConvertTicksToTimeSpan.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Method to amend filter details before Load.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Copies the filter's current DateFrom and DateTo into _timeFrom and _timeTo before
            // the base load step, and UpdateFilterSettingsAfterLoad writes them back. The fields
            // are set directly, bypassing the TimeFrom and TimeTo setters, so the filter times are
            // not touched here.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Method to amend filter details after Load.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Order matters: the held dates must be written back before TimeFrom and TimeTo are
            // set below, because those setters overwrite _timeFrom and _timeTo.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // Ticks from the saved settings become the filter's time values. Each is then
            // converted to a DateTime and set through TimeFrom and TimeTo, whose setters convert
            // it back into the filter and notify the view.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // A loaded filter with both flags true or both false is reset to the default pair.
            // Example: true and true becomes independent true and linked false, while independent
            // false and linked true is kept as it is.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            // The base step runs last, after the dates, times and flags have been restored.
            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
