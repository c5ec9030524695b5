using Agatha.Common;

namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
	/// Request to retrieve the theatre items tem groups
	/// </summary>
	[EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
	public sealed class GetAllTheatreItemGroupRequest : GetEntityListRequest
	{
	}
}
