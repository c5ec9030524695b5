/*
 * Search response whose rows are SiteLocationHeaderDTO; adds nothing.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SiteLocationSearchResponse : SearchEntityResponse<SiteLocationHeaderDTO>
    {
    }
}
