using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
	/// Contains information about bulk update request Stock documents
	/// </summary>
	public sealed class BulkUpdateStockDocumentRequest : SaveEntityRequest<BulkUpdateStockDocumentDTO>
	{
	}
}
