/*
 * Returns one offsite store location transfer object in Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class OffsiteStoreLocationResponse : EntityResponse<OffsiteStoreLocationDTO>
    {
    }
}
