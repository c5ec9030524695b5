/*
 * Returns one storage cabinet extra-process transfer object in Entity, with status fields.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class StorageCabinetExtraProcessResponse : EntityResponse<StorageCabinetExtraProcessDTO>
    {
    }
}
