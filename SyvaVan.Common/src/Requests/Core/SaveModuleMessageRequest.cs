/*
 * Sealed SaveEntityRequest carrying a ModuleMessageDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveModuleMessageRequest : SaveEntityRequest<ModuleMessageDTO>
    { }
}
