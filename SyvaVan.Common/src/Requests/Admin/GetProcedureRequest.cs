/*
 * Single-entity request for a procedure, adding nothing to GetEntityRequest.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetProcedureRequest : GetEntityRequest
	{
	}
}
