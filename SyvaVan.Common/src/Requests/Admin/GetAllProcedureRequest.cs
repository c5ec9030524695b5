/*
 * Entity-list request for procedures, adding no members to its base.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetAllProcedureRequest : GetEntityListRequest
	{
	}
}
