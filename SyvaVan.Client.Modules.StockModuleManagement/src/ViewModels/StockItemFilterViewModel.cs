/*
 * Backs a stock-item search filter screen by exposing the fields of an inherited Filter object as
 * bindable properties and supplying the option lists its pickers show. Every criteria property
 * reads straight from Filter and, on a real change, writes back and raises a change notification,
 * so the view model keeps no copy of the criteria itself. The five collection properties instead
 * keep their own backing fields. InitViewData fills the two comparison-operator lists in place and
 * asks the data service for item types, manufacturers and suppliers, whose callbacks replace the
 * matching lists through their setters.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StockModuleManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// MEF publishes this class under the interface type, so consumers import
    /// IStockItemFilterViewModel rather than the concrete class; the constructor marked below is
    /// the one MEF uses to build it.
    /// </summary>
    [Export(typeof(IStockItemFilterViewModel))]

    public class StockItemFilterViewModel
        : EditFilterSearchViewModel<Common.TransferObjects.Stock.StockItemFilterDTO>, IStockItemFilterViewModel
    {
        /// <summary>
        /// Source of the item type, manufacturer and supplier lookups requested in InitViewData;
        /// set once in the constructor and never replaced.
        /// </summary>
        private readonly IStockModuleManagementDataService _dataService;

        private ObservableCollection<StockManufacturerHeaderDTO> _manufacturerList;

        private ObservableCollection<StockSupplierHeaderDTO> _supplierList;

        private ObservableCollection<LookupHeaderDTO> _itemTypeList;

        /// <summary>
        /// This list and the unit factor list below hold the same three operators in the order
        /// EqualTo, LessThan, MoreThan, but InitViewData creates them as separate collections so
        /// each picker has its own instance.
        /// </summary>
        private ObservableCollection<StockFilterTypeEnum> _costPriceFilterList;

        private ObservableCollection<StockFilterTypeEnum> _unitFactorFilterList;

        #region Constructor

        /// <summary>
        /// MEF calls this constructor and supplies the data service from its container; nothing is
        /// loaded here, so the lookup lists stay null until InitViewData runs.
        /// </summary>
        [ImportingConstructor]
        public StockItemFilterViewModel(IStockModuleManagementDataService dataService)
           
        {
            _dataService = dataService;
            
        }

        #endregion
        
        #region Properties

        public string Title
        {
            get { return "Stock Item Filter"; }
        }

        /// <summary>
        /// Like every criteria property below, this reads and writes Filter directly, so whatever
        /// Filter instance the base class holds is what the search sees; the equality check means
        /// assigning the current value raises no notification.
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

        public bool NoProductCode
        {
            get { return Filter.NoProductCode; }
            set
            {
                if (Filter.NoProductCode != value)
                {
                    Filter.NoProductCode = value;

                    RaisePropertyChanged(() => NoProductCode);
                }
            }
        }

        /// <summary>
        /// Nullable so an empty entry can stay null; the != comparison on int? treats null to null
        /// as unchanged and null to 5 as a change, so only the latter raises a notification.
        /// </summary>
        public int? MinimumStockLevel
        {
            get { return Filter.MinimumStockLevel; }
            set
            {
                if (Filter.MinimumStockLevel != value)
                {
                    Filter.MinimumStockLevel = value;

                    RaisePropertyChanged(() => MinimumStockLevel);
                }
            }
        }

        public int? UnitFactor
        {
            get { return Filter.UnitFactor; }
            set
            {
                if (Filter.UnitFactor != value)
                {
                    Filter.UnitFactor = value;

                    RaisePropertyChanged(() => UnitFactor);
                }
            }
        }

        /// <summary>
        /// Chooses the operator applied to UnitFactor; the setter accepts any enum value, not only
        /// the three offered in UnitFactorFilterList.
        /// </summary>
        public StockFilterTypeEnum UnitFactorFilterType
        {
            get { return Filter.UnitFactorFilterType; }
            set
            {
                if (Filter.UnitFactorFilterType != value)
                {
                    Filter.UnitFactorFilterType = value;

                    RaisePropertyChanged(() => UnitFactorFilterType);
                }
            }
        }

        public int? CostPrice
        {
            get { return Filter.CostPrice; }
            set
            {
                if (Filter.CostPrice != value)
                {
                    Filter.CostPrice = value;
                    
                    RaisePropertyChanged(() => CostPrice);
                }
            }
        }

        public StockFilterTypeEnum CostPriceFilterType
        {
            get { return Filter.CostPriceFilterType; }
            set
            {
                if (Filter.CostPriceFilterType != value)
                {
                    Filter.CostPriceFilterType = value;

                    RaisePropertyChanged(() => CostPriceFilterType);
                }
            }
        }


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

        /// <summary>
        /// Backed by Filter.ManufactuerId, so code that reads the filter object directly must use
        /// that member name rather than the property name shown here.
        /// </summary>
        public Guid? ManufacturerId
        {
            get { return Filter.ManufactuerId; }
            set
            {
                if (Filter.ManufactuerId != value)
                {
                    Filter.ManufactuerId = value;

                    RaisePropertyChanged(() => ManufacturerId);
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

        /// <summary>
        /// Exposes Filter.PageSize under a different name, so a binding to MaximumRecordsPerPage
        /// changes the page size held in the filter.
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
        /// Unlike the criteria, these lists live in this view model's own fields; the reference
        /// check means only assigning a different collection instance raises a notification, while
        /// items added to the same instance are reported by the collection itself.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get
            {
                return _itemTypeList;
            }
            set
            {
                if (_itemTypeList != value)
                {
                    _itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }
        }
        public ObservableCollection<StockManufacturerHeaderDTO> ManufacturerList
        {
            get
            {
                return _manufacturerList;
            }
            set
            {
                if (_manufacturerList != value)
                {
                    _manufacturerList = value;
                    RaisePropertyChanged(() => ManufacturerList);
                }
            }
        }

        public ObservableCollection<StockSupplierHeaderDTO> SupplierList
        {
            get
            {
                return _supplierList;
            }
            set
            {
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }

        public ObservableCollection<StockFilterTypeEnum> CostPriceFilterList
        {
            get
            {
                return _costPriceFilterList;
            }
            set
            {
                if (_costPriceFilterList != value)
                {
                    _costPriceFilterList = value;
                    RaisePropertyChanged(() => CostPriceFilterList);
                }
            }
        }

        public ObservableCollection<StockFilterTypeEnum> UnitFactorFilterList
        {
            get
            {
                return _unitFactorFilterList;
            }
            set
            {
                if (_unitFactorFilterList != value)
                {
                    _unitFactorFilterList = value;
                    RaisePropertyChanged(() => UnitFactorFilterList);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs the base setup first, then builds each operator list only while its field is still
        /// null, so repeated calls keep the same collection instances; because the fields are set
        /// directly rather than through the properties, no property change notification is raised
        /// for them.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            if (_costPriceFilterList == null)
            {
                _costPriceFilterList = new ObservableCollection<StockFilterTypeEnum>();
                _costPriceFilterList.Add(StockFilterTypeEnum.EqualTo);
                _costPriceFilterList.Add(StockFilterTypeEnum.LessThan);
                _costPriceFilterList.Add(StockFilterTypeEnum.MoreThan);
            }

            if (_unitFactorFilterList == null)
            {
                _unitFactorFilterList = new ObservableCollection<StockFilterTypeEnum>();
                _unitFactorFilterList.Add(StockFilterTypeEnum.EqualTo);
                _unitFactorFilterList.Add(StockFilterTypeEnum.LessThan);
                _unitFactorFilterList.Add(StockFilterTypeEnum.MoreThan);
            }

            // Each lookup passes a callback that copies the returned list into a new
            // ObservableCollection and assigns it through the property setter; the new instance
            // always differs by reference, so bindings are notified every time InitViewData runs.
            // A null list would make the ObservableCollection constructor throw
            // ArgumentNullException.
            _dataService.GetAllStockItemTypes((list) =>
            {
                ItemTypeList = new ObservableCollection<LookupHeaderDTO>(list);
            });

            _dataService.GetAllStockManufacturer((list) =>
            {
                ManufacturerList = new ObservableCollection<StockManufacturerHeaderDTO>(list);

            });

            // Same pattern as the two lookups above; the three requests are started one after
            // another and each updates only its own list, so no result depends on another.
            _dataService.GetAllStockSupplier((list) =>
            {
                SupplierList = new ObservableCollection<StockSupplierHeaderDTO>(list);

            });

        }

        #endregion
    }
}
