/*
 * Search response whose rows are PermissionHeaderDTO; the body is empty.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class PermissionSearchResponse : SearchEntityResponse<PermissionHeaderDTO>
    {
    }
}
