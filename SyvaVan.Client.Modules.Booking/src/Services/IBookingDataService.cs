/*
 * Defines the booking lookup calls, each delivering its list through a callback instead of a
 * return value. The hospital-scoped calls take the hospital Id after the callback, and the
 * procedure extras call takes a list of consultant preference Ids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.Services
{
    public interface IBookingDataService
    {
        void GetAllHosptialsBySite(Action<IList<ForeignKeyItem>> callback);
        void GetAllConsultants(Action<IList<ConsultantListDTO>> callback);
        void GetAllProcedures(Action<IList<ProcedureListDTO>> callback);
        void GetAllConsultantsAtHospital(Action<IList<ConsultantListDTO>> callback, Guid hospitalId);
        void GetAllProceduresAtHospital(Action<IList<ProcedureListDTO>> callback, Guid hospitalId);
        void GetAllProcedureExtrasForBooking(Action<IList<ConsultantPreferenceProcedureExtraDTO>> callback, List<Guid> consultantPreferenceIds);
    }
}
