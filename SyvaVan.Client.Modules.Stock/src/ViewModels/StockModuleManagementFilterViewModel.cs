/*
 * A popup view model that edits the stock-management search filter, a ReceiveStockFilterDTO held
 * in the inherited Filter property. Each bound property reads and writes a field of Filter
 * directly, so the view model keeps no copy of the criteria. InitViewData fills the expiry filter
 * choices once and asks the stock data service for level-1 store locations, which replace the
 * bindable list when the callback returns. CreateDefaultFilter keeps the stock, site and area
 * location ids from the current Filter whenever a fresh default filter is built, so a reset clears
 * the criteria without losing which stock item and location are being searched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Modules.Stock.Services;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    [Export(typeof(IStockModuleManagementFilterViewModel))]
    public class StockModuleManagementFilterViewModel : EditFilterSearchViewModel<ReceiveStockFilterDTO>, IStockModuleManagementFilterViewModel
    {
        private readonly ILookupsDataService _dataService;
        private readonly IStockDataService _stockDataService;

        /// <summary>
        /// Stays null until the callback from GetAllStoreLocationsLevel1 replaces it.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _storeLocationLevel1List;
        /// <summary>
        /// Built once in InitViewData and never replaced afterwards.
        /// </summary>
        private ObservableCollection<StockFilterTypeEnum> _expiryDateFilterList;

        /// <summary>
        /// MEF builds the view model through this constructor and supplies both services from the
        /// container.
        /// </summary>
        [ImportingConstructor]
        public StockModuleManagementFilterViewModel(ILookupsDataService dataService,
            IStockDataService stockDataService)
        {
            _dataService = dataService;
            _stockDataService = stockDataService;
        }

        public string Title
        {
            get { return "Stock Management Filter"; }
        }

        /// <summary>
        /// Setting the value already held raises nothing; for example, assigning the same Guid
        /// twice raises one notification, and null to null raises none.
        /// </summary>
        public Guid? StoreLocationLevel1Id
        {
            get { return Filter.StoreLocationLevel1Id; }
            set
            {
                if (Filter.StoreLocationLevel1Id != value)
                {
                    Filter.StoreLocationLevel1Id = value;
                    RaisePropertyChanged(() => StoreLocationLevel1Id);
                }
            }
        }
        #region Misc Fields
        /// <summary>
        /// Backed by Filter.DateFilterType, despite the different name; the choices come from
        /// ExpiryDateFilterList.
        /// </summary>
        public StockFilterTypeEnum ExpiryDateFilterType
        {
            get { return Filter.DateFilterType; }
            set
            {
                if (Filter.DateFilterType != value)
                {
                    Filter.DateFilterType = value;
                    RaisePropertyChanged(() => ExpiryDateFilterType);
                }
            }
        }

        /// <summary>
        /// A nullable comparison, so clearing a date that is already null raises no notification.
        /// </summary>
        public DateTime? ExpiryDate
        {
            get { return Filter.ExpiryDate; }
            set
            {
                if (Filter.ExpiryDate != value)
                {
                    Filter.ExpiryDate = value;
                    RaisePropertyChanged(() => ExpiryDate);
                }
            }
        }

        public bool IncludeNoStockRemaining
        {
            get { return Filter.IncludeNoStockRemaining; }
            set
            {
                if (Filter.IncludeNoStockRemaining != value)
                {
                    Filter.IncludeNoStockRemaining = value;
                    RaisePropertyChanged(() => IncludeNoStockRemaining);
                }
            }
        }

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

        /// <summary>
        /// Backed by Filter.PageSize; there is no range check here, so zero or negative values go
        /// straight into the filter.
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
        #endregion

        /// <summary>
        /// Each load assigns a new collection, so the reference check lets every completed load
        /// notify the view.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> StoreLocationLevel1List
        {
            get { return _storeLocationLevel1List; }
            set
            {
                if (_storeLocationLevel1List != value)
                {
                    _storeLocationLevel1List = value;
                    RaisePropertyChanged(() => StoreLocationLevel1List);
                }
            }
        }

        public ObservableCollection<StockFilterTypeEnum> ExpiryDateFilterList
        {
            get { return _expiryDateFilterList; }
            set
            {
                if (_expiryDateFilterList != value)
                {
                    _expiryDateFilterList = value;
                    RaisePropertyChanged(() => ExpiryDateFilterList);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            #region Init HardCoded Data
            // sets of hard coded data
            if (_expiryDateFilterList == null)
            {
                _expiryDateFilterList = new ObservableCollection<StockFilterTypeEnum>();
                _expiryDateFilterList.Add(StockFilterTypeEnum.Any);
                _expiryDateFilterList.Add(StockFilterTypeEnum.Before);
                _expiryDateFilterList.Add(StockFilterTypeEnum.After);
            }
            #endregion

            // The result arrives in the callback, so StoreLocationLevel1List keeps its previous
            // value until the service responds.
            _stockDataService.GetAllStoreLocationsLevel1(delegate(IList<LookupHeaderDTO> list)
            {
                StoreLocationLevel1List = new ObservableCollection<LookupHeaderDTO>(list);
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// The base builds the new filter; before it is passed on, StockId, SiteLocationId and
        /// StockAreaLocationId are copied from the current Filter, so only the other criteria
        /// return to their defaults.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReceiveStockFilterDTO> callback)
        {
            base.CreateDefaultFilter(delegate(ReceiveStockFilterDTO filter)
            {
                filter.StockId = Filter.StockId;
                filter.SiteLocationId = Filter.SiteLocationId;
                filter.StockAreaLocationId = Filter.StockAreaLocationId;
                callback(filter);
            });
        }

        #region Action Handling

        protected override void Search()
        {
            base.Search();
        }
        #endregion
    }
}
