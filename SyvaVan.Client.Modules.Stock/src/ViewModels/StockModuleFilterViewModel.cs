/*
 * Backs a stock item filter form. Its simple properties read and write straight through to the
 * inherited Filter object and raise change notifications. Store locations, item types,
 * manufacturers and suppliers are picked in a multi-select dialogue, which is raised through one
 * shared interaction request. InitViewData builds the stock-level comparison choices and starts
 * four asynchronous lookups, whose callbacks store the lists the dialogues are built from. Each
 * Show method records which list is being edited, pre-ticks the IDs already in the filter and
 * raises the request; a confirmed response is routed by that record to the matching Update method.
 * Search nulls empty ID lists before running the base search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Stock.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;
using System.Collections.ObjectModel;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// MEF registers the class under IStockModuleFilterViewModel, so consumers obtain it through
    /// that interface and the importing constructor supplies both data services.
    /// </summary>
    [Export(typeof(IStockModuleFilterViewModel))]
    public class StockModuleFilterViewModel : EditFilterSearchViewModel<StockInventoryFilterDTO>, IStockModuleFilterViewModel
    {
        /// <summary>
        /// Source of the manufacturer and supplier lookups; the stock service in the next field
        /// supplies item types and store locations.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private readonly IStockDataService _stockDataService;

        /// <summary>
        /// These lookup lists stay null until their callbacks from InitViewData run, and each Show
        /// method does nothing while its list is still null.
        /// </summary>
        private List<StockManufacturerHeaderDTO> _manufacturerList;
        private List<Common.TransferObjects.Admin.LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<StockFilterTypeEnum> _stockLevelFilterList;
        private List<StockSupplierHeaderDTO> _supplierList;
        private List<StoreLocationHeaderDTO> _storeLocationList;

        /// <summary>
        /// The shared response handler reads this to decide which filter ID list the dialogue
        /// result replaces; each Show call overwrites it, so a response always goes to the list
        /// opened last.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One request object serves all four dialogues; the host subscribes to it through
        /// SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Built without a can-execute predicate, so Prism treats these commands as always
        /// executable.
        /// </summary>
        private DelegateCommand _selectStoreLocationCommand; 
        private DelegateCommand _selectItemTypeCommand; 
        private DelegateCommand _selectManufacturerCommand;
        private DelegateCommand _selectSupplierCommand;

        [ImportingConstructor]
        public StockModuleFilterViewModel(ILookupsDataService dataService, IStockDataService stockDataService)
        {
            _dataService = dataService;
            _stockDataService = stockDataService;

            _selectStoreLocationCommand = new DelegateCommand(ShowStoreLocation);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectManufacturerCommand = new DelegateCommand(ShowManufacturer);
            _selectSupplierCommand = new DelegateCommand(ShowSupplier);

            // Created once here, so the host's subscription made through SelectedItemRequest stays
            // valid for the life of the view model.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region UI driven properties
        // Call backs
        public ICommand SelectStoreLocationCommand { get { return _selectStoreLocationCommand; } }
        public ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }
        public ICommand SelectManufacturerCommand { get { return _selectManufacturerCommand; } }
        public ICommand SelectSupplierCommand { get { return _selectSupplierCommand; } }

        public string Title
        {
            get { return "Stock Item Filter"; }
        }

        /// <summary>
        /// Like the scalar properties after it, this writes to Filter only when the value differs
        /// and then raises a notification. Filter must be non-null before any of them is read or
        /// set.
        /// </summary>
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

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

        public string GS1Code
        {
            get { return Filter.GS1Code; }
            set
            {
                if (Filter.GS1Code != value)
                {
                    Filter.GS1Code = value;
                    RaisePropertyChanged(() => GS1Code);
                }
            }
        }

        /// <summary>
        /// Null leaves the level empty; StockLevelFilterType chooses how a non-null level is
        /// compared.
        /// </summary>
        public int? StockLevel
        {
            get { return Filter.StockLevel; }
            set
            {
                if (Filter.StockLevel != value)
                {
                    Filter.StockLevel = value;
                    RaisePropertyChanged(() => StockLevel);
                }
            }
        }

        /// <summary>
        /// Changes to this value are excluded from the base change check by
        /// IsSkipFilterChangeCheck, which matches it by this property name.
        /// </summary>
        public StockFilterTypeEnum StockLevelFilterType
        {
            get { return Filter.StockLevelFilterType; }
            set
            {
                if (Filter.StockLevelFilterType != value)
                {
                    Filter.StockLevelFilterType = value;
                    RaisePropertyChanged(() => StockLevelFilterType);
                }
            }
        }

        public bool IncludeAllStockItem
        {
            get { return Filter.IncludeAllStockItem; }
            set
            {
                if (Filter.IncludeAllStockItem != value)
                {
                    Filter.IncludeAllStockItem = value;
                    RaisePropertyChanged(() => IncludeAllStockItem);
                }
            }
        }

        public bool IncludeForWholeSite
        {
            get { return Filter.IncludeForWholeSite; }
            set
            {
                if (Filter.IncludeForWholeSite != value)
                {
                    Filter.IncludeForWholeSite = value;
                    RaisePropertyChanged(() => IncludeForWholeSite);
                }
            }
        }

        public bool ReorderRequiredOnly
        {
            get { return Filter.ReorderRequiredOnly; }
            set
            {
                if (Filter.ReorderRequiredOnly != value)
                {
                    Filter.ReorderRequiredOnly = value;
                    RaisePropertyChanged(() => ReorderRequiredOnly);
                }
            }
        }

        /// <summary>
        /// Exposed under a different name from the filter field it wraps, which is PageSize.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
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
        /// InitViewData fills the backing field directly, so that first fill raises no
        /// notification; only later assignments through this setter do.
        /// </summary>
        public ObservableCollection<StockFilterTypeEnum> StockLevelFilterList
        {
            get { return _stockLevelFilterList; }
            set
            {
                if (_stockLevelFilterList != value)
                {
                    _stockLevelFilterList = value;
                    RaisePropertyChanged(() => StockLevelFilterList);
                }
            }
        }

        // Designed to call back to the Parent ViewModel that will be opening ths ViewModel
        public IInteractionRequest SelectedItemRequest
        {
            // Exposed only as the interface, so the host can listen to its Raised event while only
            // this class can raise it.
            get { return _selectedItemRequest; }
        }
        #endregion

        #region MultiSelection
        /// <summary>
        /// The same SelectedItemViewModel objects travel in Content, so the host reports choices by
        /// changing their IsSelected flags and setting Confirmed before invoking the callback.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // Prepare data for Show the dialogue
            var request = new Confirmation { Title = title, Content = content };
            // Raise event
            _selectedItemRequest.Raise(request, HandleMultiSelectResponse);
        }

        /// <summary>
        /// A cancelled dialogue leaves the filter untouched.
        /// </summary>
        private void HandleMultiSelectResponse(Confirmation confirmation)
        {
            // Process the results of the call back from the main application
            if (confirmation.Confirmed)
            {
                // The cast expects Content to still hold the list that was sent; if it is null,
                // the Update methods receive null and ignore it.
                HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
            }
        }

        /// <summary>
        /// Dispatches on the value recorded by the last Show call.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Process the results of the call back from the main application
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.StoreLocation:
                    UpdateStoreLocationFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Manufacturer:
                    UpdateManufacturerFilter(response);
                    break;
                case MultiSelectEnum.Supplier:
                    UpdateSupplierFilter(response);
                    break;
            }
        }

        // Reset enumerable filter properties
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Only process if filter has been initilised
            if (Filter == null) return;

            // Full reset - all the lists are to be set to null to remove the criteria in their entirety
            if (fullReset)
            {
                // Null, not an empty list, marks a criterion as absent; the other branch brings
                // empty lists into that same form.
                Filter.StoreLocationIds = null;
                Filter.ItemTypeIds = null;
                Filter.ManufacturerIds = null;
                Filter.SupplierIds = null;
            }
            else
            {
                // Collections for Any/All might contain no items or items - if they are empty then ensure that they are nulled
                if (Filter.StoreLocationIds != null && Filter.StoreLocationIds.Count == 0)
                    Filter.StoreLocationIds = null;
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                    Filter.ItemTypeIds = null;
                if (Filter.ManufacturerIds != null && Filter.ManufacturerIds.Count == 0)
                    Filter.ManufacturerIds = null;
                if (Filter.SupplierIds != null && Filter.SupplierIds.Count == 0)
                    Filter.SupplierIds = null;
            }
        }
        #endregion

        #region Store Location
        /// <summary>
        /// The lookup list is filled by an asynchronous callback in InitViewData, so it stays null
        /// until that call has returned; until then no dialogue is opened.
        /// </summary>
        private void ShowStoreLocation()
        {
            // Update Multi-select enum to know what to do when callback completes
            _selectedItemEnum = MultiSelectEnum.StoreLocation;
            // Display callback to show the dialogue
            var lookup = new List<SelectedItemViewModel>();
            // The return comes after _selectedItemEnum has changed, but that value is only read
            // when a response arrives, so an early return has no effect.
            if (_storeLocationList == null) return;
            // Each lookup row becomes a selectable entry carrying its display text, Id and active
            // flag.
            foreach (var item in _storeLocationList) lookup.Add(new SelectedItemViewModel(item.StoreLocation, item.Id, item.IsActive));
            // If the filter holds IDs 3 and 7 but the lookup only has 1, 3 and 5, only 3 is
            // ticked; 7 is not offered, so after a confirmed response the list becomes just 3.
            if (Filter != null && Filter.StoreLocationIds != null) // Mark those selected
                foreach (var theChoice in lookup.Where(x => Filter.StoreLocationIds.Contains(x.Id)))
                    theChoice.IsSelected = true;
            ShowMultiSelect(lookup, "Select Store Location");
        }

        private void UpdateStoreLocationFilter(List<SelectedItemViewModel> response)
        {
            // Update store location filter IDs with the selections
            if (response != null)
            {
                // Rebuilt from the ticked entries only: entries 1 unticked, 2 ticked and 4 ticked
                // give the list 2, 4. With nothing ticked the list is empty rather than null, and
                // Search nulls it later.
                Filter.StoreLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                // Only the selected-flag notification is raised, since the ID list itself has no
                // property on this view model.
                RaisePropertyChanged(() => IsStoreLocationSelected);
            }
        }

        /// <summary>
        /// True only when at least one ID is held, so both an empty list and null read as no
        /// selection.
        /// </summary>
        public bool IsStoreLocationSelected
        {
            get { return Filter.StoreLocationIds != null && Filter.StoreLocationIds.Count > 0; }
        }
        #endregion

        #region Item Type
        /// <summary>
        /// Same pattern as store locations. The list shows Description, and the dialogue opens only
        /// once the lookup list has arrived from InitViewData.
        /// </summary>
        private void ShowItemType()
        {
            // Update Multi-select enum to know what to do when callback completes
            _selectedItemEnum = MultiSelectEnum.ItemType;
            // Display callback to show the dialogue
            var lookup = new List<SelectedItemViewModel>();
            if (_itemTypeList == null) return;
            // Same as store locations, but each entry shows the Description.
            foreach (var item in _itemTypeList) lookup.Add(new SelectedItemViewModel(item.Description, item.Id, item.IsActive));
            if (Filter != null && Filter.ItemTypeIds != null) // Mark those selected
                foreach (var theChoice in lookup.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                    theChoice.IsSelected = true;
            ShowMultiSelect(lookup, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            // Update Item Type filter IDs with the selections
            if (response != null)
            {
                // Fully replaces the previous item type IDs with the ticked ones from this
                // dialogue.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        /// <summary>
        /// Follows the same rule as the store location flag: only a list with at least one ID
        /// counts as a selection.
        /// </summary>
        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }
        #endregion

        #region Manufacturer
        /// <summary>
        /// Same flow as store locations: record the target, build from the lookup, pre-tick the
        /// filter's IDs, then raise the dialogue.
        /// </summary>
        private void ShowManufacturer()
        {
            // Update Multi-select enum to know what to do when callback completes
            _selectedItemEnum = MultiSelectEnum.Manufacturer;
            // Display callback to show the dialogue
            var lookup = new List<SelectedItemViewModel>();
            // Manufacturers arrive from the lookups service; until then the command does nothing.
            if (_manufacturerList == null) return;
            foreach (var item in _manufacturerList) lookup.Add(new SelectedItemViewModel(item.Description, item.Id, item.IsActive));
            if (Filter != null && Filter.ManufacturerIds != null) // Mark those selected
                foreach (var theChoice in lookup.Where(x => Filter.ManufacturerIds.Contains(x.Id)))
                    theChoice.IsSelected = true;
            // The title is shown by the host on the shared request's dialogue.
            ShowMultiSelect(lookup, "Select Manufacturer");
        }

        private void UpdateManufacturerFilter(List<SelectedItemViewModel> response)
        {
            // Update Manufacturer filter IDs with the selections
            if (response != null)
            {
                // Only ticked IDs are kept, so unticking everything leaves an empty list for
                // Search to null.
                Filter.ManufacturerIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsManufacturerSelected);
            }
        }

        /// <summary>
        /// Feeds bindings that show whether a manufacturer criterion is active.
        /// </summary>
        public bool IsManufacturerSelected
        {
            get { return Filter.ManufacturerIds != null && Filter.ManufacturerIds.Count > 0; }
        }
        #endregion

        #region Supplier
        /// <summary>
        /// Supplier selection follows the same pattern as the other three lists.
        /// </summary>
        private void ShowSupplier()
        {
            // Update Multi-select enum to know what to do when callback completes
            _selectedItemEnum = MultiSelectEnum.Supplier;
            // Display callback to show the dialogue
            var lookup = new List<SelectedItemViewModel>();
            if (_supplierList == null) return;
            // Display text is the supplier Description; Id is what ends up in the filter.
            foreach (var item in _supplierList) lookup.Add(new SelectedItemViewModel(item.Description, item.Id, item.IsActive));
            if (Filter != null && Filter.SupplierIds != null) // Mark those selected
                foreach (var theChoice in lookup.Where(x => Filter.SupplierIds.Contains(x.Id)))
                    theChoice.IsSelected = true;
            ShowMultiSelect(lookup, "Select Supplier");
        }

        private void UpdateSupplierFilter(List<SelectedItemViewModel> response)
        {
            // Update Supplier filter IDs with the selections
            if (response != null)
            {
                // Replaces the supplier IDs wholesale with the confirmed ticks.
                Filter.SupplierIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSupplierSelected);
            }
        }

        /// <summary>
        /// True only with one or more supplier IDs in the filter.
        /// </summary>
        public bool IsSupplierSelected
        {
            get { return Filter.SupplierIds != null && Filter.SupplierIds.Count > 0; }
        }
        #endregion

        /// <summary>
        /// The base initialisation runs first. The stock-level choices are built only once. The
        /// four lookups then complete through callbacks, and their arrival order is not set by this
        /// method.
        /// </summary>
        protected override void InitViewData()
        {
            // Fill List Data
            base.InitViewData();

            // Populate Stock levels
            if (_stockLevelFilterList == null)
            {
                // The null check means a repeated InitViewData keeps the existing collection and
                // does not add duplicate entries.
                _stockLevelFilterList = new ObservableCollection<StockFilterTypeEnum>();
                // The three comparisons are offered in this order: equal to, at or below, and at
                // or above the stock level.
                _stockLevelFilterList.Add(StockFilterTypeEnum.EqualTo);
                _stockLevelFilterList.Add(StockFilterTypeEnum.BelowOrEqual);
                _stockLevelFilterList.Add(StockFilterTypeEnum.AboveOrEqual);
            }

            // Item Types
            _stockDataService.GetAllStockItemTypes(list =>
            {
                // Each callback copies the result into a new list, replacing any earlier one, and
                // the next dialogue opened is built from it.
                _itemTypeList = new List<Common.TransferObjects.Admin.LookupHeaderDTO>(list);
            });

            // Manufacturers
            _dataService.GetAllStockManufacturer(list =>
            {
                _manufacturerList = new List<StockManufacturerHeaderDTO>(list);
            });

            // Supplier
            _dataService.GetAllStockSupplier(list =>
            {
                _supplierList = new List<StockSupplierHeaderDTO>(list);
            });

            // Store Locations
            _stockDataService.GetStoreLocationsForCurrentSetting(list =>
            {
                _storeLocationList = new List<StoreLocationHeaderDTO>(list);
            });
        }

        /// <summary>
        /// The name is compared as a plain string, so it must match the property name exactly to be
        /// skipped; all other names fall through to the base rule.
        /// </summary>
        protected override bool IsSkipFilterChangeCheck(string filterPropertyName)
        {
            // Skip the Change Tracking for stock level filter type
            if (filterPropertyName == "StockLevelFilterType") return true;
            return base.IsSkipFilterChangeCheck(filterPropertyName);
        }

        /// <summary>
        /// For example, if the user confirms the supplier dialogue with nothing ticked, SupplierIds
        /// is an empty list; the call below nulls it before base.Search runs, so no supplier
        /// criterion is sent.
        /// </summary>
        protected override void Search()
        {
            // Check multi-select and make sure any empty Any or All lists are set to NULL to prevent them getting into the filter call.
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Private, because only the response dispatch reads it; each value matches one Show method
        /// and one Update method.
        /// </summary>
        private enum MultiSelectEnum
        {
            StoreLocation,
            ItemType,
            Manufacturer,
            Supplier
        }
    }
}
