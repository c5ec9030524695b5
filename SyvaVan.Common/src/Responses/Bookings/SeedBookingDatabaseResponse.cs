/*
 * Extends CustomResponse with four int counts for sites, routes, consultant preferences and
 * procedure extras, each zero unless set.
 */
namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class SeedBookingDatabaseResponse : CustomResponse
    {
        public int SiteCount { get; set; }

        public int RouteCount { get; set; }

        public int ConsultantPreferenceCount { get; set; }

        public int ProcedureExtraCount { get; set; }
    }
}
