/*
 * Returns one storage cabinet load transfer object in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class StorageCabinetLoadResponse : EntityResponse<StorageCabinetLoadDTO>
    {
    }
}
