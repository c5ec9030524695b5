/*
 * Backs the filter screen for the despatch production summary report. It exposes the report's
 * filter DTO (Filter, from the base class) as bindable properties for dates, times, flags and
 * summary choices. InitViewData fetches seven lookup lists asynchronously. Each Select…Command
 * builds a tick list from one of those lists, records which list it used in _selectedItemEnum and
 * raises SelectedItemRequest; when the dialog is confirmed, that field routes the result to the
 * matching Update…Filter method, which stores the ticked ids on Filter. Before a search, empty id
 * lists become null; saving drops the dates and stores the times as ticks, and loading restores
 * the earlier dates and rebuilds the times from those ticks.
 */
using System;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using System.Linq;
using System.Collections;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using SyvaVan.Common.TransferObjects.Admin;
using System.Collections.Generic;
using System.Windows.Documents;
using System;
using System.Windows.Input;
using System.Xml.Serialization;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under the interface contract only, so consumers resolve it through
    /// IDespatchProductionSummaryReportFilterViewModel rather than the concrete type.
    /// </summary>
    [Export(typeof(IDespatchProductionSummaryReportFilterViewModel))]
    public sealed class DespatchProductionSummaryReportFilterViewModel : ReportFilterSearchViewModel<ReportDespatchProductionSummaryFilterDTO>, IDespatchProductionSummaryReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Identifies which lookup list the shared multi-select dialog is showing; each member maps
        /// to one Show…/Update…Filter pair in HandleMultiSelectResponse.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            BudgetHolder,
            Level1,
            Level2,
            ProcessingSite,
            Category,
            CostCentre
        }
        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectBudgetHolderCommand;
        private DelegateCommand _selectLevel1Command;
        private DelegateCommand _selectLevel2Command;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectCategoryCommand;
        private DelegateCommand _selectCostCentreCommand;
        /// <summary>
        /// Set by a Show… method just before the dialog opens and read by HandleMultiSelectResponse
        /// when it closes; it is the only link between a dialog result and the filter list it
        /// updates, so it must be set before ShowMultiSelect is called.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Each lookup list stays null until its InitViewData callback arrives, and the Show…
        /// methods open nothing while it is null. Transfer points and processing sites are
        /// ForeignKeyItem sorted by Description; the others are LookupHeaderDTO in the order the
        /// service returns them.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _budgetHolderList;
        private IList<LookupHeaderDTO> _level1List;
        private IList<LookupHeaderDTO> _level2List;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _categoryList;
        private IList<LookupHeaderDTO> _costCentreList;
        /// <summary>
        /// Fixed option lists for summary grouping and summary count, built once in InitViewData.
        /// </summary>
        private ObservableCollection<SelectedItemViewModel> _summaryGroupList;
        private ObservableCollection<SelectedItemViewModel> _summaryContentCountList;
        /// <summary>
        /// Hold the picker values as DateTime, while the filter keeps only the TimeSpan made from
        /// them. They also carry the dates across a saved-filter load, between
        /// CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Constructor

        /// <summary>
        /// Only wiring happens here; nothing is fetched until InitViewData. The commands have no
        /// can-execute check, so they are always enabled and simply do nothing while their list is
        /// still loading.
        /// </summary>
        [ImportingConstructor]
        public DespatchProductionSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            //----- Custom filter component injection
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            // One InteractionRequest serves all seven commands.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }
        #endregion

        #region Methods

        #region Filter
        #region Public Properties
        public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }
        public ICommand SelectBudgetHolderCommand { get { return _selectBudgetHolderCommand; } }
        public ICommand SelectLevel1Command { get { return _selectLevel1Command; } }
        public ICommand SelectLevel2Command { get { return _selectLevel2Command; } }
        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }
        public ICommand SelectCategoryCommand { get { return _selectCategoryCommand; } }
        public ICommand SelectCostCentreCommand { get { return _selectCostCentreCommand; } }

        public string Title { get { return "Despatch Production Summary Report Filter"; } }

        /// <summary>
        /// The date properties pass straight through to Filter, so they show whatever the current
        /// Filter holds and raise a change only when the value differs.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    this.RaisePropertyChanged(() => DateFrom);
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
                    this.RaisePropertyChanged(() => DateTo);
                }
            }
        }

        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Filter receives the TimeSpan produced by ConvertDateToTimeSpan, while the
                    // DateTime itself stays in _timeFrom for the picker.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        /// <summary>
        /// IsTimeLinkedToDate and IsTimeIndependentFromDate are separate flags on Filter that the
        /// screen treats as a pair. Each setter raises notifications for both so controls bound to
        /// either one refresh together, but neither setter changes the other flag.
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get { return Filter.IsTimeLinkedToDate; }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;
                    this.RaisePropertyChanged(() => IsTimeLinkedToDate);
                    this.RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    this.RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    this.RaisePropertyChanged(() => IsTimeLinkedToDate);
                }
            }
        }

        /// <summary>
        /// Nullable, so the value can be true, false or left unset as null.
        /// </summary>
        public bool? IsCredit
        {
            get { return Filter.IsCredit; }
            set
            {
                if (Filter.IsCredit != value)
                {
                    Filter.IsCredit = value;
                    this.RaisePropertyChanged(() => IsCredit);
                }
            }
        }

        /// <summary>
        /// CreateDefaultFilter sets this to TransferPoint. The items in SummaryGroupList carry
        /// ReportFilterLookupsEnum names as their values.
        /// </summary>
        public ReportFilterLookupsEnum SummaryGroup
        {
            get { return Filter.SummaryGroup; }
            set
            {
                if (Filter.SummaryGroup != value)
                {
                    Filter.SummaryGroup = value;
                    this.RaisePropertyChanged(() => SummaryGroup);
                }
            }
        }

        /// <summary>
        /// Defaults to Items in CreateDefaultFilter, the value paired with the "Combined" entry of
        /// SummaryContentCountList.
        /// </summary>
        public ReportFilterLookupsEnum SummaryCount
        {
            get { return Filter.SummaryCount; }
            set
            {
                if (Filter.SummaryCount != value)
                {
                    Filter.SummaryCount = value;
                    this.RaisePropertyChanged(() => SummaryCount);
                }
            }
        }

        public bool IncludeAllItemTypes
        {
            get { return Filter.IncludeAllItemTypes; }
            set
            {
                if (Filter.IncludeAllItemTypes != value)
                {
                    Filter.IncludeAllItemTypes = value;
                    this.RaisePropertyChanged(() => IncludeAllItemTypes);
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises a change here; adding or removing items relies on
        /// ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> SummaryGroupList
        {
            get { return _summaryGroupList; }
            set
            {
                if (_summaryGroupList != value)
                {
                    _summaryGroupList = value;
                    this.RaisePropertyChanged(() => SummaryGroupList);
                }
            }
        }

        public ObservableCollection<SelectedItemViewModel> SummaryContentCountList
        {
            get { return _summaryContentCountList; }
            set
            {
                if (_summaryContentCountList != value)
                {
                    _summaryContentCountList = value;
                    this.RaisePropertyChanged(() => SummaryContentCountList);
                }
            }
        }

        /// <summary>
        /// The view binds its dialog trigger to this; raising the request opens the multi-select
        /// dialog.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }
        #endregion

        #region MultSelect utility methods
        /// <summary>
        /// Opens the dialog with content under title, and the callback runs when it closes. Only a
        /// confirmed result is applied, so cancelling leaves the filter unchanged. The list is read
        /// back from Confirmation.Content with an as cast, so anything other than a
        /// List&lt;SelectedItemViewModel&gt; arrives as null and the Update… methods ignore it.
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

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routes by the value that the Show… method which opened this dialog stored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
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
                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
                    break;
                case MultiSelectEnum.CostCentre:
                    UpdateCostCentreFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, every id list is cleared to null except processing sites, which go back
        /// to a one-item list holding AuthorizationService.DefaultSiteLocationId. With reset false,
        /// only lists that exist but are empty become null, so an emptied selection is sent the
        /// same way as one never made. For example, TransferPointIds = [] becomes null, while a
        /// list holding one id is kept.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // Returns without change when no filter exists yet.
            if (Filter == null) return;

            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.CategoryIds = null;
                Filter.CostCentreIds = null;
            }
            else
            {
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0) Filter.TransferPointIds = null;
                if (Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count == 0) Filter.BudgetHolderIds = null;
                if (Filter.Level1Ids != null && Filter.Level1Ids.Count == 0) Filter.Level1Ids = null;
                if (Filter.Level2Ids != null && Filter.Level2Ids.Count == 0) Filter.Level2Ids = null;
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0) Filter.ProcessingSiteIds = null;
                if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0) Filter.CategoryIds = null;
                if (Filter.CostCentreIds != null && Filter.CostCentreIds.Count == 0) Filter.CostCentreIds = null;
            }
        }

        /// <summary>
        /// fieldId is a DTO property name. Each known name sets that list to null and refreshes its
        /// Is…Selected flag; any other name is ignored. Processing sites are cleared to null here,
        /// not reset to the default site.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    this.RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "BudgetHolderIds":
                    Filter.BudgetHolderIds = null;
                    this.RaisePropertyChanged(() => IsBudgetHolderSelected);
                    break;
                case "Level1Ids":
                    Filter.Level1Ids = null;
                    this.RaisePropertyChanged(() => IsLevel1Selected);
                    break;
                case "Level2Ids":
                    Filter.Level2Ids = null;
                    this.RaisePropertyChanged(() => IsLevel2Selected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    this.RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "CategoryIds":
                    Filter.CategoryIds = null;
                    this.RaisePropertyChanged(() => IsCategorySelected);
                    break;
                case "CostCentreIds":
                    Filter.CostCentreIds = null;
                    this.RaisePropertyChanged(() => IsCostCentreSelected);
                    break;
            }
        }
        #endregion

        #region Transfer Point
        /// <summary>
        /// Builds the transfer point choices and ticks those already in the filter. When inactive
        /// items are hidden, an inactive item is still listed if it is already selected, so
        /// confirming does not drop it silently. No dialog opens until InitViewData has loaded the
        /// lookup list.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Recorded before the dialog opens so the shared callback knows which list to update.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _transferPointList)
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    // Example: items A (active), B (inactive) and C (inactive) with
                    // TransferPointIds = [B] give the content A, B; C is left out.
                    if (item.IsActive || ((Filter != null) && (Filter.TransferPointIds != null) && (Filter.TransferPointIds.Contains(item.Id))))
                        content.Add(new SelectedItemViewModel(item));
                }
            }

            // Ticks by Id match. A filter id with no listed item is not shown, and it is dropped
            // on confirm, because the new list is built only from the dialog items.
            if (Filter != null && Filter.TransferPointIds != null)
                foreach (SelectedItemViewModel item in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the whole id list with the ticked dialog items. Ticking nothing stores an empty
        /// list, which IsTransferPointSelected reads as false and Search later turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-empty list. Filter must already exist, because the getter reads it
        /// without a null check.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return ((Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count > 0)); }
        }
        #endregion

        #region BudgetHolder
        /// <summary>
        /// Builds the budget holder dialog in the same steps as ShowTransferPoint, using
        /// Filter.BudgetHolderIds both for the inactive-item exception and for the ticks. With no
        /// Filter, nothing is ticked and inactive items appear only if IsShowInactive is set.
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
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (LookupHeaderDTO item in _budgetHolderList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.BudgetHolderIds != null) && (Filter.BudgetHolderIds.Contains(item.Id))))
                        content.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.BudgetHolderIds != null)
                foreach (SelectedItemViewModel item in content.Where(x => Filter.BudgetHolderIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(content, "Select Budget Holder");
        }

        /// <summary>
        /// Overwrites BudgetHolderIds with the ticked ids; a null response leaves the existing list
        /// untouched.
        /// </summary>
        private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.BudgetHolderIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }

        public bool IsBudgetHolderSelected
        {
            get { return ((Filter.BudgetHolderIds != null) && (Filter.BudgetHolderIds.Count > 0)); }
        }
        #endregion

        #region Level 1
        /// <summary>
        /// Level 1 dialog over _level1List and Filter.Level1Ids. _selectedItemEnum is set only
        /// after the loaded check, so a click while loading leaves the earlier value in place.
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
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (LookupHeaderDTO item in _level1List)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.Level1Ids != null) && (Filter.Level1Ids.Contains(item.Id))))
                        content.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.Level1Ids != null)
                foreach (SelectedItemViewModel item in content.Where(x => Filter.Level1Ids.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(content, "Select Level 1");
        }

        /// <summary>
        /// Same replacement rule as the other Update methods: the confirmed ticks become the whole
        /// Level1Ids list.
        /// </summary>
        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        public bool IsLevel1Selected
        {
            get { return ((Filter.Level1Ids != null) && (Filter.Level1Ids.Count > 0)); }
        }
        #endregion

        #region Level 2
        /// <summary>
        /// Level 2 dialog over _level2List and Filter.Level2Ids. The lists are independent, so
        /// nothing here narrows the Level 2 choices by the Level 1 selection.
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
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (LookupHeaderDTO item in _level2List)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.Level2Ids != null) && (Filter.Level2Ids.Contains(item.Id))))
                        content.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.Level2Ids != null)
                foreach (SelectedItemViewModel item in content.Where(x => Filter.Level2Ids.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(content, "Select Level 2");
        }

        /// <summary>
        /// Overwrites Level2Ids only; Level1Ids is not touched.
        /// </summary>
        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        public bool IsLevel2Selected
        {
            get { return ((Filter.Level2Ids != null) && (Filter.Level2Ids.Count > 0)); }
        }
        #endregion

        #region Processing Site
        /// <summary>
        /// The default filter preselects the user's default site, so this dialog normally opens
        /// with that site ticked. This holds even when the site is inactive and inactive items are
        /// hidden.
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
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Contains(item.Id))))
                        content.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(content, "Select Processing Site");
        }

        /// <summary>
        /// Unticking every site leaves an empty list, and nothing here puts the default site back;
        /// only CreateDefaultFilter does that.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Refreshed by UpdateProcessingSiteFilter, ClearMultiSelection and CreateDefaultFilter. It
        /// is true after a default filter, since that filter holds the default site.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get { return ((Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count > 0)); }
        }
        #endregion

        #region Category       
        /// <summary>
        /// Category dialog over the pack categories loaded by GetAllPackCategories, checked against
        /// Filter.CategoryIds.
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
                foreach (LookupHeaderDTO item in _categoryList)
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (LookupHeaderDTO item in _categoryList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.CategoryIds != null) && (Filter.CategoryIds.Contains(item.Id))))
                        content.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.CategoryIds != null)
                foreach (SelectedItemViewModel item in content.Where(x => Filter.CategoryIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(content, "Select Category");
        }

        /// <summary>
        /// Stores the ticked category ids; an empty result stays an empty list until Search turns
        /// it into null.
        /// </summary>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public bool IsCategorySelected
        {
            get { return ((Filter.CategoryIds != null) && (Filter.CategoryIds.Count > 0)); }
        }
        #endregion

        #region Cost Centre
        /// <summary>
        /// Cost centre dialog. An inactive cost centre stays listed and ticked while its id remains
        /// in Filter.CostCentreIds; once it is unticked and confirmed, it is no longer listed
        /// unless IsShowInactive is set.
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
                foreach (LookupHeaderDTO item in _costCentreList)
                    content.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (LookupHeaderDTO item in _costCentreList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.CostCentreIds != null) && (Filter.CostCentreIds.Contains(item.Id))))
                        content.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.CostCentreIds != null)
                foreach (SelectedItemViewModel item in content.Where(x => Filter.CostCentreIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(content, "Select Cost Centre");
        }

        /// <summary>
        /// Overwrites CostCentreIds with the ticked ids; a null response changes nothing and raises
        /// no notification.
        /// </summary>
        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                this.RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        public bool IsCostCentreSelected
        {
            get { return ((Filter.CostCentreIds != null) && (Filter.CostCentreIds.Count > 0)); }
        }
        #endregion

        #region Initialisation

        /// <summary>
        /// Calls the base first, since the later steps read Filter. The picker times are rebuilt
        /// from the filter's TimeSpans through ConvertFilterTimeSpanToDate, whose callbacks assign
        /// TimeFrom and TimeTo.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Each lookup completes through its callback, possibly later. Each callback builds its
            // full copy before assigning the field, so the Show… methods see either null or a
            // complete list.
            _dataService.GetAllCostCentres(list =>
            {
                _costCentreList = new List<LookupHeaderDTO>(list);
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

            _dataService.GetAllProcessingSiteLocations(list =>
            {
                // Sorted by Description before storing, unlike the LookupHeaderDTO lists, so the
                // site dialog lists sites in description order.
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllTransferPoints(list =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllPackCategories(list =>
            {
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);

            // Built only while still null, so calling InitViewData again keeps the existing
            // collections and their items. Each item pairs a caption with a
            // ReportFilterLookupsEnum name as its value, and true is passed as the third argument
            // for every item.
            if (_summaryGroupList == null)
            {
                _summaryGroupList = new ObservableCollection<SelectedItemViewModel>();
                _summaryGroupList.Add(new SelectedItemViewModel("Transfer Point", ReportFilterLookupsEnum.TransferPoint.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Cost Centre", ReportFilterLookupsEnum.CostCentre.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Budget Holder", ReportFilterLookupsEnum.BudgetHolder.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Level 1", ReportFilterLookupsEnum.Level1.ToString(), true));
                _summaryGroupList.Add(new SelectedItemViewModel("Level 2", ReportFilterLookupsEnum.Level2.ToString(), true));
            }

            if (_summaryContentCountList == null)
            {
                _summaryContentCountList = new ObservableCollection<SelectedItemViewModel>();
                _summaryContentCountList.Add(new SelectedItemViewModel("Combined", ReportFilterLookupsEnum.Items.ToString(), true));
                _summaryContentCountList.Add(new SelectedItemViewModel("Instruments", ReportFilterLookupsEnum.Instrument.ToString(), true));
                _summaryContentCountList.Add(new SelectedItemViewModel("Components", ReportFilterLookupsEnum.Component.ToString(), true));
            }
        }

        /// <summary>
        /// Normalises empty id lists to null first, so the base search gets null for any
        /// multi-select left empty.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Inside the base callback, the time pickers are cleared, DateFrom is set to today and
        /// independent time mode is chosen before the caller's callback receives the filter. The
        /// steps after the base call work on Filter: processing sites reset to the default site,
        /// and notifications are raised because those values were written to the DTO directly
        /// rather than through the properties.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchProductionSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter((ReportDespatchProductionSummaryFilterDTO filter) =>
            {
                //----- Set Equivalent of time dependent filters

                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                // These two lines set independent mode, the same state
                // UpdateFilterSettingsAfterLoad forces when both flags are equal.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;

                callback(filter);
            });
           
			// Runs after base.CreateDefaultFilter returns and writes to Filter, so the default
			// site goes onto whatever filter the base has set by then.
			Filter.ProcessingSiteIds = new List<Guid>();
			Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            this.RaisePropertyChanged(() => IsProcessingSiteSelected);
            this.RaisePropertyChanged(() => IsTimeIndependentFromDate);
            this.RaisePropertyChanged(() => IsTimeLinkedToDate);

            // Set through the properties so their change notifications are raised.
            SummaryGroup = ReportFilterLookupsEnum.TransferPoint;
            SummaryCount = ReportFilterLookupsEnum.Items;

            ResetSavedFilter();
        }

        /// <summary>
        /// Tells the base class which report this filter belongs to.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.DespatchProductionSummaryReport;
        }
        /// <summary>
        /// Prepares Filter for saving. The dates are dropped so a saved filter holds none, and the
        /// two times are stored as tick counts by ConvertTimeSpanToTicks, which
        /// UpdateFilterSettingsAfterLoad reverses with ConvertTicksToTimeSpan. Because this writes
        /// to Filter itself, the dates on screen are cleared too.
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
        /// Before the base load, copies the dates of the filter in place into _timeFrom and
        /// _timeTo. These fields hold those dates only until UpdateFilterSettingsAfterLoad puts
        /// them back, since loaded filters carry no dates.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Restores the dates kept by CheckFilterSettingsBeforeLoad through the properties, so
            // their notifications are raised.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // Converts ticks back to TimeSpan first, then to DateTime for the pickers. Going
            // through TimeFrom and TimeTo writes Filter.TimeFrom and TimeTo again from the picker
            // values. The setters act only when the new value differs from _timeFrom or _timeTo,
            // which at this point still hold the restored dates.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo); 

            // A loaded filter with both time flags true or both false is set to independent mode,
            // the CreateDefaultFilter default. Example: both false gives IsTimeIndependentFromDate
            // true and IsTimeLinkedToDate still false; both true sets IsTimeLinkedToDate to false.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion
        #endregion

        #endregion
    }
}
