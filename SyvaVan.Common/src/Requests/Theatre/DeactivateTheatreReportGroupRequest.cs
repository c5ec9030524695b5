/*
 * Removal request for a theatre report group that also carries a free-text deactivation reason,
 * which is null unless set.
 */
namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class DeactivateTheatreReportGroupRequest : RemoveEntityRequest
    {
        public string DeactivationReason { get; set; }
    }
}
