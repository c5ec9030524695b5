/*
 * Fetches the lookup lists for inventory management through a shared request dispatcher. Each
 * public method builds one empty request of a matching type, dispatches it with the response type
 * it expects, and hands only the response's Entities list to the caller's callback. Results come
 * back through the callback rather than a return value. The class keeps no state besides the
 * dispatcher, so the methods can be called in any order and any number of times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    /// <summary>
    /// Exported to MEF under the interface, so importers of IInventoryManagementDataService get
    /// this class, and the importing constructor lets the container supply the dispatcher.
    /// </summary>
    [Export(typeof(IInventoryManagementDataService))]
    public sealed class InventoryManagementDataService : IInventoryManagementDataService
    {
        /// <summary>
        /// Every request in this class goes through this one dispatcher, stored once at
        /// construction and never replaced.
        /// </summary>
        private readonly IDispatcherService _dataService;

        [ImportingConstructor]
        public InventoryManagementDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        /// <summary>
        /// The response's other members are dropped: the callback sees only Entities. For example,
        /// if the item type lookup returns three headers, the callback gets that list of three.
        /// </summary>
        public void GetItemTypes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemTypeLookupListRequest, LookupListResponse>(
                new GetStockItemTypeLookupListRequest(), response => callback(response.Entities));
        }

        /// <summary>
        /// Like the other stock item lookups, this pairs its own request type with the shared
        /// LookupListResponse, so adding a lookup means adding a request type and one more method
        /// of this shape.
        /// </summary>
        public void GetCategorys(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemCategoryLookupListRequest, LookupListResponse>(
                new GetStockItemCategoryLookupListRequest(), response => callback(response.Entities));
        }

        public void GetProductCodes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemProductCodeLookupListRequest, LookupListResponse>(
                new GetStockItemProductCodeLookupListRequest(), response => callback(response.Entities));
        }

        public void GetItemSizes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemSizeLookupListRequest, LookupListResponse>(
                new GetStockItemSizeLookupListRequest(), response => callback(response.Entities));
        }

        public void GetExpenseCodes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemExpenseCodeLookupListRequest, LookupListResponse>(
                new GetStockItemExpenseCodeLookupListRequest(), response => callback(response.Entities));
        }

        public void GetDepots(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemDepotLookupListRequest, LookupListResponse>(
                new GetStockItemDepotLookupListRequest(), response => callback(response.Entities));
        }

        public void GetShelfLocations(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemShelfLocationLookupListRequest, LookupListResponse>(
                new GetStockItemShelfLocationLookupListRequest(), response => callback(response.Entities));
        }

        public void GetCaseNames(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetStockItemCaseNameLookupListRequest, LookupListResponse>(
                new GetStockItemCaseNameLookupListRequest(), response => callback(response.Entities));
        }

        /// <summary>
        /// Suppliers and transfer points differ from the lookups: each has its own list response
        /// type, and the callback gets ForeignKeyItem entries instead of LookupHeaderDTO entries.
        /// </summary>
        public void GetSuppliers(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest<GetAllSupplierRequest, SupplierListResponse>(
                new GetAllSupplierRequest(), response => callback(response.Entities));
        }

        public void GetTransferPoints(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest<GetAllTransferPointRequest, TransferPointListResponse>(
                new GetAllTransferPointRequest(), response => callback(response.Entities));
        }
        
        /// <summary>
        /// From here the requests are pack lookups rather than stock item lookups, but they still
        /// come back as LookupListResponse and yield LookupHeaderDTO lists.
        /// </summary>
        public void GetPackWashes(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackWashMethodLookupListRequest, LookupListResponse>(
                new GetPackWashMethodLookupListRequest(), response => callback(response.Entities));
        }
        
        public void GetPackSkills(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackSkillLookupListRequest, LookupListResponse>(
                new GetPackSkillLookupListRequest(), response => callback(response.Entities));
        }
        
        public void GetPackRatings(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackRatingLookupListRequest, LookupListResponse>(
                new GetPackRatingLookupListRequest(), response => callback(response.Entities));
        }
        
        /// <summary>
        /// The method name lacks the Pack prefix, yet it dispatches the pack manufacturer request.
        /// </summary>
        public void GetManufacturers(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackManufacturerLookupListRequest, LookupListResponse>(
                new GetPackManufacturerLookupListRequest(), response => callback(response.Entities));
        }
        
        public void GetPackModels(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackModelLookupListRequest, LookupListResponse>(
                new GetPackModelLookupListRequest(), response => callback(response.Entities));
        }
        
        public void GetPackSterileMethods(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackSterileMethodLookupListRequest, LookupListResponse>(
                new GetPackSterileMethodLookupListRequest(), response => callback(response.Entities));
        }
        
        public void GetPackSectionGroups(Action<IList<LookupHeaderDTO>> callback)
        {
            _dataService.DispatchRequest<GetPackSectionGroupLookupListRequest, LookupListResponse>(
                new GetPackSectionGroupLookupListRequest(), response => callback(response.Entities));
        }
    }
}
