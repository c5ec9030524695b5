/*
 * Lets a lookup of saved filter parameters be narrowed to one report by its ReportFilterNameEnum.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportFilterParameterFilterDTO : FilterTransferObject
    {
        public ReportFilterNameEnum ReportFilterNameEnum { get; set; }
    }
}
