using Agatha.Common;



namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
	/// Request to retrieve the Last Update non conformance reasons
	/// </summary>
	[EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
	public sealed class GetAllNonConformanceLastUpdateOperatorRequest : GetEntityListRequest
	{
	}
}
