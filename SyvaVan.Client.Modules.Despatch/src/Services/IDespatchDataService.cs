using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.Services
{
    /// <summary>
    /// Lookup queries for despatch; each method returns asynchronously through its callback rather
    /// than a return value.
    /// </summary>
    public interface IDespatchDataService
    {
        /// <summary>
        /// Gets a list of lookups of transfer locations
        /// </summary>
        /// <param name="callback">The callback to receive results</param>
        void GetTransferPointList(Action<IList<ForeignKeyItem>> callback);

        /// <summary>
        /// Gets a list of lookups of cost centres
        /// </summary>
        /// <param name="callback">The callback to receive results</param>
        void GetCostCentreList(Action<IList<LookupHeaderDTO>> callback);

        /// <summary>
        /// Gets a list of lookups of cost centres by default site location
        /// </summary>
        /// <param name="callback">The callback to receive results</param>
        void GetCostCentreByDefaulLocationList(Action<IList<LookupHeaderDTO>> callback);

        /// <summary>
        /// Gets a list of trolleys at the site location of the user
        /// </summary>
        /// <param name="callback">The callback to receive results</param>
        void GetDespatchTrolleyForSiteList(Action<IList<TrolleyHeaderDTO>> callback);

        /// <summary>
        /// Gets a list of despatch stores for site location
        /// </summary>
        /// <param name="callback">The callback to receive results</param>
        /// <param name="siteLocationId">The identifier of the site location for which to get Despatch Store Locations</param>
        void GetDespatchStoreLocationsForSiteLocation(Action<IList<ForeignKeyItemWithCode>> callback, Guid siteLocationId);

    }
}
