using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the permission role report.
    /// </summary>
    public sealed class ReportPermissionRoleResponse : SearchEntityResponse<ReportPermissionRoleDTO>
    {
    }
}
