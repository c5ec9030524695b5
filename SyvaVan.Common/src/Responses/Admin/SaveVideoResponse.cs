/*
 * Single-entity response carrying a VideoSaveDTO, adding nothing beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SaveVideoResponse : EntityResponse<VideoSaveDTO>
    {      
    }
}
