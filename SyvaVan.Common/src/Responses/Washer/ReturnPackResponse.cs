/*
 * Two washer responses: a payload-free returns process result, and a list of return pack results
 * for a trolley.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ReturnsProcessResponse : EmptyResponse
    {
    }

    public sealed class WasherReturnTrolleyResponse : CustomResponse
    {
        public ReturnPackResultListDTO Results { get; set; }
    }
}
