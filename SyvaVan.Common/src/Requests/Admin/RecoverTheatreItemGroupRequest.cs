/*
 * Recover request for a theatre item group, with no members of its own.
 */
namespace SyvaVan.Common.Requests.Admin
{
	public sealed class RecoverTheatreItemGroupRequest : RecoverEntityRequest
	{
	}
}
