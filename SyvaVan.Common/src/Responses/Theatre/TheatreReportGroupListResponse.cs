/*
 * Two list responses: report groups as foreign key items, and the theatre entries linked to report
 * groups.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreReportGroupListResponse : EntityListResponse<ForeignKeyItem>
    {
    }

    public sealed class TheatreReportGroupTheatreListResponse : EntityListResponse<TheatreReportGroupTheatreDTO>
    {
    }
}
