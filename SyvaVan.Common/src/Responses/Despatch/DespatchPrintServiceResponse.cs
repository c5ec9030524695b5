/*
 * EntityResponse over DespatchPrintServiceDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchPrintServiceResponse : EntityResponse<DespatchPrintServiceDTO>
    {
    }
}
