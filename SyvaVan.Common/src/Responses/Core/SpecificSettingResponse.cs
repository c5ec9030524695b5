/*
 * EntityResponse over SettingDTO, declaring no members of its own.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SpecificSettingResponse : EntityResponse<SettingDTO>
    {
    }
}
