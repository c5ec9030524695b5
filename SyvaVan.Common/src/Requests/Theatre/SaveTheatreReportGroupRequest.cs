/*
 * SaveEntityRequest specialised to TheatreReportGroupFullDTO, adding no members of its own.
 */
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreReportGroupRequest : SaveEntityRequest<TheatreReportGroupFullDTO>
    {
    }
}
