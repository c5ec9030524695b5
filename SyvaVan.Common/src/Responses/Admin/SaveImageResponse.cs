/*
 * Single-entity response carrying an ImageSaveDTO, adding nothing beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SaveImageResponse : EntityResponse<ImageSaveDTO>
    {      
    }
}
