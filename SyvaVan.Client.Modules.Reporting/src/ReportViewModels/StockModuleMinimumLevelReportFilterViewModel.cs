/*
 * Holds the editable search criteria for the stock minimum level report and exposes them for
 * binding in a filter view. Every criterion property reads and writes straight through to the
 * inherited Filter object, a StockReportMinimumLevelFilterDTO, so edits land on that DTO and no
 * copies are kept here. When the view data is initialised, the class builds a fixed list of
 * description match modes. It also requests the supplier and item type lookups through
 * DataService, filling the drop-down lists from the replies. The class is exported through MEF
 * under its interface, so callers obtain it by that contract.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

using Microsoft.Practices.Prism.Regions;


using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IStockModuleMinimumLevelReportFilterViewModel))]
    public sealed class StockModuleMinimumLevelReportFilterViewModel : ReportFilterSearchViewModel<StockReportMinimumLevelFilterDTO>, IStockModuleMinimumLevelReportFilterViewModel
    {
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Match modes offered for the description text; built once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Stays null until the supplier reply requested in InitViewData arrives and its callback
        /// assigns the list.
        /// </summary>
        private ObservableCollection<StockSupplierHeaderDTO> _supplierList;
        /// <summary>
        /// Stays null until the item type reply requested in InitViewData arrives and its callback
        /// assigns the list.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _itemTypeList;

        #region Constructor

        [ImportingConstructor]
        public StockModuleMinimumLevelReportFilterViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;
        }

        #endregion
        public string Title
        {
            get
            {
                return "Stock Minimum Level Filter";
            }
        }

        #region Properties


        /// <summary>
        /// Each criterion property below follows the same pattern: it reads and writes the matching
        /// field of Filter and raises PropertyChanged only when the value actually changes, so
        /// writing back the same value sends no notification.
        /// </summary>
        public string Description
        {
            get
            {
                return this.Filter.Description;
            }
            set
            {
                if (this.Filter.Description != value)
                {
                    this.Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Chooses how Description is matched; the choices shown to the user come from
        /// DescriptionFilterList.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
                return this.Filter.DescriptionFilterType;
            }
            set
            {
                if (this.Filter.DescriptionFilterType != value)
                {
                    this.Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public string UniqueCode
        {
            get
            {
                return this.Filter.UniqueCode;
            }
            set
            {
                if (this.Filter.UniqueCode != value)
                {
                    this.Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string ProductCode
        {
            get
            {
                return this.Filter.ProductCode;
            }
            set
            {
                if (this.Filter.ProductCode != value)
                {
                    this.Filter.ProductCode = value;
                    RaisePropertyChanged(() => ProductCode);
                }
            }
        }

        public string GS1Code
        {
            get
            {
                return this.Filter.GS1Code;
            }
            set
            {
                if (this.Filter.GS1Code != value)
                {
                    this.Filter.GS1Code = value;
                    RaisePropertyChanged(() => GS1Code);
                }
            }
        }

        /// <summary>
        /// Nullable, so the level can be left unset; the != comparison on int? treats null and 0 as
        /// different, so changing 0 to null still raises a change.
        /// </summary>
        public int? MinimumStockLevel
        {
            get
            {
                return this.Filter.MinimumStockLevel;
            }
            set
            {
                if (this.Filter.MinimumStockLevel != value)
                {
                    this.Filter.MinimumStockLevel = value;
                    RaisePropertyChanged(() => MinimumStockLevel);
                }
            }
        }

        public bool IncludeAllStockItem
        {
            get
            {
                return this.Filter.IncludeAllStockItem;
            }
            set
            {
                if (this.Filter.IncludeAllStockItem != value)
                {
                    this.Filter.IncludeAllStockItem = value;
                    RaisePropertyChanged(() => IncludeAllStockItem);
                }
            }
        }
        /// <summary>
        /// Holds the Id of an entry picked from ItemTypeList, or null when none is set.
        /// </summary>
        public Guid? ItemTypeId
        {
            get
            {
                return this.Filter.ItemTypeId;
            }
            set
            {
                if (this.Filter.ItemTypeId != value)
                {
                    this.Filter.ItemTypeId = value;
                    RaisePropertyChanged(() => ItemTypeId);
                }
            }
        }
        /// <summary>
        /// Holds the Id of an entry picked from SupplierList, or null when none is set.
        /// </summary>
        public Guid? SupplierId
        {
            get
            {
                return this.Filter.SupplierId;
            }
            set
            {
                if (this.Filter.SupplierId != value)
                {
                    this.Filter.SupplierId = value;
                    RaisePropertyChanged(() => SupplierId);
                }
            }
        }
        public string BatchRef
        {
            get
            {
                return this.Filter.BatchRef;
            }
            set
            {
                if (this.Filter.BatchRef != value)
                {
                    this.Filter.BatchRef = value;
                    RaisePropertyChanged(() => BatchRef);
                }
            }
        }

        /// <summary>
        /// The list properties compare by reference, so assigning a new collection notifies the
        /// view, while additions inside the same collection are reported by ObservableCollection
        /// itself.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return this._descriptionFilterList;
            }
            set
            {
                if (this._descriptionFilterList != value)
                {
                    this._descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }
        
        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get
            {
                return this._itemTypeList;
            }
            set
            {
                if (this._itemTypeList != value)
                {
                    this._itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }
        }


        public ObservableCollection<StockSupplierHeaderDTO> SupplierList
        {
            get
            {
                return this._supplierList;
            }
            set
            {
                if (this._supplierList != value)
                {
                    this._supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }
        #endregion

        #region Override the Workspace ViewModel Methods that Control Lifetime


        /// <summary>
        /// Runs the base initialisation first, then fills the three lists the filter view binds to.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            // Built only once per instance, so calling InitViewData again adds no duplicate
            // entries; the field is set directly, so no PropertyChanged is raised for it.
            if (this._descriptionFilterList == null)
            {

                this._descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                this._descriptionFilterList.Add(ReportFilterTypeEnum.Null);
                this._descriptionFilterList.Add(ReportFilterTypeEnum.BeginsWith);
                this._descriptionFilterList.Add(ReportFilterTypeEnum.Contains);


            }


            // Suppliers are requested again on every call; the callback wraps the returned
            // entities in a new collection and assigns it through the property, so the bound list
            // is notified.
            DataService.DispatchRequest<GetAllStockSupplierRequest, StockSupplierListResponse>(new GetAllStockSupplierRequest(),
             delegate (StockSupplierListResponse response)
             {
                 this.SupplierList = new ObservableCollection<StockSupplierHeaderDTO>(response.Entities);
             });

            // Same pattern for item types: each reply replaces ItemTypeList with a fresh
            // collection built from response.Entities.
            DataService.DispatchRequest<GetStockModuleItemTypeLookupListRequest, LookupListResponse>(new GetStockModuleItemTypeLookupListRequest(),
             delegate (LookupListResponse response)
             {
                  this.ItemTypeList = new ObservableCollection<LookupHeaderDTO>(response.Entities);
              });

        }


        #endregion


        /// <summary>
        /// Supplies the base class with the enum value naming this filter.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.StockModuleMinimumLevelReportFilter;
        }

    }
}
