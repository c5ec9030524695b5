/*
 * Search response whose rows are IAPPackPendingDTO; the body is empty.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class PackPendingViewResponse : SearchEntityResponse<IAPPackPendingDTO>
    {
    }
}
