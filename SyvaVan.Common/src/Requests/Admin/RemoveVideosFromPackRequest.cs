namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to bulk delete videos on a pack
    /// </summary>
    public sealed class RemoveVideosFromPackRequest : RemoveEntityListRequest
    {
    }
}
