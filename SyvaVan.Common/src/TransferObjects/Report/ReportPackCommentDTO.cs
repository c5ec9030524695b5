/*
 * One row of the pack comment report: the comment text, its position, the checklist, label and
 * active flags, and the pack's codes and description.
 */
using System;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "ReportPackComment" report.
    /// </summary>
    public sealed class ReportPackCommentDTO : TransferObject
    {
        public string Comment{ get; set; }
        public int Position { get; set; }
        public bool IsCheckList { get; set; }
        /// <summary>
        /// Text form of IsCheckList, kept separately; nothing ties it to the bool, so whoever fills
        /// the row must set both.
        /// </summary>
        public string IsChecklistString { get; set; }
        public bool IsLabel { get; set; }
        public string IsLabelString { get; set; }
        public bool IsActive { get; set; }
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String GIAI { get; set; }
        public String Description { get; set; }

        public ReportPackCommentDTO() : base() { }
    }
}
