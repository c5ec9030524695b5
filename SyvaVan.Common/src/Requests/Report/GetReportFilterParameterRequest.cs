/*
 * Sealed single-entity request with no members beyond GetEntityRequest; Agatha dispatches on its
 * type.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Requests.Report
{
    public sealed class GetReportFilterParameterRequest : GetEntityRequest
    {
    }
}
