/*
 * Single-entity response carrying a TransferPointsUpdateDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TransferPointUpdateResponse : EntityResponse<TransferPointsUpdateDTO>
    {
    }
}
