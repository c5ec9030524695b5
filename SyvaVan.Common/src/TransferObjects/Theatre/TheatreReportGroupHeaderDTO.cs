/*
 * Adds a deactivation reason and counts of theatre groups and theatres to TheatreReportGroupDTO.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreReportGroupHeaderDTO : TheatreReportGroupDTO
    {
        public string DeactivationReason { get; set; }
        public int TheatreGroupCount { get; set; }
        public int TheatreCount { get; set; }
    }
}
