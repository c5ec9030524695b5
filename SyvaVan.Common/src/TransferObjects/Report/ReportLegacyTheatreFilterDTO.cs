/*
 * Gathers the criteria for the legacy theatre report: reference, patient and theatre text, an
 * optional data-set connection by Guid and name, date bounds, item code and description matches,
 * and the sign-off and cancelled states.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportLegacyTheatreFilterDTO : ReportFilterTransferObject
    {
        public string ReferenceNumber { get; set; }
        public string PatientId { get; set; }
        public string TheatreName { get; set; }
        /// <summary>
        /// Each text field paired with a ReportFilterTypeEnum has its own mode value; being a
        /// non-nullable enum, it holds the enum's zero value when not set.
        /// </summary>
        public ReportFilterTypeEnum TheatreNameFilterType { get; set; }
        public Guid? DataSetConnection { get; set; }
        public string DataSetConnectionName { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Code { get; set; }
        public ReportFilterTypeEnum CodeFilterType { get; set; }
        public int? LotNumber { get; set; }
        public string OperatorName { get; set; }
        public Guid? ItemTypeId { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public string Supplier { get; set; }
        public bool? SignOff { get; set; }
        public bool? Cancelled { get; set; }
    }
}
