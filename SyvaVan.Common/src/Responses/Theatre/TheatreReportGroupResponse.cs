/*
 * Returns one full theatre report group record in Entity, with status fields.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreReportGroupResponse : EntityResponse<TheatreReportGroupFullDTO>
    {
    }
}
