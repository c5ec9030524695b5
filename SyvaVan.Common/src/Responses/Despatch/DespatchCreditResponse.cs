/*
 * EntityResponse over DespatchCreditDTO, with an empty class body.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchCreditResponse : EntityResponse<DespatchCreditDTO>
    {
    }
}
