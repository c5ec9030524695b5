/*
 * A sealed subtype of TheatreReportGroupDTO with no members of its own.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreReportGroupFullDTO : TheatreReportGroupDTO
    {
    }
}
