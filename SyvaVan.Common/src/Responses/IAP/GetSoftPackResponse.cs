/*
 * EntityResponse specialised to GetSoftPackDTO, adding no members.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class GetSoftPackResponse : EntityResponse<GetSoftPackDTO>
    {
    }
}
