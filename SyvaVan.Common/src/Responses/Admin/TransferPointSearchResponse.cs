/*
 * Search response that returns TransferPointHeaderDTO rows, adding nothing beyond the base.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TransferPointSearchResponse : SearchEntityResponse<TransferPointHeaderDTO>
    {
    }
}
