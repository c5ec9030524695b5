/*
 * Search response whose rows are ActiveDespatchTrolleyDTO; declares no members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class ActiveDespatchTrolleyResponse : SearchEntityResponse<ActiveDespatchTrolleyDTO>
    {
    }
}
