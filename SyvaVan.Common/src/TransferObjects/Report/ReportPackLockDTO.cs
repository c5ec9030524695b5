/*
 * One row of the locked pack report: lock type, comment, reason and location details on top of the
 * shared pack detail fields.
 */
using System;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "Locked Pack" report.
    /// </summary>
    public sealed class ReportPackLockDTO : ReportPackDetailDTO
    {
        public PackLockTypeEnum LockTypeEnum { get; set; }
        public string LockType { get; set; }
        public string Comment { get; set; }
        public string DefaultTransferPoint { get; set; }
        public string Speciality { get; set; }

        public string FullComment
        {
            // With Reason null or empty, only Comment is returned. Otherwise Reason "Dirty" and
            // Comment "see tray" give "Reason: Dirty - see tray".
            get { return (string.IsNullOrEmpty(Reason)) ? Comment : "Reason: " + Reason + " - " + Comment; }
        }

        public string Reason { get; set; }
        public Guid? LockParentId { get; set; }

        public ReportPackLockDTO() : base() { }
    }
}
