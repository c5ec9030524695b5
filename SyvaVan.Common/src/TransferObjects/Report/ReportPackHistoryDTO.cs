/*
 * One row of a pack history report: the pack's codes, description and status, its item type,
 * speciality, lot and quantity, its parent type, name and code, cycle number, operator, processing
 * site and additional information.
 */
#region

using System;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackHistoryDTO : TransferObject
    {
        public DateTime Date { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string PackItemType { get; set; }
        public string PackSpeciality { get; set; }
        public string LotNumber { get; set; }
        public string Status { get; set; }
        public int Quantity { get; set; }
        public string ParentType { get; set; }
        public string ParentName { get; set; }
        public string ParentCode { get; set; }
        /// <summary>
        /// Held as a string here, while the history filter takes CycleNumber as an int?.
        /// </summary>
        public string CycleNumber { get; set; }
        public string OperatorName { get; set; }
        public string ProcessingSite { get; set; }
        public string AdditionalInformation { get; set; }
        /// <summary>
        /// Set separately from AdditionalInformation rather than computed from it, so whoever fills
        /// the row must keep the two consistent.
        /// </summary>
        public bool HasAdditionalInformation { get; set; }
    }
}
