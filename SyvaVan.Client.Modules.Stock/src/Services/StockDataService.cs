/*
 * Implements the stock lookup queries. Each one builds a request object and passes it to the
 * injected IDispatcherService, together with a lambda that forwards response.Entities to the
 * caller's callback. MEF exports the class as IStockDataService and supplies the dispatcher
 * through the importing constructor. No method here reads a success flag from the response, so the
 * callback receives whatever Entities the response carries. When it runs is up to the dispatcher.
 */
namespace SyvaVan.Client.Modules.Stock.Services
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Stock;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.Responses.Stock;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Stock;

    #endregion

    [Export(typeof(IStockDataService))]
    public sealed class StockDataService : IStockDataService
    {
        /// <summary>
        /// Set once by MEF in the constructor and shared by every query method.
        /// </summary>
        private readonly IDispatcherService _dataService;

        #region Constructor

        [ImportingConstructor]
        public StockDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        #endregion

        #region IStockDataService Members


        public void GetStoreLocationsForCurrentSetting(Action<IList<StoreLocationHeaderDTO>> callback)
        {
            //get the store locations
            var request = new GetStoreLocationsForCurrentSettingRequest();

            // Only active store locations are asked for. Every other query here sends its request
            // with default settings.
            request.IncludeInactiveRecords = false;

            // The generic arguments pair the request type with its response type. The lambda
            // unwraps only the entity list before calling back.
            _dataService.DispatchRequest<GetStoreLocationsForCurrentSettingRequest, StoreLocationListResponse>(request, response => callback(response.Entities));
        }

        public void GetAllStockItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockModuleItemTypeLookupListRequest, LookupListResponse>
               (
                   new GetStockModuleItemTypeLookupListRequest(),
                   response => callback(response.Entities)
               );
        }


        public void GetAllStoreLocationsLevel1(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStoreLocationLevel1LookupListRequest, LookupListResponse>
                (
                    new GetStoreLocationLevel1LookupListRequest(),
                    response => callback(response.Entities)
                );
        }


        public void GetAllReceiveStockAreaLocations(Action<IList<StockAreaLocationHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockAreaLocationsRequest, StockAreaLocationListResponse>
                (
                    new GetStockAreaLocationsRequest(),
                    response => callback(response.Entities)
                );
        }

        public void GetAllStockRejectionReason(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockModuleRejectionReasonLookupListRequest, LookupListResponse>
               (
                   new GetStockModuleRejectionReasonLookupListRequest(),
                   response => callback(response.Entities)
               );
        }


        #endregion
    }
}
