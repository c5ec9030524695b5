/*
 * Entity-list request that is set apart from its base only by its own type.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetAllConsultantWithSpecialityRequest : GetEntityListRequest
	{
	}
}
