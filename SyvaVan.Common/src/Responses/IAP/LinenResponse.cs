/*
 * EntityResponse over LinenDTO, declaring nothing of its own.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class LinenResponse : EntityResponse<LinenDTO>
    {
    }
}
