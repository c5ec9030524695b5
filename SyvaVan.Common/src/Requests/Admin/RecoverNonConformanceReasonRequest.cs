namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to recover a non conformance reason
    /// </summary>
    public sealed class RecoverNonConformanceReasonRequest : RecoverEntityRequest
    {
    }
}
