/*
 * Backs the filter panel of the item priority history report. Most of its date, text and priority
 * properties read and write straight through to the Filter object held by the base class, and nine
 * multi-select fields are edited through one shared selection dialog. Each Select command builds
 * SelectedItemViewModel entries from a lookup list, records in _selectedItemEnum which field is
 * being edited, and raises SelectedItemRequest. When the dialog is confirmed,
 * HandleMultiSelectResponse uses that record to write the ticked ids into the matching Filter
 * list. InitViewData builds the fixed choice lists and requests every lookup list from
 * ILookupsDataService, and the save and load overrides convert between picker times, time values
 * and stored ticks.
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
    /// MEF exports the class under IPackPriorityHistoryReportFilterViewModel, so consumers import
    /// it through that interface rather than the concrete type.
    /// </summary>
    [Export(typeof(IPackPriorityHistoryReportFilterViewModel))]
    public sealed class PackPriorityHistoryReportFilterViewModel
        : ReportFilterSearchViewModel<ReportPackPriorityFilterDTO>,
        IPackPriorityHistoryReportFilterViewModel
    {
        /// <summary>
        /// Source of every lookup list; supplied once by the importing constructor and used only in
        /// InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Each command is created in the constructor and exposed as ICommand. The concrete
        /// DelegateCommand is kept in the field so RaiseCanExecuteChanged can be called on it, as
        /// the operator load callback does.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectBudgetHolderCommand;
        private DelegateCommand _selectLevel1Command;
        private DelegateCommand _selectLevel2Command;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectProcessingSiteCommand;

        /// <summary>
        /// Names which multi-select field the shared dialog is editing. There is one member per
        /// Select command, and HandleMultiSelectResponse switches over all nine.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            ItemType,
            OwnerSite,
            BudgetHolder,
            Level1,
            Level2,
            Operator,
            ProcessingSite
        }

        /// <summary>
        /// Each Show method sets this just before the dialog is raised, and the confirmation
        /// callback reads it. It must be assigned before ShowMultiSelect is called, or the answer
        /// is written to whichever field was edited last.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One request object serves all nine dialogs; the view listens to it through
        /// SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Each lookup list stays null until its InitViewData callback runs, and a null list means
        /// the matching Select command must not open a dialog. ForeignKeyItem lists are sorted by
        /// Description when they load, while LookupHeaderDTO lists keep the order the service
        /// returns.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<ForeignKeyItem> _ownerSiteList;

        private IList<LookupHeaderDTO> _budgetHolderList;
        private IList<LookupHeaderDTO> _level1List;
        private IList<LookupHeaderDTO> _level2List;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;

        /// <summary>
        /// Fixed choice lists for the description and comment match types and for the priority
        /// value; each is built only once, in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<PackPriorityEnum> _priorityTypeList;
        private ObservableCollection<ReportFilterTypeEnum> _commentFilterList;

        /// <summary>
        /// Picker-side copies of the times, while the filter holds the converted time values.
        /// During a load these two fields also hold dates for a short time; see
        /// CheckFilterSettingsBeforeLoad.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        /// <summary>
        /// MEF calls this constructor and supplies the data service. Only the Operator command gets
        /// a CanExecute check, because ShowOperator has no list guard of its own; the other Show
        /// methods return early on a null list instead.
        /// </summary>
        [ImportingConstructor]
        public PackPriorityHistoryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        /// <summary>
        /// Read-only command properties for binding; the view cannot replace a command.
        /// </summary>
        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SelectOwnerSiteCommand
        {
            get { return _selectOwnerSiteCommand; }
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

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public string Title
        {
            get { return "Item Priority History Report Filter"; }
        }

        /// <summary>
        /// True only when more than one owner site has loaded. Before the list arrives, or with
        /// zero or one site, the owner site field is hidden. Example: 1 site gives false and 3
        /// sites give true. The owner site load callback raises the change notice for this
        /// property.
        /// </summary>
        public bool IsDisplayOwnerSite
        {
            get { return _ownerSiteList != null && _ownerSiteList.Count > 1; }
        }

        #region Date & Time Range

        /// <summary>
        /// Date From
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                // Setters in this class compare before assigning, so a binding that writes back
                // the same value raises no change notice.
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        /// <summary>
        /// Date To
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

        /// <summary>
        /// Time From
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // The picker value stays a DateTime in _timeFrom, while the filter receives
                    // the converted time-of-day value. A cleared picker passes null to the
                    // converter.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// Time To
        /// </summary>
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // Same split for the end of the range: the DateTime stays in _timeTo and the
                    // converted value goes to Filter.TimeTo.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        /// <summary>
        /// Is Time Linked To Date
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get { return Filter.IsTimeLinkedToDate; }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    // The two time flags are complementary options, so a change to either raises
                    // notice for both. This setter writes only its own flag and does not clear the
                    // other. UpdateFilterSettingsAfterLoad repairs a loaded filter in which both
                    // flags are equal.
                    Filter.IsTimeLinkedToDate = value;
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        /// <summary>
        /// Is Time Independent From Date
        /// </summary>
        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    // Mirror of IsTimeLinkedToDate: only this flag is written, but notices go out
                    // for both so a bound pair of options refreshes together.
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                }
            }
        }

        #endregion

        #region Simple Text Fields

        /// <summary>
        /// Description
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
        /// Description Filter Type
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            // Paired with Description. The match type is picked from DescriptionFilterList, which
            // holds Contains, Exact and StartsWith.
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
        /// Unique Code
        /// </summary>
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
        /// User Code
        /// </summary>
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
        /// GIAI
        /// </summary>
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
        /// Priority Type
        /// </summary>
        public PackPriorityEnum? PriorityType
        {
            // Nullable, so no priority has to be chosen. The choices offered come from
            // PriorityTypeList.
            get { return Filter.PriorityType; }
            set
            {
                if (Filter.PriorityType != value)
                {
                    Filter.PriorityType = value;
                    RaisePropertyChanged(() => PriorityType);
                }
            }
        }

        /// <summary>
        /// Comment
        /// </summary>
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

        /// <summary>
        /// Comment Filter Type
        /// </summary>
        public ReportFilterTypeEnum CommentFilterType
        {
            // Paired with Comment, using the same three match types as the description.
            get { return Filter.CommentFilterType; }
            set
            {
                if (Filter.CommentFilterType != value)
                {
                    Filter.CommentFilterType = value;
                    RaisePropertyChanged(() => CommentFilterType);
                }
            }
        }

        #endregion

        #region Simple ListBox Fields

        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                // Replacing a whole list raises a change notice. InitViewData fills the backing
                // fields directly rather than through these setters, so the first fill raises
                // none.
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        public ObservableCollection<PackPriorityEnum> PriorityTypeList
        {
            get { return _priorityTypeList; }
            set
            {
                if (_priorityTypeList != value)
                {
                    _priorityTypeList = value;
                    RaisePropertyChanged(() => PriorityTypeList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> CommentFilterList
        {
            get { return _commentFilterList; }
            set
            {
                if (_commentFilterList != value)
                {
                    _commentFilterList = value;
                    RaisePropertyChanged(() => CommentFilterList);
                }
            }
        }

        #endregion

        #region Multi Select Fields

        /// <summary>
        /// The view binds its dialog trigger to this request. Exposing it as the interface keeps
        /// the Raise call private to this class.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Raises the shared dialog with the prepared list as Content. The dialog changes
        /// IsSelected on those same items and returns them in confirmation.Content. That value is
        /// cast back to List&lt;SelectedItemViewModel&gt;, so the dialog must return that type. A
        /// cancelled dialog leaves the filter untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
            confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Routes a confirmed selection to the field recorded in _selectedItemEnum. A value outside
        /// the enum matches no case, and the response is dropped.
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
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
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
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Normalises the multi-select id lists in Filter and does nothing while Filter is null.
        /// With fullReset true, every list becomes null except owner site and processing site,
        /// which become one-item lists holding the user's default site. With fullReset false, each
        /// empty list becomes null, so an empty selection reaches the search the same way as no
        /// selection; null lists and lists with items are left as they are. Example:
        /// TransferPointIds [] becomes null, while SpecialityIds [a, b] is kept.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
            {
                return;
            }
            if (fullReset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ItemTypeIds = null;

                Filter.OwnerSiteIds = new List<Guid>(); //Set default to current site
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.ProcessingSiteIds = new List<Guid>(); //Set default to current site
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                Filter.OperatorIds = null;
            }
            else
            {
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }

                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                {
                    Filter.OwnerSiteIds = null;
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
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
            }
        }

        /// <summary>
        /// Clears one multi-select field, picked by the name of its Filter property, and raises
        /// that field's Is...Selected flag so the view updates. A name that matches no case changes
        /// nothing.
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
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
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
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
            }
        }

        #region Transfer Point

        /// <summary>
        /// Builds the transfer point choices and ticks the ones already in the filter. No dialog
        /// opens until _transferPointList has loaded.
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
            // With inactive items shown, every loaded item is offered.
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    // Because && binds tighter than ||, an active item is always added, and the
                    // filter checks apply only to inactive items. An inactive item is still
                    // offered when its id is already selected, so confirming does not drop an
                    // existing choice. Example: A active, B inactive and selected, C inactive and
                    // unselected gives A and B.
                    if (item.IsActive || Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Ticks each offered item whose id is already in the filter, so in the example B opens
            // ticked. An id in the filter that matches no loaded item is not offered, so it is
            // absent from the list written back on confirm.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the filter list with the ids of ticked items, in list order. Ticking nothing
        /// stores an empty list, not null. IsTransferPointSelected reports that as false, and
        /// Search later turns it into null. A null response is ignored.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-null list with at least one id: null gives false, [] gives false and
        /// [id] gives true. Filter is read without a null check, so it must exist whenever the view
        /// reads this.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        #endregion

        #region Speciality

        /// <summary>
        /// Same steps as ShowTransferPoint, applied to the speciality list and
        /// Filter.SpecialityIds.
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
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    if (item.IsActive || Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Speciality");
        }

        /// <summary>
        /// Same write-back as transfer points: an empty selection stores [], and a null response is
        /// ignored.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion

        #region ItemType

        /// <summary>
        /// Same steps for item types. This list comes from GetAllCombinedPackItemTypes and keeps
        /// the service's order.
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
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    if (item.IsActive || Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        #endregion

        #region Owner Site

        /// <summary>
        /// Same steps for owner sites. The default filter pre-selects the user's default site, so
        /// on first open that site is ticked if it is in the loaded list.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _ownerSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (ForeignKeyItem item in _ownerSiteList)
                {
                    if (item.IsActive || Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Owner Site");
        }

        /// <summary>
        /// Confirming with nothing ticked stores an empty list, which replaces the default-site
        /// selection; Search then turns it into null.
        /// </summary>
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OwnerSiteIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            get { return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0; }
        }

        #endregion

        #region Processing Site

        /// <summary>
        /// Same steps for processing sites, which load from GetAllProcessingSiteLocations sorted by
        /// Description.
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
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive || Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion

        #region Budget Holder

        /// <summary>
        /// Same steps for budget holders, kept in the service's order.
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
                foreach (LookupHeaderDTO item in _budgetHolderList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (LookupHeaderDTO item in _budgetHolderList)
                {
                    if (item.IsActive || Filter != null && Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.BudgetHolderIds != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.BudgetHolderIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Budget Holder");
        }

        private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.BudgetHolderIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }

        public bool IsBudgetHolderSelected
        {
            get { return Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count > 0; }
        }

        #endregion

        #region Level 1

        /// <summary>
        /// Same steps for level 1 entries and Filter.Level1Ids.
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
                foreach (LookupHeaderDTO item in _level1List)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (LookupHeaderDTO item in _level1List)
                {
                    if (item.IsActive || Filter != null && Filter.Level1Ids != null && Filter.Level1Ids.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.Level1Ids != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.Level1Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Level 1");
        }

        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level1Ids = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        public bool IsLevel1Selected
        {
            get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; }
        }

        #endregion

        #region Level 2

        /// <summary>
        /// Same steps for level 2 entries and Filter.Level2Ids.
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
                foreach (LookupHeaderDTO item in _level2List)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (LookupHeaderDTO item in _level2List)
                {
                    if (item.IsActive || Filter != null && Filter.Level2Ids != null && Filter.Level2Ids.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.Level2Ids != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.Level2Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Level 2");
        }

        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level2Ids = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        public bool IsLevel2Selected
        {
            get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; }
        }

        #endregion

        #region Operator

        /// <summary>
        /// CanExecute for the Operator command, false until the operator list has loaded. The load
        /// callback calls RaiseCanExecuteChanged so bound controls query it again.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// _operatorList must be non-null here. Unlike the other Show methods there is no early
        /// return; ShowOperatorEnabled keeps the command from running before the list loads.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else //Don't show Inactive
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    if (item.IsActive || Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                //Update the IsSelected value for items in the list
                foreach (SelectedItemViewModel item in content.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Operator");
        }

        /// <summary>
        /// Same write-back for operator ids; an empty selection stores [] and a null response is
        /// ignored.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response
                    .Where(x => x.IsSelected)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion

        #endregion

        /// <summary>
        /// Calls the base first so Filter is available. It then turns the stored times into picker
        /// dates, builds the fixed lists once, and requests every lookup list again.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Goes through the TimeFrom and TimeTo setters, so the picker fields, the filter's
            // time values and the view's notices stay in step.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => TimeTo = value);

            // The null checks keep repeated InitViewData calls from adding the same choices twice.
            if (_descriptionFilterList == null)
            {
                //This list does not need to be filtered by IsActive
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Exact);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }

            if (_priorityTypeList == null)
            {
                //This list does not need to be filtered by IsActive
                _priorityTypeList = new ObservableCollection<PackPriorityEnum>();
                // Only YES and NO are offered; leaving PriorityType null means no value is chosen.
                _priorityTypeList.Add(PackPriorityEnum.YES);
                _priorityTypeList.Add(PackPriorityEnum.NO);
            }

            if (_commentFilterList == null)
            {
                //This list does not need to be filtered by IsActive
                _commentFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _commentFilterList.Add(ReportFilterTypeEnum.Contains);
                _commentFilterList.Add(ReportFilterTypeEnum.Exact);
                _commentFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }

            //Item Type list
            _dataService.GetAllCombinedPackItemTypes((list) => _itemTypeList = new List<LookupHeaderDTO>(list), true);

            //Transfer Point
            _dataService.GetAllTransferPoints((list) => _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);

            //Speciality
            _dataService.GetAllPackSpecialities((list) => _specialityList = new List<LookupHeaderDTO>(list), true);

            //Level 1
            _dataService.GetAllLevel1s((list) => _level1List = new List<LookupHeaderDTO>(list), true);

            //Level 2
            _dataService.GetAllLevel2s((list) => _level2List = new List<LookupHeaderDTO>(list), true);

            //Budget Holder
            _dataService.GetAllBudgetHolders((list) => _budgetHolderList = new List<LookupHeaderDTO>(list), true);

            //Processing Site
            _dataService.GetAllProcessingSiteLocations((list) => _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);

            //Owner Site
            _dataService.GetAllSiteLocations((list) =>
            {
                // Each lookup callback replaces its list with a new copy, so until a callback runs
                // the Show methods still use the older list or null. Owner sites also decide
                // whether the field is shown, so this callback raises IsDisplayOwnerSite.
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));

                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);

            //Operator
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.OperationBy, (list) =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Enables the Operator command now that ShowOperator has a list to read.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        protected override void Search()
        {
            // Empty id lists become null before the base search runs, so an empty selection is
            // sent the same way as no selection.
            ResetMultiSiteLists(false);

            base.Search();
        }

        /// <summary>
        /// Builds a fresh filter. The times are cleared, the date from defaults to the start of
        /// today, time is set independent of date, and owner site defaults to the user's site.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackPriorityFilterDTO> callback)
        {
            //Set Default Filter
            base.CreateDefaultFilter((filter) =>
            {
                //Clear time fields
                TimeFrom = null;
                // The times are cleared through their setters, so the picker fields and their
                // notices follow.
                TimeTo = null;

                //From Date defaults to Today
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;

                callback(filter);
            });
            // These lines act on the Filter property after base.CreateDefaultFilter returns, not
            // on the callback's filter parameter. Owner site becomes a one-item list holding the
            // user's default site.
            Filter.OwnerSiteIds = new List<Guid>(); //Set default to current site
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsOwnerSiteSelected);

            // The time flags were set on the filter directly rather than through the setters, so
            // their notices are raised here by hand.
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged(() => IsTimeLinkedToDate);

            //Reset the saved filter, so it will be loaded again when the filter is called again
            ResetSavedFilter();
        }

        /// <summary>
        /// Returns the ReportFilterNameEnum value that identifies this filter to the base class.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackPriorityHistoryFilter;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            //Clear the Date values, since times will be saved as ticks for persistence over time periods
            Filter.DateFrom = null;
            Filter.DateTo = null;

            // Ticks are taken from the filter's time values, which the TimeFrom and TimeTo setters
            // keep current. The base method is called last, after the dates are blanked and the
            // ticks are filled.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Copies the dates now in Filter into _timeFrom and _timeTo, used here as temporary
            // holders. UpdateFilterSettingsAfterLoad writes them back into DateFrom and DateTo, so
            // these dates outlast whatever the base step sets, including the null dates a save
            // leaves.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The held dates must be restored first, because the TimeFrom and TimeTo assignments
            // below overwrite _timeFrom and _timeTo. Swapping these steps would lose the dates.
            this.DateFrom = _timeFrom;
            this.DateTo = _timeTo;

            // Ticks become time values, and time values become picker dates. The TimeFrom and
            // TimeTo setters then convert back into Filter.TimeFrom and Filter.TimeTo.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            this.TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            this.TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // A loaded filter with both time flags equal is forced to independent of date.
            // Example: both false gives independent true and linked false. Both true ends the same
            // way, once the linked setter clears its flag.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                this.IsTimeIndependentFromDate = true;
                this.IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
