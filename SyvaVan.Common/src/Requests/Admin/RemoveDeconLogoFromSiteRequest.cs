/*
 * Reuses the GetLogoRequest members unchanged, so only its own type sets it apart.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class RemoveDeconLogoFromSiteRequest : GetLogoRequest
    {
    }
}
