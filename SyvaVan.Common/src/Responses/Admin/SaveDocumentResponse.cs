/*
 * Single-entity response carrying a DocumentSaveDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SaveDocumentResponse : EntityResponse<DocumentSaveDTO>
    {      
    }
}
