using Agatha.Common;
using SyvaVan.Common.Responses;



namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
	/// Request to retrieve the Reported operator non conformance reasons
	/// </summary>
	[EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
	public sealed class GetAllNonConformanceOperatorRequest : GetEntityListRequest
	{
	}
}
