/*
 * SaveEntityListRequest over ManualWashTrolleyDTO from the Despatch namespace, with no members of
 * its own.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveManualWashTrolleyRequest : SaveEntityListRequest<ManualWashTrolleyDTO>
    {
    }
}
