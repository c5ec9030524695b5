using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    //=========================================================================
    /// <summary>
    /// Description of ReportPackWeeklyProductionFilterDTO.
    /// </summary>
    //=========================================================================
    public sealed class ReportPackWeeklyProductionFilterDTO : ReportFilterTransferObject
    {

        #region Constructors  


        #endregion

        /// <summary>Production Date</summary>
        public DateTime DateFrom { get; set; }

        /// <summary>Production To Date</summary>
        public DateTime? DateTo { get; set; }


        /// <summary>Processing Site ids</summary>
        public List<Guid> ProcessingSiteIds { get; set; }
        
        /// <summary>Owner Site ids</summary>
        public List<Guid> OwnerSiteIds { get; set; }


        /// <summary>Status List</summary>
        public List<TrackedEntityStatusEnum> StatusList { get; set; }

    }
}
