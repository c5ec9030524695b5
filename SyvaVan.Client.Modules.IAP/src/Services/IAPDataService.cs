/*
 * Fetches two lists of packing machines as foreign-key items through the injected dispatcher
 * service and hands each list to a caller-supplied callback. Each method builds an empty request,
 * dispatches it with the response type shared by both, and forwards only the response's entity
 * list. The dispatcher, supplied once through MEF constructor injection, is the class's only
 * state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.IAP.Services
{
    /// <summary>
    /// Registered under the interface, so consumers import IIAPDataService rather than this
    /// concrete type.
    /// </summary>
    [Export(typeof(IIAPDataService))]
    public sealed class IAPDataService : IIAPDataService
    {
        private readonly IDispatcherService _dataService;

        [ImportingConstructor]
        public IAPDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        #region IIAPDataService Members

        public void GetAllTyphoonPackingMachines(Action<IList<ForeignKeyItem>> callback)
        {
            // The callback receives response.Entities only when the dispatcher invokes this
            // handler; nothing else from the response reaches the caller.
            _dataService.DispatchRequest<GetAllTyphoonPackingMachinesRequest, PackingMachineListResponse>(
                new GetAllTyphoonPackingMachinesRequest(),
                response => callback(response.Entities));
        }
        
        public void GetAllVacuumPackingMachines(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest<GetAllVacuumPackingMachinesRequest, PackingMachineListResponse>(
                new GetAllVacuumPackingMachinesRequest(),
                response => callback(response.Entities));
        }

        #endregion
    }
}
