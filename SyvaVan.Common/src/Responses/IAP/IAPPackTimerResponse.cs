/*
 * EntityResponse over IAPPackTimerDTO; the class declares no members.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class IAPPackTimerResponse : EntityResponse<IAPPackTimerDTO>
    {
    }
}
