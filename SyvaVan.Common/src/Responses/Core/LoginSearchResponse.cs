/*
 * Search response whose rows are LoginHeaderDTO; declares no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class LoginSearchResponse : SearchEntityResponse<LoginHeaderDTO>
    {
    }
}
