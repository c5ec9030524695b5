/*
 * Implements the theatre lookups by building a request object and passing it to the injected
 * dispatcher, with a lambda that forwards only the typed response's Entities list to the caller's
 * callback. Each method returns at once, and results reach the caller only through the callback;
 * the dispatcher decides when that happens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using System.Windows;
using System.Windows.Threading;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Theatre.Services
{
    /// <summary>
    /// Exported to MEF under the interface type, so importers ask for ITheatreDataService, and the
    /// importing constructor supplies the dispatcher.
    /// </summary>
    [Export(typeof (ITheatreDataService))]
    public sealed class TheatreDataService : ITheatreDataService
    {
        private readonly IDispatcherService _dataService;

        [ImportingConstructor]
        public TheatreDataService(
            IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        public void GetTheatreSupplierList(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService
                .DispatchRequest<GetSuppliersInTheatreRequest, SupplierListResponse>(
                    new GetSuppliersInTheatreRequest(),
                    response => callback(response.Entities));
        }

        public void GetTheatreListForWorkstation(Action<IList<TheatreHeaderDTO>> callback)
        {
            // The local machine name is sent as WorkstationName, so the returned theatre list
            // depends on which computer runs the client.
            _dataService
                .DispatchRequest<GetTheatreForWorkstationListRequest, TheatreForWorkstationListResponse>(
                    new GetTheatreForWorkstationListRequest { WorkstationName = Environment.MachineName },
                    response => callback(response.Entities));
        }

        public void GetAllTheatreGroups(Action<IList<ForeignKeyItem>> callback, Guid? hospitalId)
        {
            // A null hospitalId is placed in the request unchanged.
            var request = new GetTheatreGroupListRequest { HospitalId = hospitalId };
            _dataService.DispatchRequest<GetTheatreGroupListRequest, TheatreGroupListResponse>(
                    request,
                    response => callback(response.Entities));
        }
    }
}
