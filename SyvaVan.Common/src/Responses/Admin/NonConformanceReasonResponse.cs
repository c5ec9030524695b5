/*
 * Single-entity response typed to NonConformanceReasonFullDTO, adding no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class NonConformanceReasonResponse : EntityResponse<NonConformanceReasonFullDTO>
    {
    }
}
