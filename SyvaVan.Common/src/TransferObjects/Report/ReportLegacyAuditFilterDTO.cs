/*
 * Holds the criteria for a legacy audit report, with dates, lot number, cycle and ids kept
 * nullable so each can be left without a value. Code, UserCode and Description each pair a text
 * value with a ReportFilterTypeEnum, and Machines and Positions hold several selections.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportLegacyAuditFilterDTO : ReportFilterTransferObject
    {
        public Guid? DataSetConnection { get; set; }
        public string DataSetConnectionName { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// The filter type enums are not nullable, so they always carry a value, which is the enum
        /// default when never set.
        /// </summary>
        public ReportFilterTypeEnum CodeFilterType { get; set; }
        public String UserCode { get; set; }
        public ReportFilterTypeEnum UserCodeFilterType { get; set; }
        public Int32? LotNumber { get; set; }
        public string OperatorName { get; set; }
        public Guid? ItemTypeId { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<int> Machines { get; set; }
        public List<string> Positions { get; set; }
        public Int32? Cycle { get; set; }
    }
}
