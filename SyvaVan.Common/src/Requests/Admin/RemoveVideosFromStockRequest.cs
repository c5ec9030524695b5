namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to bulk delete videos on a Container
    /// </summary>
    public sealed class RemoveVideosFromStockRequest : RemoveEntityListRequest
    {
    }
}
