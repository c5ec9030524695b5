using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.Services
{
    /// <summary>
    /// Despatch data service.
    /// </summary>
    [Export(typeof(IDespatchDataService))]
    public sealed class DespatchDataService : IDespatchDataService
    {
        #region Fields

        /// <summary>
        /// All server calls go through this dispatcher, and each result is delivered through the
        /// callback passed in.
        /// </summary>
        private readonly IDispatcherService _dataService;

        /// <summary>
        /// The authorization service is injected, although the methods shown never read it.
        /// </summary>
        private readonly IAuthorizationService _authorizationService;

        #endregion Fields

        /// <summary>
        /// initializes a new instance of the <see cref="DespatchDataService" /> class.
        /// </summary>
        /// <param name="dataService">
        /// The service used to communicate with the application server.
        /// </param>
        /// <param name="authorizationService">
        /// The authorization service.
        /// </param>
        [ImportingConstructor]
        public DespatchDataService(IDispatcherService dataService, IAuthorizationService authorizationService)
        {
            _dataService = dataService;
            _authorizationService = authorizationService;
        }

        /// <summary>
        /// Get the Transfer Point list for this site.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        public void GetTransferPointList(Action<IList<ForeignKeyItem>> callback)
        {
            // Each method passes only response.Entities on to the callback, so a failed or empty
            // response gets no handling of its own here.
            _dataService.DispatchRequest<GetAllTransferPointRequest, TransferPointListResponse>(new GetAllTransferPointRequest(), response => callback(response.Entities));
        }

        /// <summary>
        /// Get the Cost Centre list for this site.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        public void GetCostCentreList(Action<IList<LookupHeaderDTO>> callback)
        {
            var request = new GetTransferPointCostCentreLookupListRequest();
            _dataService.DispatchRequest<GetTransferPointCostCentreLookupListRequest, LookupListResponse>(request, response => callback(response.Entities));
        }

        /// <summary>
        /// Get the Cost Centre list for this site using the transfer point's default location.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        public void GetCostCentreByDefaulLocationList(Action<IList<LookupHeaderDTO>> callback)
        {
            var request = new GetTransferPointCostCentreByDefaultLocationLookupListRequest();
            _dataService.DispatchRequest<GetTransferPointCostCentreByDefaultLocationLookupListRequest, LookupListResponse>(request, response => callback(response.Entities));
        }

        /// <summary>
        /// Get the Trolley list for this site for any trolley with a status of despatching.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        public void GetDespatchTrolleyForSiteList(Action<IList<TrolleyHeaderDTO>> callback)
        {
            // The request carries no site or status parameters, so any limit to the site or to
            // despatching trolleys has to come from the server.
            _dataService.DispatchRequest<GetTrolleyListForSiteRequest, TrolleyListResponse>(new GetTrolleyListForSiteRequest(), response => callback(response.Entities));
        }

        /// <summary>
        /// Get the Store Location list for this site.
        /// </summary>
        /// <param name="callback">
        /// The callback.
        /// </param>
        /// <param name="siteLocationId">
        /// The Site Location's Id for which store locations are returned.
        /// </param>
        public void GetDespatchStoreLocationsForSiteLocation(Action<IList<ForeignKeyItemWithCode>> callback, Guid siteLocationId)
        {
            // The site is passed explicitly rather than read from the authorization service, so
            // callers decide which site's store locations are returned.
            _dataService.DispatchRequest<GetDespatchStoreLocationsBySiteLocationRequest, DespatchStoreLocationListResponse>(new GetDespatchStoreLocationsBySiteLocationRequest { SiteLocationId = siteLocationId }, response => callback(response.Entities));
        }
    }
}
