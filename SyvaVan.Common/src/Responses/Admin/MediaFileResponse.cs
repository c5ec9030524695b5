/*
 * Single-entity response carrying a MediaFileDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class MediaFileResponse : EntityResponse<MediaFileDTO>
    {
    }
}
