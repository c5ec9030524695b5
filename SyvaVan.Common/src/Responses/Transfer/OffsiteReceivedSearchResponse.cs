/*
 * Paged search results of offsite received records with totals.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class OffsiteReceivedSearchResponse : SearchEntityResponse<OffsiteReceivedDTO>
    {
    }
}
