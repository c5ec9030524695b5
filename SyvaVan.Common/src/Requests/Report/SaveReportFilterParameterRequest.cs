/*
 * Sealed save request carrying a ReportFilterParameterDTO through the generic SaveEntityRequest
 * base.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Requests.Report
{
    public sealed class SaveReportFilterParameterRequest : SaveEntityRequest<ReportFilterParameterDTO>  { }
}
