/*
 * Sealed removal request adding nothing to RemoveEntityRequest, so handlers distinguish it by
 * type.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Requests.Report
{
    public sealed class RemoveReportFilterRequest : RemoveEntityRequest
    {
    }
}
