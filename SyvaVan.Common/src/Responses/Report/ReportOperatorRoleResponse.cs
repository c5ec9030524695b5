using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the operator role report.
    /// </summary>
    public sealed class ReportOperatorRoleResponse : SearchEntityResponse<ReportOperatorRoleDTO>
    {
    }
}
