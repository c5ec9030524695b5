/*
 * Returns one full storage cabinet record in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class StorageCabinetResponse : EntityResponse<StorageCabinetFullDTO>
    {
    }
}
