/*
 * EntityResponse over DespatchTransportTrolleyDTO; the class declares nothing.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchTransportTrolleyResponse : EntityResponse<DespatchTransportTrolleyDTO>
    {
    }
}
