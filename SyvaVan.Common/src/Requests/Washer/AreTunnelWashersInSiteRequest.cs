/*
 * Custom request with no members; only its type asks whether tunnel washers exist on site.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class AreTunnelWashersInSiteRequest : CustomRequest
    {
    }
}
