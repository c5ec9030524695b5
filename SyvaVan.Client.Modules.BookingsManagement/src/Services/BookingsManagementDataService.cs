/*
 * Fetches lists of procedures and procedure extras for the bookings module and is exported through
 * MEF as IBookingsManagementDataService. Each method builds a request object and passes it to
 * IDispatcherService.DispatchRequest along with the matching response type. It then hands only the
 * response's Entities list to the caller's callback. Results therefore come back through the
 * callback, not as return values. No method filters, checks or transforms the entities itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.Services
{
    [Export(typeof(IBookingsManagementDataService))]
    public class BookingsManagementDataService : IBookingsManagementDataService
    {
        #region Fields

        /// <summary>
        /// The only dependency; every request in this class goes through it.
        /// </summary>
        private readonly IDispatcherService _dataService;

        #endregion
        
        #region Constructor
        
        /// <summary>
        /// MEF supplies the dispatcher when it composes this export.
        /// </summary>
        [ImportingConstructor]
        public BookingsManagementDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }
        #endregion
        public void GetAllProcedures(Action<IList<ProcedureListDTO>> callback)
        {
            this._dataService.DispatchRequest<GetAllProcedureRequest, ProcedureListResponse>(
                new GetAllProcedureRequest(),
                response =>
                {
                    callback(response.Entities);
                }
            );
        }
        public void GetAllProcedureExtras(Action<IList<ForeignKeyItem>> callback)
        {
            this._dataService.DispatchRequest<GetAllProcedureExtrasRequest, ProcedureExtraListResponse>(
                new GetAllProcedureExtrasRequest(),
                response =>
                {
                    callback(response.Entities);
                }
            );
        }
        public void GetAllParentProcedureExtras(Action<IList<ForeignKeyItem>> callback)
        {
            this._dataService.DispatchRequest<GetAllParentProcedureExtrasRequest, ProcedureExtraListResponse>(
                new GetAllParentProcedureExtrasRequest(),
                response =>
                {
                    callback(response.Entities);
                }
            );
        }
        /// <summary>
        /// The procedure id travels as the request's EntityId. The other three methods send
        /// requests that carry no parameters.
        /// </summary>
        public void GetAllProcedureExtrasForConsultantPreference(Action<IList<ConsultantPreferenceProcedureExtraDTO>> callback, Guid procedureId)
        {
            this._dataService.DispatchRequest<GetAllProcedureExtrasForConsltantPreferenceRequest, ConsultantPreferenceProcedureExtraListResponse>(
                new GetAllProcedureExtrasForConsltantPreferenceRequest() { EntityId = procedureId },
                response =>
                {
                    callback(response.Entities);
                }
            );
        }
    }
}
