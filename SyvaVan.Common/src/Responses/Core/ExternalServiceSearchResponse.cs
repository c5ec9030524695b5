/*
 * Search response whose rows are ExternalServiceHeaderDTO; no members are added.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ExternalServiceSearchResponse : SearchEntityResponse<ExternalServiceHeaderDTO>
    {
    }
}
