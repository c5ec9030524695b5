/*
 * One pack priority row. It extends ReportPackDetailDTO with the priority type, comment,
 * requester, speciality, removal details, the parent record id and a default transfer point.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackPriorityDTO : ReportPackDetailDTO
    {
        #region Properties

        /// <summary>
        /// The enum form of the priority, carried beside its text form PriorityType. The two are
        /// set separately.
        /// </summary>
        public PackPriorityEnum PriorityTypeEnum { get; set; }
        public String PriorityType { get; set; }
        public String Comment { get; set; }
        public String RequestedBy { get; set; }
        public String Speciality { get; set; }
        public Nullable<DateTime> PriorityRemovalDate { get; set; }
        public String RemovalOperatorName { get; set; }
        public String RemovalComment { get; set; }
        // use to identify the parent record, used to update the removal details.
        public Nullable<Guid> PackPriorityParentId { get; set; }

        public string DefaultTransferPoint { get; set; }

        #endregion Properties
    }
}
