/*
 * One row of the pack transfer activity report: the event date, the pack's codes, description,
 * item type and speciality, its status and quantity, and the transfer point and operator involved.
 */
using System;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "Pack Transfer Activity" report.
    /// </summary>
    public sealed class ReportPackTransferActivityDTO : TransferObject
    {
        public DateTime Date { get; set; }
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String GIAI { get; set; }
        public String Description { get; set; }
        public String PackItemType { get; set; }
        public String PackSpeciality { get; set; }
        /// <summary>
        /// Status is text here, while the matching filter selects on TrackedEntityStatusEnum
        /// values.
        /// </summary>
        public String Status { get; set; }
        public int Quantity { get; set; }
        public String TransferPoint { get; set; }
        public String OperatorName { get; set; }

        public ReportPackTransferActivityDTO() : base() { }
    }
}
