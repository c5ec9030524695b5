/*
 * Implements the stock module's list lookups by sending one request per method through the
 * injected IDispatcherService, using its callback overload. Each method builds a parameterless
 * request, dispatches it, and passes the response's Entities list unchanged to the caller's
 * callback. No state is kept between calls apart from the dispatcher, so calls are independent and
 * may be made in any order. MEF exports the class under IStockModuleManagementDataService and
 * supplies the dispatcher through the importing constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.Services
{
    [Export(typeof(IStockModuleManagementDataService))]
    public class StockModuleManagementDataService : IStockModuleManagementDataService
    {
        /// <summary>
        /// Callback-style dispatcher. This differs from the ISyncDispatcherService used by the
        /// validators, which return the response directly.
        /// </summary>
        private readonly IDispatcherService _dataService;

        #region Constructor

        [ImportingConstructor]
        public StockModuleManagementDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        #endregion Constructor

        #region Public members

        public void GetAllStockAreaLocations(Action<IList<StockAreaLocationHeaderDTO>> callback)
        {
            // The method returns as soon as the request is dispatched. The list reaches the caller
            // only when the dispatcher invokes the response handler.
            _dataService.DispatchRequest<GetStockAreaLocationsRequest, StockAreaLocationListResponse>(
                new GetStockAreaLocationsRequest(),
                response =>
                {
                    // The caller's callback receives response.Entities exactly as the response
                    // holds it. Nothing is filtered, copied or sorted here.
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Each of the three level lookups sends its own request type but shares
        /// LookupListResponse. So every level comes back as LookupHeaderDTO entries.
        /// </summary>
        public void GetAllStoreLocationsLevel1(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStoreLocationLevel1LookupListRequest, LookupListResponse>(
                new GetStoreLocationLevel1LookupListRequest(),
                response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetAllStoreLocationsLevel2(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStoreLocationLevel2LookupListRequest, LookupListResponse>(
                new GetStoreLocationLevel2LookupListRequest(),
                response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetAllStoreLocationsLevel3(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStoreLocationLevel3LookupListRequest, LookupListResponse>(
                new GetStoreLocationLevel3LookupListRequest(),
                response =>
                {
                    callback(response.Entities);
                });
        }

        public void GetAllStockManufacturer(Action<IList<StockManufacturerHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllStockManufacturerRequest, StockManufacturerListResponse>(
                new GetAllStockManufacturerRequest(),
                response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Item types also arrive as generic LookupHeaderDTO entries through LookupListResponse.
        /// </summary>
        public void GetAllStockItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockModuleItemTypeLookupListRequest, LookupListResponse>(
                new GetStockModuleItemTypeLookupListRequest(),
                response =>
                {
                    callback(response.Entities);
                });
        }

        /// <summary>
        /// Suppliers come back as StockSupplierHeaderDTO entries through StockSupplierListResponse,
        /// handed to the callback unchanged.
        /// </summary>
        public void GetAllStockSupplier(Action<IList<StockSupplierHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetAllStockSupplierRequest, StockSupplierListResponse>(
                new GetAllStockSupplierRequest(),
                response =>
                {
                    callback(response.Entities);
                });
        }

        #endregion Public members
    }
}
