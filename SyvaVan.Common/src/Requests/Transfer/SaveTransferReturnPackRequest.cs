/*
 * SaveEntityRequest over ProcessPackTransferDTO from the Inventory namespace, with no members of
 * its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SaveTransferReturnPackRequest : SaveEntityRequest<ProcessPackTransferDTO>
    {
    }
}
