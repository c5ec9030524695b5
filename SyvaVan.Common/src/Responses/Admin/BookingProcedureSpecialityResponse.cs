/*
 * Single-entity response typed to LookupFullDTO, adding no members beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class BookingProcedureSpecialityResponse : EntityResponse<LookupFullDTO>
    {
    }
}
