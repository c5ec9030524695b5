using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
	/// Request to retrieve the theatre items tem groups
	/// </summary>
	[EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
	public sealed class GetAllTheatreItemGroupRequest : GetEntityListRequest
	{
	}
}
