using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving a SiteLocation
    /// </summary>
    public sealed class SaveSiteLocationRequest : SaveEntityRequest<SiteLocationFullDTO>
    {
    }
}
