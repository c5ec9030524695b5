/*
 * Single-entity response typed to ProcedureExtraFullDTO, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ProcedureExtraResponse : EntityResponse<ProcedureExtraFullDTO>
    {
    }
}
