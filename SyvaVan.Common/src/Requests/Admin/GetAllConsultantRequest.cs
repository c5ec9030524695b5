/*
 * Entity-list request for consultants that adds nothing to GetEntityListRequest.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetAllConsultantRequest : GetEntityListRequest
	{
	}
}
