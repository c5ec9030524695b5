namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to remove a non conformance reason
    /// </summary>
    public sealed class RemoveNonConformanceReasonRequest : RemoveEntityRequest 
    {
    }
}
