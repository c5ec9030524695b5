/*
 * Save request whose payload is a ProcedureExtraMultiEditDTO, adding nothing to its base.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class SaveProcedureExtraMultiEditRequest : SaveEntityRequest<ProcedureExtraMultiEditDTO>
    {
    }
}
