/*
 * Backs a stock search filter screen in which every bindable filter property reads and writes a
 * field on the base class's Filter object, so Filter, not this class, holds the search state.
 * Setters compare with the current Filter value first and mostly raise change notification only on
 * a real change. InitViewData fills the drop-down sources by asking two data services for lookup
 * lists, and each callback swaps in a new ObservableCollection. CreateDefaultFilter adds defaults
 * to the base filter, pre-selects the instrument item type if that list is already loaded, and
 * then stores a clone of Filter as OriginalFilter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Collections.ObjectModel;

using SyvaVan.Client.Modules.StockManagement.Services;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under IFilterStockViewModel. KeepAlive = false tells Prism not to keep the
    /// instance in its region once it is deactivated.
    /// </summary>
    [Export(typeof(IFilterStockViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class FilterStockViewModel : EditFilterSearchViewModel<StockFilterDTO>, IFilterStockViewModel
    {
        /// <summary>
        /// Source of most lookup lists (item types, categories, product codes, sizes, expense
        /// codes, depots, case names, suppliers); InitViewData is the only code here that calls it.
        /// </summary>
        IStockManagementDataService _settingsManDataService;
        /// <summary>
        /// Used only for the manufacturer list, which the other service does not supply here.
        /// </summary>
        ILookupsDataService _dataService;
        
        /// <summary>
        /// Backing stores for the drop-down sources. Each is null until its InitViewData callback
        /// assigns it, and is replaced as a whole, never edited in place.
        /// </summary>
        ObservableCollection<LookupHeaderDTO> _itemTypeList;
        ObservableCollection<LookupHeaderDTO> _categoryList;
        ObservableCollection<LookupHeaderDTO> _productCodeList;
        ObservableCollection<LookupHeaderDTO> _itemSizeList;
        ObservableCollection<LookupHeaderDTO> _expenseCodeList;
        ObservableCollection<LookupHeaderDTO> _depotList;
        ObservableCollection<LookupHeaderDTO> _caseNameList;
        /// <summary>
        /// Suppliers come as ForeignKeyItem rather than LookupHeaderDTO, and both supplier lists
        /// are built from the same service result.
        /// </summary>
        ObservableCollection<ForeignKeyItem> _supplierList;
        ObservableCollection<ForeignKeyItem> _alternateSupplierList;
        ObservableCollection<LookupHeaderDTO> _manufacturerList;
        /// <summary>
        /// The string parameter names the property to clear; ClearSelection decides what to do with
        /// it.
        /// </summary>
        private DelegateCommand<string> _clearCommand;

        /// <summary>
        /// Worked out once in the constructor and never refreshed, so a later change to the
        /// currency setting is not seen by an existing instance.
        /// </summary>
        string _currencySymbol;

        [ImportingConstructor]
        public FilterStockViewModel(IStockManagementDataService settingsManDataService, ILookupsDataService dataService, ISettingsService settingService)
        {
            _settingsManDataService = settingsManDataService;
            _dataService = dataService;
            // Created here so ClearSelectionCommand always returns the same command instance to
            // the view.
            _clearCommand = new DelegateCommand<string>(ClearSelection);

            // The culture name comes from a system setting. The CultureInfo constructor throws for
            // a null or unknown name, which would fail construction of the whole view model; for
            // example a setting of "en-GB" yields the symbol "£".
            CultureInfo currency = new CultureInfo(settingService.GetSystemSettingString(SystemSettingEnum.SsCurrencyCultureInfo));
            _currencySymbol = currency.NumberFormat.CurrencySymbol;
        }

        /// <summary>
        /// Exposed as the WPF ICommand interface so XAML can bind to it without knowing the generic
        /// DelegateCommand type.
        /// </summary>
        public System.Windows.Input.ICommand ClearSelectionCommand
        {
            get { return _clearCommand; }
        }


        public string Title
        {
            get { return "Stock Filter"; }
        }

        /// <summary>
        /// Read through to AuthorizationService on every get instead of being cached, so it
        /// reflects that service's current answer.
        /// </summary>
        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        /// <summary>
        /// Filter-field properties have no backing field and write straight into Filter. The
        /// inequality check stops PropertyChanged from firing when a two-way binding writes back
        /// the same value.
        /// </summary>
        public Guid? ItemTypeId
        {
            get { return Filter.ItemTypeId; }
            set
            {
                if (Filter.ItemTypeId != value)
                {
                    Filter.ItemTypeId = value;

                    RaisePropertyChanged(() => ItemTypeId);
                }
            }
        }

        public Guid? ProductCodeId
        {
            get { return Filter.ProductCodeId; }
            set
            {
                if (Filter.ProductCodeId != value)
                {
                    Filter.ProductCodeId = value;

                    RaisePropertyChanged(() => ProductCodeId);
                }
            }
        }

        public Guid? ItemSizeId
        {
            get { return Filter.ItemSizeId; }
            set
            {
                if (Filter.ItemSizeId != value)
                {
                    Filter.ItemSizeId = value;

                    RaisePropertyChanged(() => ItemSizeId);
                }
            }
        }

        public Guid? SupplierId
        {
            get { return Filter.SupplierId; }
            set
            {
                if (Filter.SupplierId != value)
                {
                    Filter.SupplierId = value;

                    RaisePropertyChanged(() => SupplierId);
                }
            }
        }

        public Guid? AlternateSupplierId
        {
            get { return Filter.AlternateSupplierId; }
            set
            {
                if (Filter.AlternateSupplierId != value)
                {
                    Filter.AlternateSupplierId = value;

                    RaisePropertyChanged(() => AlternateSupplierId);
                }
            }
        }

        public Guid? ExpenseCodeId
        {
            get { return Filter.ExpenseCodeId; }
            set
            {
                if (Filter.ExpenseCodeId != value)
                {
                    Filter.ExpenseCodeId = value;

                    RaisePropertyChanged(() => ExpenseCodeId);
                }
            }
        }

        /// <summary>
        /// Writes Filter.DepotId the same way as the other lookup ids, but raises no
        /// PropertyChanged.
        /// </summary>
        public Guid? DepotId
        {
            get { return Filter.DepotId; }
            set
            {
                if (Filter.DepotId != value)
                {
                    Filter.DepotId = value;
                }
            }
        }

        public Guid? CategoryId
        {
            get { return Filter.CategoryId; }
            set
            {
                if (Filter.CategoryId != value)
                {
                    Filter.CategoryId = value;

                    RaisePropertyChanged(() => CategoryId);
                }
            }
        }

        public Guid? CaseNameId
        {
            get { return Filter.CaseNameId; }
            set
            {
                if (Filter.CaseNameId != value)
                {
                    Filter.CaseNameId = value;

                    RaisePropertyChanged(() => CaseNameId);
                }
            }
        }

        public Guid? ManufacturerId
        {
            get { return Filter.ManufacturerId; }
            set
            {
                if (Filter.ManufacturerId != value)
                {
                    Filter.ManufacturerId = value;

                    RaisePropertyChanged(() => ManufacturerId);
                }
            }
        }

        /// <summary>
        /// Read-only symbol taken from the configured culture, for labelling the price fields.
        /// </summary>
        public String CurrencySymbol
        {
            get { return _currencySymbol; }
        }

        public String Description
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

        public String ReferenceNo
        {
            get 
            { 
                return Filter.ReferenceNo; 
            }
            set
            {
                if (Filter.ReferenceNo != value)
                {
                    Filter.ReferenceNo = value;
                    RaisePropertyChanged(() => ReferenceNo);
                }
            }
        }

        public String SerialNo
        {
            get
            {
                return Filter.SerialNo;
            }
            set
            {
                if (Filter.SerialNo != value)
                {
                    Filter.SerialNo = value;
                    RaisePropertyChanged(() => SerialNo);
                }
            }
        }

        public String UserCode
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

        public String UniqueCode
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
        /// The setter stores into Filter.UnitFactor and raises no PropertyChanged.
        /// </summary>
        public Int64? UnitFactor
        {
            get 
            { 
                return Filter.UnitFactor; 
            }
            set
            {
                if (Filter.UnitFactor != value)
                {
                    Filter.UnitFactor = value.HasValue ? (Int32)value.Value : (Int64?)null;
                }
            }

        }

        /// <summary>
        /// After storing the case price it also notifies Charge, so anything bound to Charge reads
        /// it again after a case price edit, even though Charge itself only returns Filter.Charge.
        /// </summary>
        public Single? CasePrice
        {
            get 
            { 
                return Filter.CasePrice;
            }
            set
            {
                if (Filter.CasePrice != value)
                {
                    Filter.CasePrice = value;
                    RaisePropertyChanged(() => CasePrice);
                    RaisePropertyChanged(() => Charge);
                }
            }
        }

        public Single? Charge
        {
            get 
            {
                return Filter.Charge;
            }
            set
            {
                if (Filter.Charge != value)
                {
                    Filter.Charge = value;
                    RaisePropertyChanged(() => Charge);
                }
            }
        }

        /// <summary>
        /// Exposed as SMV but stored in Filter.StockSMV. The comparison is written value-first,
        /// which gives the same result for nullable Single.
        /// </summary>
        public Single? SMV
        {
            get
            {
                return Filter.StockSMV;
            }
            set
            {
                if (value != Filter.StockSMV)
                {
                    Filter.StockSMV = value;
                    RaisePropertyChanged(() => SMV);
                }
            }
        }

        /// <summary>
        /// The page size sent with the search. Stored in Filter.PageSize under a different name
        /// here.
        /// </summary>
        public Int32 MaximumRecordsPerPage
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
        /// This and the next few flags are nullable Booleans, so the filter can hold true, false or
        /// null, and a view can offer three states.
        /// </summary>
        public Boolean? IsSoftPackItem
        {
            get
            {
                return Filter.IsSoftPackItem;
            }
            set
            {
                if (value != Filter.IsSoftPackItem)
                {
                    Filter.IsSoftPackItem = value;
                    RaisePropertyChanged(() => IsSoftPackItem);
                }
            }
        }

        public Boolean? HasImage
        {
            get
            {
                return Filter.HasImage;
            }
            set
            {
                if (value != Filter.HasImage)
                {
                    Filter.HasImage = value;
                    RaisePropertyChanged(() => HasImage);
                }
            }
        }

        public Boolean? HasDocument
        {
            get
            {
                return Filter.HasDocument;
            }
            set
            {
                if (value != Filter.HasDocument)
                {
                    Filter.HasDocument = value;
                    RaisePropertyChanged(() => HasDocument);
                }
            }
        }

        public Boolean? HasVideo
        {
            get
            {
                return Filter.HasVideo;
            }
            set
            {
                if (value != Filter.HasVideo)
                {
                    Filter.HasVideo = value;
                    RaisePropertyChanged(() => HasVideo);
                }
            }
        }

        public Boolean? HasSubcomponents
        {
            get
            {
                return Filter.HasSubcomponents;
            }
            set
            {
                if (value != Filter.HasSubcomponents)
                {
                    Filter.HasSubcomponents = value;
                    RaisePropertyChanged(() => HasSubcomponents);
                }
            }
        }

        /// <summary>
        /// Tri-state value that lines up with LoanPackStockList: false shows as "Ignore", null as
        /// "Include" and true as "Only display loan pack stock". CreateDefaultFilter starts it at
        /// false.
        /// </summary>
        public Boolean? IsLoanStock
        {
            get
            {
                return Filter.IsLoanStock;
            }
            set
            {
                if (value != Filter.IsLoanStock)
                {
                    Filter.IsLoanStock = value;
                    RaisePropertyChanged(() => IsLoanStock);
                }
            }
        }
       
        /// <summary>
        /// AllStock, InactiveStockOnly and ActiveStockOnly are stored separately. None of these
        /// setters changes the others, so whatever sets one must clear the rest if they are to stay
        /// exclusive. The defaults set only ActiveStockOnly to true.
        /// </summary>
        public Boolean AllStock
        {
            get
            {
                return Filter.AllStock;
            }
            set
            {
                if (Filter.AllStock != value)
                {
                    Filter.AllStock = value;
                    RaisePropertyChanged(() => AllStock);
                }
            }
        }

        public Boolean InactiveStockOnly
        {
            get
            {
                return Filter.InactiveStockOnly;
            }
            set
            {
                if (Filter.InactiveStockOnly != value)
                {
                    Filter.InactiveStockOnly = value;
                    RaisePropertyChanged(() => InactiveStockOnly);
                }
            }
        }

        public Boolean ActiveStockOnly
        {
            get
            {
                return Filter.ActiveStockOnly;
            }
            set
            {
                if (Filter.ActiveStockOnly != value)
                {
                    Filter.ActiveStockOnly = value;
                    RaisePropertyChanged(() => ActiveStockOnly);
                }
            }
        }

        /// <summary>
        /// Plain non-nullable Booleans from here on, so these options are strictly on or off.
        /// </summary>
        public Boolean ShowCountForJustMySite
        {
            get
            {
                return Filter.ShowCountForJustMySite;
            }
            set
            {
                if (value != Filter.ShowCountForJustMySite)
                {
                    Filter.ShowCountForJustMySite = value;
                    RaisePropertyChanged(() => ShowCountForJustMySite);
                }
            }
        }

        public Boolean ShowCountIncludesInactivePacks
        {
            get
            {
                return Filter.ShowCountIncludesInactivePacks;
            }
            set
            {
                if (value != Filter.ShowCountIncludesInactivePacks)
                {
                    Filter.ShowCountIncludesInactivePacks = value;
                    RaisePropertyChanged(() => ShowCountIncludesInactivePacks);
                }
            }
        }

        public Boolean ExcludeOldStock
        {
            get
            {
                return Filter.ExcludeOldStock;
            }
            set
            {
                if (value != Filter.ExcludeOldStock)
                {
                    Filter.ExcludeOldStock = value;
                    RaisePropertyChanged(() => ExcludeOldStock);
                }
            }
        }

        public Boolean ShowQuantity
        {
            get
            {
                return Filter.ShowQuantity;
            }
            set
            {
                if (Filter.ShowQuantity != value)
                {
                    Filter.ShowQuantity = value;
                    RaisePropertyChanged(() => ShowQuantity);
                }
            }
        }

        public DateTime? CreationDate
        {
            get
            {
                return Filter.CreationDate;
            }
            set
            {
                if (Filter.CreationDate != value)
                {
                    Filter.CreationDate = value;
                    RaisePropertyChanged(() => CreationDate);
                }
            }
        }

        /// <summary>
        /// Says how CreationDate is compared in the search; it is kept apart from the date, so
        /// changing one raises no notification for the other.
        /// </summary>
        public ReportNumericFilterTypeEnum CreationDateFilterType
        {
            get
            {
                return Filter.CreationDateFilterType;
            }
            set
            {
                if (Filter.CreationDateFilterType != value)
                {
                    Filter.CreationDateFilterType = value;
                    RaisePropertyChanged(() => CreationDateFilterType);
                }
            }
        }

        /// <summary>
        /// The list setters compare by reference. Assigning a new collection with the same items
        /// still raises PropertyChanged, but assigning the same instance again does not.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get { return _itemTypeList; }
            set
            {
                if (_itemTypeList != value)
                {
                    _itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }    
        }
        
        public ObservableCollection<LookupHeaderDTO> CategoryList
        {
            get { return _categoryList; }
            set
            {
                if (_categoryList != value)
                {
                    _categoryList = value;
                    RaisePropertyChanged(() => CategoryList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ProductCodeList
        {
            get { return _productCodeList; }
            set
            {
                if (_productCodeList != value)
                {
                    _productCodeList = value;
                    RaisePropertyChanged(() => ProductCodeList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ItemSizeList
        {
            get { return _itemSizeList; }
            set
            {
                if (_itemSizeList != value)
                {
                    _itemSizeList = value;
                    RaisePropertyChanged(() => ItemSizeList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ExpenseCodeList
        {
            get { return _expenseCodeList; }
            set
            {
                if (_expenseCodeList != value)
                {
                    _expenseCodeList = value;
                    RaisePropertyChanged(() => ExpenseCodeList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> DepotList
        {
            get { return _depotList; }
            set
            {
                if (_depotList != value)
                {
                    _depotList = value;
                    RaisePropertyChanged(() => DepotList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> CaseNameList
        {
            get { return _caseNameList; }
            set
            {
                if (_caseNameList != value)
                {
                    _caseNameList = value;
                    RaisePropertyChanged(() => CaseNameList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SupplierList
        {
            get { return _supplierList; }
            set
            {
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> AlternateSupplierList
        {
            get { return _alternateSupplierList; }
            set
            {
                if (_alternateSupplierList != value)
                {
                    _alternateSupplierList = value;
                    RaisePropertyChanged(() => AlternateSupplierList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ManufacturerList
        {
            get { return _manufacturerList; }
            set
            {
                if (_manufacturerList != value)
                {
                    _manufacturerList = value;
                    RaisePropertyChanged(() => ManufacturerList);
                }
            }
        }

        /// <summary>
        /// An iterator, so every read builds three new BooleanDescriptionModel objects in a fixed
        /// order (false, null, true). Bindings should therefore match an entry by its Value, not by
        /// object identity, or a reselected item may not be found.
        /// </summary>
        public IEnumerable<BooleanDescriptionModel> LoanPackStockList
        {
            get
            {
                yield return new BooleanDescriptionModel() { Value = false, Description = "Ignore" };
                yield return new BooleanDescriptionModel() { Value = null, Description = "Include" };
                yield return new BooleanDescriptionModel() { Value = true, Description = "Only display loan pack stock" };
            }
        }

        /// <summary>
        /// Only the parameter "ItemTypeId" has any effect: it sets ItemTypeId to null, which raises
        /// PropertyChanged if it was set. Any other string, or null, is ignored without error.
        /// </summary>
        private void ClearSelection(string obj)
        {
            if (obj == "ItemTypeId")
                this.ItemTypeId = null;
        }

        #region EditFilterSearchViewModel Methods

        /// <summary>
        /// Runs the base set-up first, then asks for each lookup list. Each callback writes only
        /// its own property, so the lists can arrive in any order without affecting each other.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Wrapping the result in a new ObservableCollection lets the setter raise ItemTypeList
            // changed, so bound drop-downs rebind to the loaded items.
            _settingsManDataService.GetItemTypes((list) =>
            {
                ItemTypeList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            _settingsManDataService.GetCategorys((list) =>
            {
                CategoryList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            _settingsManDataService.GetProductCodes((list) =>
            {
                ProductCodeList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            _settingsManDataService.GetItemSizes((list) =>
            {
                ItemSizeList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            _settingsManDataService.GetExpenseCodes((list) =>
            {
                ExpenseCodeList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            _settingsManDataService.GetDepots((list) =>
            {
                DepotList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            _settingsManDataService.GetCaseNames((list) =>
            {
                CaseNameList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            // One supplier result feeds two separate collections. The ObservableCollection
            // constructor copies the items into each, so adding to or removing from one list
            // leaves the other alone, though the item objects are shared.
            _settingsManDataService.GetSuppliers((list) =>
            {
                SupplierList = new ObservableCollection<ForeignKeyItem>(list);
                AlternateSupplierList = new ObservableCollection<ForeignKeyItem>(list);
            });

            // Sorted by Description before wrapping, so the manufacturer drop-down is
            // alphabetical, unlike the other lists, which keep the service's order.
            _dataService.GetAllPackManufacturers((list) =>
            {
                ManufacturerList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, false);
        }

        /// <summary>
        /// Wraps the caller's callback so that, whatever default filter the base builds, it reaches
        /// the caller with active-only stock selected, the all and inactive flags off, and loan
        /// stock set to false ("Ignore").
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockFilterDTO> callback)
        {
            // The callback is handed to the base. The steps after this call run when
            // base.CreateDefaultFilter returns, whether or not the base has invoked the callback
            // by then.
            base.CreateDefaultFilter((filter) =>
            {
                filter.InactiveStockOnly = false;
                filter.AllStock = false;
                filter.ActiveStockOnly = true;
                filter.IsLoanStock = false;          

                callback(filter);
            });

            // If the item-type list has not loaded yet (still null), no default item type is
            // chosen.
            if (this.ItemTypeList != null)
            {
                // Picks the first item type whose Name is the instrument type. If none matches,
                // ItemTypeId keeps its current value.
                var itemTypeInstrument = this.ItemTypeList.FirstOrDefault(p => p.Name == LookupNameEnum.InstrumentType);
                if (itemTypeInstrument != null)
                    this.ItemTypeId = itemTypeInstrument.Id;
            }
            // The snapshot is taken after the instrument item type is set, so that pre-selection
            // is part of the baseline. The copy is cast back to StockFilterDTO because Clone
            // returns a less specific type.
            this.OriginalFilter = (StockFilterDTO)Filter.Clone();
        }
        #endregion
    }

}
