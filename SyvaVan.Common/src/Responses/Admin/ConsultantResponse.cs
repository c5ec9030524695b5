/*
 * Single-entity response that carries a ConsultantFullDTO and has no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class ConsultantResponse : EntityResponse<ConsultantFullDTO>
    {
    }
}
