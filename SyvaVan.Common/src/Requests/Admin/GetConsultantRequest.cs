/*
 * Single-entity request for a consultant, relying wholly on GetEntityRequest members.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetConsultantRequest : GetEntityRequest
	{
	}
}
