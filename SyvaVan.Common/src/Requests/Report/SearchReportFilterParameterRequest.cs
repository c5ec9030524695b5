/*
 * Sealed search request typed on ReportFilterParameterFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Requests.Report
{
    public sealed class SearchReportFilterParameterRequest : SearchEntityRequest<ReportFilterParameterFilterDTO> { }
}
