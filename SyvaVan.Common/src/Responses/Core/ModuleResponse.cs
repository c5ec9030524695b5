/*
 * EntityResponse over ModuleDTO, the item type ActiveModuleListResponse lists.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ModuleResponse : EntityResponse<ModuleDTO>
    {
    }
}
