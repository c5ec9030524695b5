namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to retrieve the details of a non conformance reason
    /// </summary>
    public sealed class GetNonConformanceReasonRequest : GetEntityRequest
    {
    }
}
