/*
 * CustomRequest holding an IList of ConsultantPreferenceIds; any IList implementation can be
 * assigned, and it starts null.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;
    using System.Collections.Generic;

    public sealed class GetAllProcedureExtrasForBookingRequest : CustomRequest
    {
        #region Properties

        public IList<Guid> ConsultantPreferenceIds { get; set; }

        #endregion
    }
}
