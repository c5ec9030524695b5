/*
 * Abstract base for report definitions: active flag, description, report and printer types, report
 * name, barcode type and a long-description flag.
 */
#region

using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public abstract class ReportDTO : TransferObject
    {
        public bool IsActive { get; set; }
        public string Description { get; set; }
        public ReportTypeEnum ReportType { get; set; }
        public ReportPrinterTypeEnum PrinterType { get; set; }
        public string ReportName { get; set; }
        public BarcodeTypeEnum BarcodeType { get; set; }
        public bool IsLongDescription { get; set; }
    }
}
