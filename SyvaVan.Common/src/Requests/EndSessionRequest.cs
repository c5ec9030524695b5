/*
 * Sealed request with no fields of its own, so only the inherited caller context is sent.
 */
namespace SyvaVan.Common.Requests
{
    public sealed class EndSessionRequest : CustomRequest
    {
    }
}
