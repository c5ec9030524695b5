/*
 * Declares the stock module's lookup queries. None of them returns a value; each hands its result
 * list to the caller's callback instead, so the caller must continue its work inside that
 * callback.
 */
namespace SyvaVan.Client.Modules.Stock.Services
{
    #region Using Directives

    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Stock;
    using SyvaVan.Common.Responses.Stock;
    using System;
    using System.Collections.Generic;

    #endregion

    public interface IStockDataService
    {
        void GetStoreLocationsForCurrentSetting(Action<IList<StoreLocationHeaderDTO>> callback);

        void GetAllStockItemTypes(Action<IList<LookupHeaderDTO>> callback);

        void GetAllStoreLocationsLevel1(Action<IList<LookupHeaderDTO>> callback);

        void GetAllReceiveStockAreaLocations(Action<IList<StockAreaLocationHeaderDTO>> callback);

        void GetAllStockRejectionReason(Action<IList<LookupHeaderDTO>> callback);
    }
}
