/*
 * Custom request with no fields; the type alone selects the operation.
 */
namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class AllTrolleysCurrentSiteOwnerSiteRequest: CustomRequest
    { }
}
