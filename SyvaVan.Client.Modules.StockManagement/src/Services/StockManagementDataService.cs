/*
 * Fetches the lookup lists used in stock management (item types, categories, product codes, sizes,
 * expense codes, depots, shelf locations, case names, suppliers and manufacturers) by handing one
 * request per list to an injected dispatcher. MEF builds the class with that dispatcher, which is
 * its only state. Each of the ten methods pairs a request type with a response type and forwards
 * the response's Entities to the caller's callback. No method depends on another, so the lists can
 * be requested in any order.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.StockManagement.Services
{
    #region Interface

    /// <summary>
    /// Every lookup is asynchronous. Results arrive only through the callback, never as a return
    /// value.
    /// </summary>
    public interface IStockManagementDataService
    {
        /// <summary>
        /// Nine of these ten lookups hand back LookupHeaderDTO lists; only GetSuppliers differs in
        /// element type, so code that treats every list alike needs a separate path for suppliers.
        /// </summary>
        void GetItemTypes(Action<IList<LookupHeaderDTO>> callback);
        void GetCategorys(Action<IList<LookupHeaderDTO>> callback);
        void GetProductCodes(Action<IList<LookupHeaderDTO>> callback);
        void GetItemSizes(Action<IList<LookupHeaderDTO>> callback);
        void GetExpenseCodes(Action<IList<LookupHeaderDTO>> callback);
        void GetDepots(Action<IList<LookupHeaderDTO>> callback);
        void GetShelfLocations(Action<IList<LookupHeaderDTO>> callback);
        void GetCaseNames(Action<IList<LookupHeaderDTO>> callback);
        void GetSuppliers(Action<IList<ForeignKeyItem>> callback);
        void GetManufacturers(Action<IList<LookupHeaderDTO>> callback);
    }

    #endregion

    /// <summary>
    /// Exported through MEF as the single implementation of the lookup service for this module.
    /// </summary>
    [Export(typeof(IStockManagementDataService))]
    public class StockManagementDataService : IStockManagementDataService
    {
        /// <summary>
        /// Assigned only in the constructor and readonly, so every lookup on an instance goes
        /// through the same dispatcher; nothing is cached here, so each call sends a fresh request.
        /// </summary>
        readonly IDispatcherService _dataService;

        #region Constructor

        /// <summary>
        /// MEF chooses this constructor and supplies the exported IDispatcherService; the argument
        /// is stored without a null check, so a missing dispatcher surfaces only when a lookup is
        /// first called.
        /// </summary>
        [ImportingConstructor]
        public StockManagementDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each method sends one request and passes the response's Entities straight to the
        /// callback. An empty list reaches the caller unchanged.
        /// </summary>
        public void GetItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            // The two type arguments fix which request goes out and which response type the lambda
            // reads; the lambda invokes callback without a null check, so callers must pass one.
            _dataService.DispatchRequest<GetStockItemTypeLookupListRequest, LookupListResponse>(new GetStockItemTypeLookupListRequest(),
                r => callback(r.Entities));
        }

        public void GetCategorys(Action<IList<LookupHeaderDTO>> callback)
        {
            // A new request object is built on every call, so overlapping lookups never share a
            // request instance.
            _dataService.DispatchRequest<GetStockItemCategoryLookupListRequest, LookupListResponse>(new GetStockItemCategoryLookupListRequest(),
                r => callback(r.Entities));
        }

        public void GetProductCodes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemProductCodeLookupListRequest, LookupListResponse>(new GetStockItemProductCodeLookupListRequest(),
                r => callback(r.Entities));
        }

        public void GetItemSizes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemSizeLookupListRequest, LookupListResponse>(new GetStockItemSizeLookupListRequest(),
                r => callback(r.Entities));
        }

        public void GetExpenseCodes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemExpenseCodeLookupListRequest, LookupListResponse>(new GetStockItemExpenseCodeLookupListRequest(),
                r => callback(r.Entities));
        }

        public void GetDepots(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemDepotLookupListRequest, LookupListResponse>(new GetStockItemDepotLookupListRequest(),
                r => callback(r.Entities));
        }

        public void GetShelfLocations(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemShelfLocationLookupListRequest, LookupListResponse>(new GetStockItemShelfLocationLookupListRequest(),
                r => callback(r.Entities));
        }

        public void GetCaseNames(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemCaseNameLookupListRequest, LookupListResponse>(new GetStockItemCaseNameLookupListRequest(),
                r => callback(r.Entities));
        }

        /// <summary>
        /// Suppliers come back as ForeignKeyItem rather than LookupHeaderDTO. This matches the
        /// blank ForeignKeyItem that the supplier converter produces.
        /// </summary>
        public void GetSuppliers(Action<IList<ForeignKeyItem>> callback)
        {
            // Unlike the other nine methods, this pairs GetAllSupplierRequest with
            // SupplierListResponse, and that response's Entities are passed on as an IList of
            // ForeignKeyItem.
            _dataService.DispatchRequest<GetAllSupplierRequest, SupplierListResponse>(new GetAllSupplierRequest(),
                r => callback(r.Entities));
        }

        public void GetManufacturers(Action<IList<LookupHeaderDTO>> callback)
        {
            // The only lookup whose request is not a GetStockItem request, yet it shares
            // LookupListResponse with them, so the callback receives the same LookupHeaderDTO list
            // type.
            _dataService.DispatchRequest<GetPackManufacturerLookupListRequest, LookupListResponse>(new GetPackManufacturerLookupListRequest(),
                r => callback(r.Entities));
        }

        #endregion
    }
}
