/*
 * EntityResponse over LinenAlertHistoryDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class SaveLinenAlertHistoryResponse : EntityResponse<LinenAlertHistoryDTO>
    {
    }
}
