/*
 * Remove request for a consultant, using RemoveEntityRequest members unchanged.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class RemoveConsultantRequest : RemoveEntityRequest
	{
	}
}
