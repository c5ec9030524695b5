/*
 * SaveEntityRequest specialised to ManualWashProcessTrolleyDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveManualWashProcessTrolleyRequest : SaveEntityRequest<ManualWashProcessTrolleyDTO>
    {
    }
}
