/*
 * MEF-exported implementation of ITransferDataService. Each call becomes a request sent through
 * the injected dispatcher service, and the payload of the response is passed to the caller's
 * callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.Services
{
    [Export(typeof(ITransferDataService))]
    public sealed class TransferDataService : ITransferDataService
    {
        private readonly IDispatcherService _dataService;

        [ImportingConstructor]
        public TransferDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        public void GetTransferWorkstation(Action<TransferWorkstationDTO> callback)
        {
            // Only the response's single Entity reaches the callback. No success check is made
            // before it is passed on.
            _dataService.DispatchRequest<GetTransferWorkstationRequest, TransferWorkstationResponse>(
                new GetTransferWorkstationRequest(), response =>
                    {
                        callback(response.Entity);
                    });
        }

        public void GetTransferWorkstationList(Action<IList<ForeignKeyItem>> callback)
        {
            // The callback receives the response's Entities collection of foreign-key items, again
            // with no success check here.
            _dataService.DispatchRequest<GetAllTransferLocationRequest, TransferPointListResponse>(
                new GetAllTransferLocationRequest(), response =>
                {
                    callback(response.Entities);
                });
        }
    }
}
