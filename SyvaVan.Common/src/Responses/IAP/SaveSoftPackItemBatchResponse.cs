/*
 * EntityResponse specialised to SoftPackItemBatchDTO; the class is empty.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class SaveSoftPackItemBatchResponse : EntityResponse<SoftPackItemBatchDTO>
    {
    }
}
