/*
 * Search response of ModuleHeaderDTO rows; the class body is empty.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SearchModuleResponse : SearchEntityResponse<ModuleHeaderDTO>
    {

    }
}
