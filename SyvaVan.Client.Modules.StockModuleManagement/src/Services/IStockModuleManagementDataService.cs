/*
 * Declares the list lookups the stock module fills its screens with: stock area locations, three
 * store location level lookups, manufacturers, item types and suppliers. Each method returns void
 * and hands its list to the supplied callback instead of returning it.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.Services
{
    public interface IStockModuleManagementDataService
    {
        void GetAllStockAreaLocations(Action<IList<StockAreaLocationHeaderDTO>> callback);
        void GetAllStoreLocationsLevel1(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStoreLocationsLevel2(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStoreLocationsLevel3(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStockManufacturer(Action<IList<StockManufacturerHeaderDTO>> callback);
        void GetAllStockItemTypes(Action<IList<LookupHeaderDTO>> callback);
        void GetAllStockSupplier(Action<IList<StockSupplierHeaderDTO>> callback);
    }
}
