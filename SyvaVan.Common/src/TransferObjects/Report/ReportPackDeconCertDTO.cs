/*
 * One row for the PackDeconCert report: its date, the ad hoc flag, the operator, its own
 * UniqueCode, and the pack's codes, description and lot number.
 */
using System;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "PackDeconCert" report.
    /// </summary>
    public sealed class ReportPackDeconCertDTO : TransferObject
    {
        public DateTime Date { get; set; }
        public bool IsAdHoc { get; set; }
        public String OperatorName { get; set; }
        public String UniqueCode { get; set; }
        public String PackUniqueCode { get; set; }
        public String PackUserCode { get; set; }
        public String PackGIAI { get; set; }
        public String PackDescription { get; set; }
        /// <summary>
        /// Lot number held as text here, while other report types in this namespace hold lot
        /// numbers as Int32.
        /// </summary>
        public String PackLotNumber{ get; set; }

        public ReportPackDeconCertDTO() : base() { }
    }
}
