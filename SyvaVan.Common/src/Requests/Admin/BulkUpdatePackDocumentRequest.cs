/*
 * Saves a BulkUpdatePackDocumentDTO through the shared SaveEntityRequest base, adding no members.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class BulkUpdatePackDocumentRequest : SaveEntityRequest<BulkUpdatePackDocumentDTO>
    {       
    }
}
