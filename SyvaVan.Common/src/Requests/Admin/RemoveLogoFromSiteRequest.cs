/*
 * Also derives from GetLogoRequest unchanged, differing from RemoveDeconLogoFromSiteRequest only
 * by type.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class RemoveLogoFromSiteRequest : GetLogoRequest
    {
    }
}
