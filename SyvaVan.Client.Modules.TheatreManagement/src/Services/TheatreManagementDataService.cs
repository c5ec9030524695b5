/*
 * Implements the lookup interface over the injected callback-based dispatcher. Each method sends
 * one request type, and when the reply arrives it passes the response's Entities list to the
 * caller's callback. Results therefore come through the callback rather than as return values. The
 * single-argument GetHospitals delegates to the overload with inactive records excluded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.Services
{
    /// <summary>
    /// MEF exports this as ITheatreManagementDataService and supplies the dispatcher through the
    /// importing constructor.
    /// </summary>
    [Export(typeof(ITheatreManagementDataService))]
    public class TheatreManagementDataService : ITheatreManagementDataService
    {
        private readonly IDispatcherService _dataService;

        [ImportingConstructor]
        public TheatreManagementDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        public void GetTheatreGroupList(Action<IList<ForeignKeyItem>> callback)
        {
            // The response's Entities list is forwarded as is; the callback decides what to do
            // with an empty list.
            _dataService.DispatchRequest<GetTheatreGroupListRequest, TheatreGroupListResponse>(
                new GetTheatreGroupListRequest(),
                response => callback(response.Entities));
        }

        public void GetWorkstationList(Action<IList<ForeignKeyItem>> callback)
        {
            _dataService.DispatchRequest<GetWorkstationListRequest, WorkstationListResponse>(
                new GetWorkstationListRequest(),
                response => callback(response.Entities));
        }

        public void GetTheatreWorkstationList(Action<IList<TheatreWorkstationDTO>> callback)
        {
            _dataService.DispatchRequest<GetTheatreWorkstationListRequest, TheatreWorkstationListResponse>(
                new GetTheatreWorkstationListRequest(),
                response => callback(response.Entities));
        }

        public void GetTheatreReportGroupTheatreList(Action<IList<TheatreReportGroupTheatreDTO>> callback)
        {
            _dataService.DispatchRequest<GetTheatreReportGroupTheatreListRequest, TheatreReportGroupTheatreListResponse>(
                new GetTheatreReportGroupTheatreListRequest(),
                response => callback(response.Entities));
        }

        public void GetHospitals(Action<IList<ForeignKeyItem>> callback)
        {
            // Passes false, so the request's IncludeInactiveRecords flag is off.
            GetHospitals(callback, false);
        }

        public void GetHospitals(Action<IList<ForeignKeyItem>> callback, bool includeInactive)
        {
            // The hospital request and response types come from the Admin namespaces. They are
            // named in full because only the Core and Theatre namespaces are imported.
            _dataService.DispatchRequest<Common.Requests.Admin.GetAllHospitalRequest, Common.Responses.Admin.HospitalListResponse>(
                new Common.Requests.Admin.GetAllHospitalRequest()
                {
                    IncludeInactiveRecords = includeInactive
                },
                response => callback(response.Entities));
        }
    }
}
