namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to bulk delete images on a pack
    /// </summary>
    public sealed class RemoveImagesFromPackRequest : RemoveEntityListRequest
    {
    }
}
