/*
 * Holds the state behind the item expiry report filter screen. Date, text and summary fields bind
 * straight onto the base class's Filter object, and lookup values are picked in pop-up dialogs.
 * Each Select command builds a ticked list from a lookup list that InitViewData loads
 * asynchronously, records the selector in _selectedItemEnum, and raises an interaction request.
 * The confirmed result comes back through a callback that switches on that shared field and writes
 * ids or process descriptions into Filter. Search turns empty lists into null before the base
 * search runs. Dates are cleared before a save and copied aside and written back around a load.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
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
    /// Registered for composition under the IPackExpiryReportFilterViewModel contract, so consumers
    /// import it through that interface rather than the concrete type.
    /// </summary>
    [Export(typeof(IPackExpiryReportFilterViewModel))]
    public sealed class PackExpiryReportFilterViewModel : ReportFilterSearchViewModel<ReportPackExpiryFilterDTO>, IPackExpiryReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Source of every lookup list. Only InitViewData calls it, and each call delivers its
        /// result through a callback rather than a return value.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// One command per selector. Each is created once in the constructor and not reassigned
        /// anywhere in this class, so the getters below hand back the same instance every time.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectCostCentreCommand;
        private DelegateCommand _selectBudgetHolderCommand;
        private DelegateCommand _selectLevel1Command;
        private DelegateCommand _selectLevel2Command;
        private DelegateCommand _selectHospitalCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectCategoryCommand;
        private DelegateCommand _selectProcessCommand;

        /// <summary>
        /// Identifies which selector opened the pending dialog. Only the member names are switched
        /// on; the numeric values play no part in the code here. Process is the one member routed
        /// through the tree dialog rather than the flat checklist.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint = 0,
            CostCentre = 1,
            BudgetHolder = 2,
            Level1 = 3,
            Level2 = 4,
            Hospital = 5,
            Category = 6,
            Speciality = 7,
            ItemType = 8,
            OwnerSite = 9,
            ProcessingSite = 10,
            Process = 11
        }
        /// <summary>
        /// Written by a Show method just before it raises a dialog, and read when that dialog's
        /// callback runs. Both dialogs share this one field, so routing holds as long as each
        /// dialog is answered before another selector is opened.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Raised for the flat checklist selectors. Whatever handles its Raised event shows the
        /// list and invokes the callback with the edited Confirmation.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Raised only for the process selector, whose content is a two-level tree instead of a
        /// flat list.
        /// </summary>
        private InteractionRequest<Confirmation> _treeViewRequest;

        /// <summary>
        /// Lookup lists filled by the InitViewData callbacks. Each stays null until its callback
        /// runs, and the matching Show method checks for that null. Transfer points, hospitals,
        /// owner sites and processing sites are stored sorted by Description. The other lists keep
        /// the order the service returned.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _costCentreList;
        private IList<LookupHeaderDTO> _budgetHolderList;
        private IList<LookupHeaderDTO> _level1List;
        private IList<LookupHeaderDTO> _level2List;
        private IList<ForeignKeyItem> _hospitalList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<LookupHeaderDTO> _categoryList;
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<ForeignKeyItem> _processingSiteList;
        /// <summary>
        /// Areas paired with their status descriptions, used as the source for the process tree. It
        /// stays null until GetTrackingHistoryAreaList calls back.
        /// </summary>
        private IEnumerable<TrackingStatusAreaDTO> _packStatusArea;
        /// <summary>
        /// Fixed option lists for the description match type and the two summary choices. Each is
        /// created once in InitViewData and never rebuilt there.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<SelectedItemViewModel> _summaryGroupList;
        private ObservableCollection<SelectedItemViewModel> _summaryContentCountList;

        /// <summary>
        /// CheckFilterSettingsBeforeLoad copies Filter's dates into these fields.
        /// UpdateFilterSettingsAfterLoad writes them back through the DateFrom and DateTo setters.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public PackExpiryReportFilterViewModel(ILookupsDataService dataService)
        {
            // Only the service is stored here. No lookup is fetched until InitViewData runs.
            _dataService = dataService;

            // Each command is built from an action alone, with no can-execute check, so it is
            // always enabled. The Show method itself returns early while its list is still null.
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectHospitalCommand = new DelegateCommand(ShowHospital);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            // The process selector is the only one that goes through the tree dialog, via
            // ShowProcessTree.
            _selectProcessCommand = new DelegateCommand(ShowProcessTree);

            // Both requests are created once, so a view bound to SelectedItemRequest or
            // TreeViewRequest keeps the same instance for the life of this object.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _treeViewRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Commands

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectCostCentreCommand
        {
            get { return _selectCostCentreCommand; }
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

        public ICommand SelectHospitalCommand
        {
            get { return _selectHospitalCommand; }
        }

        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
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

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectProcessCommand
        {
            get { return _selectProcessCommand; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// A fixed caption with no backing field, so no change notice is ever needed for it.
        /// </summary>
        public string Title
        {
            get { return "Item Expiry Report Filter"; }
        }

        /// <summary>
        /// Hospital options show once the hospital list has arrived with at least one entry.
        /// The hospital lookup callback raises a change for it when the list loads.
        /// </summary>
        public bool ShowHospitalOption
        {
            get { return _hospitalList != null && _hospitalList.Any(); }
        }

        /// <summary>
        /// True only when more than one site has loaded. Example: one site gives false and two give
        /// true. It stays false while the list is null, and the GetAllSiteLocations callback raises
        /// the change once the list arrives.
        /// </summary>
        public bool IsDisplayOwnerSite
        {
            get { return _ownerSiteList != null && _ownerSiteList.Count > 1; }
        }

        /// <summary>
        /// Reads and writes straight through to Filter, so there is no backing field here. The
        /// inequality check stops a change notice when the same value is set again. Filter must
        /// already be assigned when the view reads or sets this.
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

        /// <summary>
        /// Uses the same pass-through as DateFrom. AmendFilterSettingsBeforeSave clears both dates
        /// directly on Filter and bypasses these setters, so that clearing raises no notice.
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
        /// Paired with DescriptionFilterType, whose choices are the three values seeded into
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
        /// The view's choices are limited to StartsWith, Contains and EndsWith, in that order, as
        /// seeded in InitViewData.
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

        /// <summary>
        /// Like the other text fields, this passes straight through to the Filter property of the
        /// same name and notifies only on a real change.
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
        /// Its options in SummaryGroupList are built from ReportFilterLookupsEnum names via
        /// ToString. CreateDefaultFilter starts it at TransferPoint.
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
        /// Its options come from SummaryContentCountList, where the caption "Components" carries
        /// the Consumables name. CreateDefaultFilter starts it at Combined.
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
        /// InitViewData fills the backing field directly and bypasses this setter, so the first
        /// seeding raises no change notice. Only a later assignment through this setter notifies.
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

        #endregion

        #region Multi Select Process - TransferPoint, CostCentre, BudgetHolder, Level1, Level2, Hospital, Category, Speciality, ItemType, OwnerSite, ProcessingSite

        /// <summary>
        /// Exposed as IInteractionRequest, which only offers the Raised event. A view can therefore
        /// subscribe to it but cannot raise it.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Raises the dialog with the prepared list as Content. The result is handled only when
        /// Confirmed is true, so a cancel leaves Filter untouched. The cast requires the dialog to
        /// hand back a List&lt;SelectedItemViewModel&gt; in Content; any other type throws
        /// InvalidCastException.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Sends the confirmed list to the update method for the selector recorded in
        /// _selectedItemEnum. Process has no case here because its result comes through
        /// HandleTreeViewResponse. An unmatched value does nothing.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;

                case MultiSelectEnum.CostCentre:
                    UpdateCostCentreFilter(response);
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

                case MultiSelectEnum.Hospital:
                    UpdateHospitalFilter(response);
                    break;

                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;

                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
                    break;

                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;

                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;

                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset false, each empty list becomes null and non-empty or null lists are left
        /// alone. Example: CostCentreIds emptied by unticking everything becomes null, the same
        /// state as a selector that was never used. With fullReset true, each selector's list
        /// returns to null, except that owner site and processing site each get a one-item list
        /// holding the default site, matching CreateDefaultFilter.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Returns without effect while no filter exists, so calling it before a filter is
            // built is harmless.
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.TransferPointIds = null;
                Filter.CostCentreIds = null;
                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                Filter.HospitalIds = null;
                Filter.CategoryIds = null;
                Filter.SpecialityIds = null;
                Filter.ItemTypeIds = null;
                // Fresh lists are assigned instead of clearing the old ones, so a list object held
                // elsewhere keeps its contents.
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.ProcessDescriptions = null;
            }
            else
            {
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }

                if (Filter.CostCentreIds != null && Filter.CostCentreIds.Count == 0)
                {
                    Filter.CostCentreIds = null;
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

                if (Filter.HospitalIds != null && Filter.HospitalIds.Count == 0)
                {
                    Filter.HospitalIds = null;
                }

                if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0)
                {
                    Filter.CategoryIds = null;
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

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }

                if (Filter.StatusList != null && Filter.StatusList.Count == 0)
                {
                    Filter.StatusList = null;
                }

                if (Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count == 0)
                {
                    Filter.ProcessDescriptions = null;
                }
            }
        }

        /// <summary>
        /// Clears one multi-select by the Filter property name passed from the base class. The
        /// strings must match the property names exactly; an unknown name does nothing. HospitalIds
        /// is cleared here like the other lists.
        /// </summary>
        protected override void ClearMultiSelection(String fieldId)
        {
            switch (fieldId)
            {
                // Every case also raises the matching Is...Selected change, so the indicator for
                // that selector clears immediately.
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "CostCentreIds":
                    Filter.CostCentreIds = null;
                    RaisePropertyChanged(() => IsCostCentreSelected);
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
                case "HospitalIds":
                    Filter.HospitalIds = null;
                    RaisePropertyChanged(() => IsHospitalSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                case "CategoryIds":
                    Filter.CategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;
                // Clearing the owner site leaves it null rather than restoring the default site.
                // No owner site criterion remains until the user picks one or a default filter is
                // built.
                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;

                case "ProcessDescriptions":
                    Filter.ProcessDescriptions = null;
                    RaisePropertyChanged(() => IsProcessSelected);
                    break;
            }
        }

        #endregion

        #region Multi Select TreeView Process

        public IInteractionRequest TreeViewRequest
        {
            get { return _treeViewRequest; }
        }

        /// <summary>
        /// Uses the same confirm-only handling as ShowMultiSelect. Here Content is the list of area
        /// nodes, each carrying its child nodes, and the cast on return expects that same list
        /// type.
        /// </summary>
        private void ShowTreeView(List<SelectedItemTreeViewModel> content, String title)
        {
            _treeViewRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleTreeViewResponse((List<SelectedItemTreeViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Only Process is routed here, and any other value of _selectedItemEnum is ignored.
        /// ShowProcessTree is the only method that sets Process.
        /// </summary>
        private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Process:
                    UpdateProcessTreeFilter(response);
                    break;
            }
        }

        #endregion

        #region Filtering TransferPoint

        /// <summary>
        /// Builds the transfer point choices. When inactive items are hidden, an inactive item
        /// still appears if it is already in the filter, so a saved selection stays visible and can
        /// be unticked. The current ids are then ticked. Example: item B is inactive but its id is
        /// in TransferPointIds; it is listed and shown as ticked. No dialog opens if the lookup
        /// list has not arrived yet, because _transferPointList is still null. The same shape
        /// repeats for every Show method below.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            var items = new List<SelectedItemViewModel>();
            // When inactive items are shown, every entry is listed whether or not the filter holds
            // it.
            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Ticking runs only over the items just built. A saved id that is no longer in the
            // lookup list cannot be ticked, and it disappears once the dialog is confirmed,
            // because the update rebuilds the id list from the returned items alone.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var item in items.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the whole id list with the ticked ids in list order. Ticking nothing stores an
        /// empty list, which Search later turns into null. A null response leaves the filter as it
        /// was.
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
        /// True only for a non-empty list, so an empty list and null both read as no selection. It
        /// reads Filter directly, so Filter must exist whenever the view asks.
        /// </summary>
        public Boolean IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        #endregion

        #region Filtering CostCentre

        /// <summary>
        /// The cost centre list is shown in the order the service returned, because InitViewData
        /// copies it without sorting.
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
                foreach (var item in _costCentreList)
                {
                    if (item.IsActive || (Filter != null && Filter.CostCentreIds != null && Filter.CostCentreIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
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
            if (response != null)
            {
                // Ids are taken in the order the dialog returns the items, which follows the
                // unsorted lookup order unless the dialog reorders them.
                Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        public Boolean IsCostCentreSelected
        {
            get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; }
        }

        #endregion

        #region Filtering BudgetHolder

        /// <summary>
        /// Budget holders follow the shared shape: null guard, active-or-saved filter, tick saved
        /// ids, then raise the dialog.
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
                foreach (var item in _budgetHolderList)
                {
                    if (item.IsActive || (Filter != null && Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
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
            if (response != null)
            {
                // The new list replaces any previous one outright, so ids ticked in an earlier
                // session but unticked now are dropped.
                Filter.BudgetHolderIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }

        public Boolean IsBudgetHolderSelected
        {
            get { return Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count > 0; }
        }

        #endregion

        #region Filtering Level1

        /// <summary>
        /// Level 1 entries are LookupHeaderDTO items kept in service order. Inactive ones appear
        /// only when shown or when already saved in Level1Ids.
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
                foreach (var item in _level1List)
                {
                    if (item.IsActive || (Filter != null && Filter.Level1Ids != null && Filter.Level1Ids.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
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
            if (response != null)
            {
                // An empty result is kept as an empty list until Search runs
                // ResetMultiSiteLists(false).
                Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        public Boolean IsLevel1Selected
        {
            get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; }
        }

        #endregion

        #region Filtering Level2

        /// <summary>
        /// Level 2 has no link to the Level 1 choice here. All loaded Level 2 entries are offered
        /// whatever Level1Ids holds.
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
                foreach (var item in _level2List)
                {
                    if (item.IsActive || (Filter != null && Filter.Level2Ids != null && Filter.Level2Ids.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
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
            if (response != null)
            {
                // As with Level 1, the id list is rebuilt from the ticked items alone each time
                // the dialog is confirmed.
                Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        public Boolean IsLevel2Selected
        {
            get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; }
        }

        #endregion

        #region Filter Hospital

        /// <summary>
        /// Hospitals arrive sorted by Description. This selector works once the list has loaded,
        /// even when ShowHospitalOption is false because the list is empty.
        /// </summary>
        private void ShowHospital()
        {
            if (_hospitalList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Hospital;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _hospitalList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _hospitalList)
                {
                    if (item.IsActive || (Filter != null && Filter.HospitalIds != null && Filter.HospitalIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.HospitalIds != null)
            {
                foreach (var item in items.Where(x => Filter.HospitalIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Hospital");
        }

        private void UpdateHospitalFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Writes the ticked hospital ids. Example: ticking two of five hospitals stores a
                // two-item list, and IsHospitalSelected becomes true.
                Filter.HospitalIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsHospitalSelected);
            }
        }

        public Boolean IsHospitalSelected
        {
            get { return Filter.HospitalIds != null && Filter.HospitalIds.Count > 0; }
        }

        #endregion

        #region Filter Speciality

        /// <summary>
        /// Specialities come from GetAllPackSpecialities and are listed in service order.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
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
                foreach (var item in _specialityList)
                {
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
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
            if (response != null)
            {
                // The same replace-then-notify step as the other selectors, so
                // IsSpecialitySelected always reflects the list just written.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public Boolean IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion

        #region Filter ItemType

        /// <summary>
        /// Item types come from GetAllCombinedPackItemTypes and keep the service's order.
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
                foreach (var item in _itemTypeList)
                {
                    if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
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
            if (response != null)
            {
                // An unconfirmed dialog never reaches this line, so a cancel keeps the old
                // ItemTypeIds.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public Boolean IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        #endregion

        #region Filter Category

        /// <summary>
        /// Categories come from GetAllPackCategories. Inactive entries appear only when inactive
        /// items are shown or the category is already saved.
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
                foreach (var item in _categoryList)
                {
                    if (item.IsActive || (Filter != null && Filter.CategoryIds != null && Filter.CategoryIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.CategoryIds != null)
            {
                foreach (var item in items.Where(x => Filter.CategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Category");
        }

        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The stored list holds only ticked ids, so categories that were unticked in the
                // dialog leave no trace.
                Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public Boolean IsCategorySelected
        {
            get { return Filter.CategoryIds != null && Filter.CategoryIds.Count > 0; }
        }

        #endregion

        #region Filter OwnerSite

        /// <summary>
        /// In a default filter the default site is ticked here, because CreateDefaultFilter puts
        /// its id in OwnerSiteIds.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _ownerSiteList)
                {
                    items.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _ownerSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (var item in items.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(items, "Select Owner Site");
        }

        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unticking every site stores an empty list rather than restoring the default
                // site. Search then turns it into null.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public Boolean IsOwnerSiteSelected
        {
            get { return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0; }
        }

        #endregion

        #region Filter ProcessingSite

        /// <summary>
        /// Like the owner site, the default filter ticks the default site, because
        /// CreateDefaultFilter places it in ProcessingSiteIds.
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
                foreach (var item in _processingSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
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
            if (response != null)
            {
                // The same replace-then-notify pattern used for every flat selector.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public Boolean IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion

        #region Filter Process TreeView

        /// <summary>
        /// Builds a two-level tree: each area has its status descriptions as children, sorted
        /// alphabetically. A child is ticked if its description is already in ProcessDescriptions.
        /// An area is ticked only when all of its children are ticked. Example: an area with three
        /// children, two of them saved, stays unticked. An area with no children counts as fully
        /// ticked (0 == 0) whenever some process filter exists. No dialog opens until
        /// _packStatusArea has loaded.
        /// </summary>
        private void ShowProcessTree()
        {
            if (_packStatusArea == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Process;

            var items = new List<SelectedItemTreeViewModel>();
            foreach (var item in _packStatusArea)
            {
                var tvm = new SelectedItemTreeViewModel();

                var list = new List<SelectedItemTreeViewModel>();
                // Children are sorted by the default string ordering of their descriptions. The
                // areas themselves stay in the order the service returned.
                foreach (var p in item.StatusDescList.OrderBy(x => x))
                {
                    var tvmChild = new SelectedItemTreeViewModel
                    {
                        Description = p,
                        IsSelected = false
                    };
                    list.Add(tvmChild);
                }

                // Area nodes start unticked. Only the pass below can tick them, and only when a
                // process filter exists.
                tvm.Description = item.AreaDescription;
                tvm.IsSelected = false;
                tvm.Children = list;

                items.Add(tvm);
            }

            if (Filter != null && Filter.ProcessDescriptions != null)
            {
                foreach (var area in items)
                {
                    // Matching is by description text alone, so a description that appears under
                    // two areas is ticked in both when it is saved.
                    foreach (var item in area.Children.Where(x => Filter.ProcessDescriptions.Contains(x.Description)))
                    {
                        item.IsSelected = true;
                    }

                    if (area.Children.Count() == area.Children.Where(x => x.IsSelected).Count())
                    {
                        area.IsSelected = true;
                    }
                }
            }

            ShowTreeView(items, "Select Process");
        }

        /// <summary>
        /// Rebuilds ProcessDescriptions from ticked children only. Area ticks are never read here,
        /// so a ticked area counts only through its ticked children. A description ticked under two
        /// areas is added twice. A null response leaves the list unchanged, and a confirmed tree
        /// with nothing ticked stores an empty list.
        /// </summary>
        private void UpdateProcessTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessDescriptions = new List<String>();

                foreach (var area in response)
                {
                    foreach (var item in area.Children)
                    {
                        if (item.IsSelected)
                        {
                            Filter.ProcessDescriptions.Add(item.Description);
                        }
                    }
                }

                RaisePropertyChanged(() => IsProcessSelected);
            }
        }

        public Boolean IsProcessSelected
        {
            get { return Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count > 0; }
        }

        #endregion

        #region Search

        /// <summary>
        /// Seeds the fixed option lists once, guarded by null checks so repeated calls keep them,
        /// then requests every lookup. The lookups come back through callbacks, so a selector
        /// opened before its list arrives opens no dialog. The trailing true passed to most lookups
        /// is the same flag on every call. The area list call does not pass it.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>
                {
                    ReportFilterTypeEnum.StartsWith,
                    ReportFilterTypeEnum.Contains,
                    ReportFilterTypeEnum.EndsWith
                };
            }

            if (_summaryGroupList == null)
            {
                _summaryGroupList = new ObservableCollection<SelectedItemViewModel>();

                // Each option pairs a caption with the enum member's ToString name, so renaming an
                // enum member changes the value these options carry.
                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Hospital", 
                    ReportFilterLookupsEnum.Hospital.ToString(), 
                    true));

                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Transfer Point", 
                    ReportFilterLookupsEnum.TransferPoint.ToString(),
                    true));

                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Cost Centre", 
                    ReportFilterLookupsEnum.CostCentre.ToString(),
                    true));

                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Budget Holder", 
                    ReportFilterLookupsEnum.BudgetHolder.ToString(),
                    true));

                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Level 1", 
                    ReportFilterLookupsEnum.Level1.ToString(),
                    true));

                _summaryGroupList.Add(new SelectedItemViewModel(
                    "Level 2", 
                    ReportFilterLookupsEnum.Level2.ToString(),
                    true));
            }

            if (_summaryContentCountList == null)
            {
                _summaryContentCountList = new ObservableCollection<SelectedItemViewModel>();

                // The captions and enum names differ here: "Instruments" carries Instrument and
                // "Components" carries Consumables. Match on the enum name, not the caption.
                _summaryContentCountList.Add(new SelectedItemViewModel(
                    "Combined", 
                    ReportFilterLookupsEnum.Combined.ToString(),
                    true));

                _summaryContentCountList.Add(new SelectedItemViewModel(
                    "Instruments", 
                    ReportFilterLookupsEnum.Instrument.ToString(),
                    true));

                _summaryContentCountList.Add(new SelectedItemViewModel(
                    "Components", 
                    ReportFilterLookupsEnum.Consumables.ToString(),
                    true));
            }

            // The lookup requests are not guarded like the seeded lists, so every run of
            // InitViewData fetches them again and each callback replaces its list with a new copy.
            // Nothing here orders the callbacks, and each one writes only its own field.
            _dataService.GetAllCombinedPackItemTypes(list =>
                _itemTypeList = new List<LookupHeaderDTO>(list), 
                true);

            // Sorted here by Description, so the transfer point dialog lists entries
            // alphabetically.
            _dataService.GetAllTransferPoints(list =>
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)),
                true);

            _dataService.GetAllCostCentres(list =>
                _costCentreList = new List<LookupHeaderDTO>(list),
                true);

            _dataService.GetAllLevel1s(list =>
                _level1List = new List<LookupHeaderDTO>(list),
                true);

            _dataService.GetAllLevel2s(list =>
                _level2List = new List<LookupHeaderDTO>(list),
                true);

            _dataService.GetAllBudgetHolders(list =>
                _budgetHolderList = new List<LookupHeaderDTO>(list),
                true);

            _dataService.GetAllHospitals(list =>
                {
                    _hospitalList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    RaisePropertyChanged(() => ShowHospitalOption);
                },
                true);

            _dataService.GetAllPackSpecialities(list =>
                _specialityList = new List<LookupHeaderDTO>(list),
                true);

            _dataService.GetAllPackCategories(list =>
                _categoryList = new List<LookupHeaderDTO>(list),
                true);

            // Processing sites are sorted by Description like the owner sites, but no flag depends
            // on them, so no change is raised.
            _dataService.GetAllProcessingSiteLocations(list =>
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)),
                true);

            // Copied as returned. ShowProcessTree sorts only the children within each area.
            _dataService.GetTrackingHistoryAreaList(list =>
                _packStatusArea = new List<TrackingStatusAreaDTO>(list));

            // The owner site callback raises a change, because
            // IsDisplayOwnerSite depends on this list being populated.
            _dataService.GetAllSiteLocations(list =>
                {
                    _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    RaisePropertyChanged(() => IsDisplayOwnerSite);
                },
                true);
        }

        /// <summary>
        /// Empty lists are turned into null before the base search runs, so ticking nothing and
        /// never opening a selector look the same to it.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Builds the default filter by passing a callback that stamps DateFrom with the start of
        /// today. The owner site and processing site lists, summary group and count are then set on
        /// Filter straight after the base call returns. These lines assume Filter is already
        /// assigned by then; if the base assigns it only inside the callback later, they would run
        /// against the previous filter or null.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackExpiryFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
                {
                    // A fresh default filter starts its date range at the start of the day the
                    // screen builds it, so by default packs expiring from today on fall in range.
                    filter.DateFrom = DateTime.Today; 
                    callback(filter);
                });

            // Owner site and processing site each start as a fresh one-item list holding the
            // default site, and the matching flags are raised so both indicators show as set.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsOwnerSiteSelected);

            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // Set through the properties rather than on Filter, so the view gets change notices
            // for both summary choices.
            SummaryGroup = ReportFilterLookupsEnum.TransferPoint;
            SummaryCount = ReportFilterLookupsEnum.Combined;
            // Called last, after every default above has been applied to Filter.
            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies this screen's saved filters under ItemExpiryReport.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ItemExpiryReport;
        }
        #endregion

        #region Save/Load

        /// <summary>
        /// Both dates are cleared on Filter before the base save step runs, so the saved settings
        /// carry no date range. They are set on Filter directly, so no change notice reaches the
        /// view.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // The current dates are copied aside before the base load step runs.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Written back through the properties, so the view is notified. Example: if DateFrom
            // was today before the load, _timeFrom holds today and DateFrom is set back to today
            // here, raising a change only if Filter now holds a different value.
            DateFrom = this._timeFrom;
            DateTo = this._timeTo;

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion
    }
}
