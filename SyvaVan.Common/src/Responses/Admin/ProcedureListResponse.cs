/*
 * List response typed to ProcedureListDTO, adding nothing beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class ProcedureListResponse : EntityListResponse<ProcedureListDTO>
    {
    }
}
