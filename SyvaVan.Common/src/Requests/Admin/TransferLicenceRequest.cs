/*
 * Pairs a save request for a TransferWorkstationDTO with a get request that adds no members.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SaveTransferLicenceRequest : SaveEntityRequest<TransferWorkstationDTO>
    {
    }

    public sealed class GetTransferLicenceRequest : GetEntityRequest
    {
    }
}
