namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
	/// Request to bulk delete documents on a stock
	/// </summary>
	public sealed class RemoveDocumentsFromStockRequest : RemoveEntityListRequest
	{
	}
}
