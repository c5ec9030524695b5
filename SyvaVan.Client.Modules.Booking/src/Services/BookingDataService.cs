/*
 * Lets booking screens load hospitals, consultants, procedures and procedure extras as plain lists
 * through a callback-based dispatcher. Each method builds one request, sometimes carrying a
 * hospital Id or consultant preference Ids, and passes it to IDispatcherService.DispatchRequest
 * with a typed response handler. That handler hands response.Entities to the caller's callback. No
 * state is kept beyond the injected dispatcher, so calls are independent and each result arrives
 * whenever the dispatcher runs its handler.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;



namespace SyvaVan.Client.Modules.Booking.Services
{
    [Export(typeof(IBookingDataService))]
    public sealed class BookingDataService : IBookingDataService
    {
        private readonly IDispatcherService _dataService;


        [ImportingConstructor]
        public BookingDataService(IDispatcherService dataService)
        {
            _dataService = dataService;
        }

        public void GetAllHosptialsBySite(Action<IList<ForeignKeyItem>> callback)
        {
            // The callback gets response.Entities exactly as returned. Nothing here checks for
            // null or copies the list, so an empty or null list reaches the caller unchanged.
            _dataService.DispatchRequest(new GetAllHosptialBySiteRequest(), (HospitalListResponse response) =>
            {
                callback(response.Entities);
            });

        }

        public void GetAllConsultants(Action<IList<ConsultantListDTO>> callback)
        {
            _dataService.DispatchRequest(new GetAllConsultantRequest(), (ConsultantListResponse response) =>
            {
                callback(response.Entities);
            });

        }

        public void GetAllProcedures(Action<IList<ProcedureListDTO>> callback)
        {
            _dataService.DispatchRequest(new GetAllProcedureRequest(), (ProcedureListResponse response) =>
            {
                callback(response.Entities);
            });

        }

        /// <summary>
        /// The hospital Id is forwarded without checks, so Guid.Empty is sent as it stands.
        /// </summary>
        public void GetAllConsultantsAtHospital(Action<IList<ConsultantListDTO>> callback, Guid hospitalId)
        {
            _dataService.DispatchRequest(new GetAllConsultantForHospitalRequest
            {
                HospitalId = hospitalId
            }, (ConsultantListResponse response) =>
            {
                callback(response.Entities);
            });

        }

        public void GetAllProceduresAtHospital(Action<IList<ProcedureListDTO>> callback, Guid hospitalId)
        {
            _dataService.DispatchRequest(new GetAllProcedureAtHospitalRequest
            {
                HospitalId = hospitalId
            }, (ProcedureListResponse response) =>
            {
                callback(response.Entities);
            });
        }

        /// <summary>
        /// The caller's list object itself is assigned to the request rather than copied.
        /// </summary>
        public void GetAllProcedureExtrasForBooking(Action<IList<ConsultantPreferenceProcedureExtraDTO>> callback, List<Guid> consultantPreferenceIds)
        {
            _dataService.DispatchRequest(new GetAllProcedureExtrasForBookingRequest
            {
                ConsultantPreferenceIds = consultantPreferenceIds
            }, (ConsultantPreferenceProcedureExtraListResponse response) =>
            {
                callback(response.Entities);
            });

        }
    }
}
