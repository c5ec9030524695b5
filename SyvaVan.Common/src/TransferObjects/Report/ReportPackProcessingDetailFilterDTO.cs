/*
 * Holds the criteria for the pack processing detail report: an optional range on the return date,
 * matches on pack codes and description, and lists of owner site and item type identifiers.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportPackProcessingDetailFilterDTO
    // ##############################################################
    public sealed class ReportPackProcessingDetailFilterDTO : ReportFilterTransferObject
    {
         // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public DateTime? ReturnDateFrom
        {
            get;
            set;
        }
        /// <summary>
        /// Neither bound is required or checked against the other.
        /// </summary>
        public DateTime? ReturnDateTo
        {
            get;
            set;
        }
        public string UniqueCode
        {
            get;
            set;
        }
        public string UserCode
        {
            get;
            set;
        }
        public string GIAI
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Non-nullable, so unset means the enum's zero value.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get;
            set;
        }
        /// <summary>
        /// Null until assigned, since no constructor creates the lists.
        /// </summary>
        public List<Guid> OwnerSiteIds
        {
            get;
            set;
        }
        public List<Guid> ItemTypeIds
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
