/*
 * EntityResponse over ModuleRefreshDTO; no members are declared here.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ModuleRefreshResponse : EntityResponse<ModuleRefreshDTO>
    {
    }
}
