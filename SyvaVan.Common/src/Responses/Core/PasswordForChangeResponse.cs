/*
 * EntityResponse over ChangePasswordDTO; the class declares no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class PasswordForChangeResponse: EntityResponse<ChangePasswordDTO>
    {
        
    }
}
