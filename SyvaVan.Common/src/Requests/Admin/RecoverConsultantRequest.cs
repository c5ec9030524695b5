/*
 * Recover request for a consultant, using RecoverEntityRequest members unchanged.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class RecoverConsultantRequest : RecoverEntityRequest
	{
	}
}
