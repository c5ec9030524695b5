/*
 * EntityResponse specialised to ModuleMessageDTO, with an empty class body.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ModuleMessageResponse : EntityResponse<ModuleMessageDTO>
    {
    }
}
