/*
 * Single-entity response, not a list response, whose payload is typed to MediaFileListDTO.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class MediaFileListResponse : EntityResponse<MediaFileListDTO>
    {
    }
}
