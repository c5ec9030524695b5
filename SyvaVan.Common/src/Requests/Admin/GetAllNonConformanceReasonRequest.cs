using Agatha.Common;



namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
    /// Request to get all non conformance reasons 
    /// </summary>
	[EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
    public sealed class GetAllNonConformanceReasonRequest : GetEntityListRequest
    {
    }
}
