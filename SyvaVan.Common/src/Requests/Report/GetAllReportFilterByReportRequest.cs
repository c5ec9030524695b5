/*
 * Sealed list request that adds one enum selector to GetEntityListRequest for its handler.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Report
{
    public sealed class GetAllReportFilterByReportRequest : GetEntityListRequest { 
        /// <summary>
        /// If never set, this holds the enum's zero value, whether or not that value is a named
        /// member.
        /// </summary>
        public ReportFilterNameEnum ReportFilterName { get; set; }
    }
  
}
