/*
 * Single-entity response carrying a LookupHeaderDTO rather than the full lookup type.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class LookupResponse : EntityResponse<LookupHeaderDTO>
    {
    }
}
