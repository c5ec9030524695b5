/*
 * Two single-entity washer responses: one returns the full washer record, the other only its
 * header.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherResponse : EntityResponse<WasherFullDTO>
    {
    }

    public sealed class WasherHeaderResponse : EntityResponse<WasherHeaderDTO>
    {
    }
}
