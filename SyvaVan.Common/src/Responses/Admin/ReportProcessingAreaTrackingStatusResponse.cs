/*
 * List response typed to ReportProcessingAreaTrackingStatusDTO, adding nothing beyond the base.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class ReportProcessingAreaTrackingStatusResponse : EntityListResponse<ReportProcessingAreaTrackingStatusDTO>
    {
    }
}
