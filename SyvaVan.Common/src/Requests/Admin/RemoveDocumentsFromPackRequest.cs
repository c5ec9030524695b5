namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to bulk delete documents on a pack
    /// </summary>
    public sealed class RemoveDocumentsFromPackRequest : RemoveEntityListRequest
    {
    }
}
