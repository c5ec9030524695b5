/*
 * Filter criteria for the pack comment report: text matches on pack codes, description and comment
 * text, lists of transfer points, specialities, owner sites, item types and categories, and
 * optional checklist and label flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to hold filter data from "ReportPackComment" report.
    /// </summary>
    public sealed class ReportPackCommentFilterDTO : ReportFilterTransferObject
    {
        
        public String UniqueCode { get; set; }                  //filter text
        public String UserCode { get; set; }                    //filter text
        public String GIAI { get; set; }                        //filter text
        public String Description { get; set; }                 //filter text
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> CategoryIds { get; set; }
        /// <summary>
        /// Plain bool, so it is false whenever the caller leaves it unset.
        /// </summary>
        public Boolean IncludeInactive { get; set; }
        public String CommentText { get; set; }
        public ReportFilterTypeEnum CommentTextFilterType { get; set; }
        /// <summary>
        /// Nullable, so unlike IncludeInactive it has a third state beside true and false.
        /// </summary>
        public Boolean? IsChecklist { get; set; }
        public Boolean? IsLabel { get; set; }
        /// <summary>
        /// Integer positions, matching the Int32 Position on ReportPackCommentDTO.
        /// </summary>
        public List<Int32> CommentPosition { get; set; }

        public ReportPackCommentFilterDTO() : base() { }
    }
}
