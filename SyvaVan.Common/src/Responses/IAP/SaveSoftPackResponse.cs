/*
 * EntityResponse over SoftPackFullDTO, declaring no members.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class SaveSoftPackResponse : EntityResponse<SoftPackFullDTO>
    {
    }
}
