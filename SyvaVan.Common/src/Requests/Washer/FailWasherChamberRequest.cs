/*
 * Custom request carrying one WasherChamberDTO, with the same shape as the cancel request.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class FailWasherChamberRequest : CustomRequest
    {
        public WasherChamberDTO Chamber { get; set; }
    }
}
