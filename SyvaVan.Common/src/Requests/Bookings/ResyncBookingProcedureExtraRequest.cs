/*
 * CustomRequest carrying a nullable ProcedureExtraId and a ProcedureExtraFilterDTO in filter; both
 * start null and are independent.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class ResyncBookingProcedureExtraRequest : CustomRequest
    {
        #region Properties

        public Guid? ProcedureExtraId { get; set; }

        public ProcedureExtraFilterDTO filter { get; set; }

        #endregion
    }
}
