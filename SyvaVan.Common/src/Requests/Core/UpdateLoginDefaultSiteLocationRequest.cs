/*
 * Custom request wrapping one LoginSiteLocationDTO; the reference is left null until set.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class UpdateLoginDefaultSiteLocationRequest: CustomRequest
    {
        public LoginSiteLocationDTO LoginSiteLocation { get; set; }
    }
}
