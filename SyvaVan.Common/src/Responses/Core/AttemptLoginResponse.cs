/*
 * EntityResponse over LoginModulesDTO, with nothing declared in the class body.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class AttemptLoginResponse : EntityResponse<LoginModulesDTO>
    {
    }
}
