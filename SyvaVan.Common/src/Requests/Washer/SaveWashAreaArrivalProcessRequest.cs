/*
 * SaveEntityRequest specialised to ArrivalProcessDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveWashAreaArrivalProcessRequest : SaveEntityRequest<ArrivalProcessDTO>
    {
    }
}
