/*
 * Sealed RecoverEntityRequest adding no members, distinguished only by type.
 */
namespace SyvaVan.Common.Requests.Core
{
    public sealed class RecoverScheduledTaskRequest: RecoverEntityRequest
    { }
}
