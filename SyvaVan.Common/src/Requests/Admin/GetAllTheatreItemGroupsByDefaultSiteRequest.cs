namespace SyvaVan.Common.Requests.Admin
{
	/// <summary>
	/// Request to get all the theatre items groups for the default site
	/// </summary>
	public sealed class GetAllTheatreItemGroupsByDefaultSiteRequest : GetEntityListRequest
	{
	}
}
