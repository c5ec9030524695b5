/*
 * Single-entity response typed to MediaFileDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetDocumentResponse : EntityResponse<MediaFileDTO>
    {
    }
}
