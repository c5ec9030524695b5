/*
 * List response of ModuleDTO items; ModuleResponse uses ModuleDTO through EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ActiveModuleListResponse : EntityListResponse<ModuleDTO>
    {
    }
}
