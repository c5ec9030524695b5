/*
 * Custom request carrying one WasherChamberDTO, with the same shape as the fail request.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class CancelWasherChamberRequest : CustomRequest
    {
        public WasherChamberDTO Chamber { get; set; }
    }
}
