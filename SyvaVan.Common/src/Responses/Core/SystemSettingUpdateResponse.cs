/*
 * EntityResponse over SystemSettingUpdateDTO; no members are added.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SystemSettingUpdateResponse : EntityResponse<SystemSettingUpdateDTO>
    {
    }
}
