/*
 * EntityResponse specialised to WarningDTO, declaring no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class GetWarningResponse : EntityResponse<WarningDTO>
    {
    }
}
