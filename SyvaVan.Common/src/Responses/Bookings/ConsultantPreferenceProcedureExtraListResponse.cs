/*
 * List response of ConsultantPreferenceProcedureExtraDTO entries from the Bookings transfer
 * objects.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ConsultantPreferenceProcedureExtraListResponse : EntityListResponse<ConsultantPreferenceProcedureExtraDTO>
    {
    }
}
