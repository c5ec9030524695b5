/*
 * Paged search results of offsite store location header records.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class OffsiteStoreLocationSearchResponse : SearchEntityResponse<OffsiteStoreLocationHeaderDTO>
    {
    }
}
