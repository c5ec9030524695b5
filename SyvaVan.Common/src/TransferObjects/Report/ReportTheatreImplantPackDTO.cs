/*
 * Gives one implant pack record for a report: when it was created, the patient and theatre, the
 * pack's codes, description, speciality and item type, and its implant items.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatreImplantPackDTO : TransferObject
    {
        #region Properties
        public DateTime CreationDate { get; set; }
        public string PatientRecordNumber { get; set; }
        public string TheatreName { get; set; }
        public string PatientRef { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string Speciality { get; set; }
        public string PackItemTypeName { get; set; }
        /// <summary>
        /// Items is not created here, so it is null until set.
        /// </summary>
        public List<ReportTheatreImplantPackItemDTO> Items { get; set; }
        #endregion
    }
}
