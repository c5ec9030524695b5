/*
 * Returns one washer failed-load object in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherFailedLoadResponse : EntityResponse<WasherFailedLoadDTO>
    {
    }
}
