/*
 * Single-entity response carrying an ImageSaveToStockDTO, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SaveImageToStockResponse : EntityResponse<ImageSaveToStockDTO>
    {      
    }
}
