namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to bulk delete images on a Container
    /// </summary>
    public sealed class RemoveImagesFromStockRequest : RemoveEntityListRequest
    {
    }
}
