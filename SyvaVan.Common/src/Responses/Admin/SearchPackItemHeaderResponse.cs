/*
 * Search response whose result rows are LookupHeaderDTO items, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SearchPackItemHeaderResponse : SearchEntityResponse<LookupHeaderDTO>
    {
    }
}
