/*
 * Search response that returns ProcedureHeaderDTO rows and adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class ProcedureSearchResponse : SearchEntityResponse<ProcedureHeaderDTO>
    {
    }
}
