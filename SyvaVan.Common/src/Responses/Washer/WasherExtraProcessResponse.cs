/*
 * Returns one washer extra-process object in Entity, with status fields.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherExtraProcessResponse : EntityResponse<WasherExtraProcessDTO>
    {
    }
}
