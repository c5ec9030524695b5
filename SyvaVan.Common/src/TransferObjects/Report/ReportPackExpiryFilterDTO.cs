/*
 * Holds the criteria for the pack expiry report: an optional date range, matches on pack codes and
 * description, lists of process descriptions and statuses, eleven lists of location, category and
 * item type identifiers, and two summary options. It only stores values and applies no defaults.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportPackExpiryFilterDTO
    //  Desc:   Report filter criteria for the Pack Expiry report
    // ##############################################################
    public sealed class ReportPackExpiryFilterDTO : ReportFilterTransferObject
    {
        #region "Properties"

        public DateTime? DateFrom
        {
            get;
            set;
        }
        /// <summary>
        /// Both bounds are nullable and not compared with each other here.
        /// </summary>
        public DateTime? DateTo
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
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get;
            set;
        }

        /// <summary>
        /// Plain strings, unlike the identifier and enum lists around it; nothing here checks their
        /// values.
        /// </summary>
        public List<string> ProcessDescriptions
        {
            get;
            set;
        }
        public List<TrackedEntityStatusEnum> StatusList
        {
            get;
            set;
        }

        /// <summary>
        /// Every list here is null until assigned, as there is no constructor; an empty list and
        /// null are different states.
        /// </summary>
        public List<Guid> TransferPointIds
        {
            get;
            set;
        }
        public List<Guid> BudgetHolderIds
        {
            get;
            set;
        }
        public List<Guid> CostCentreIds
        {
            get;
            set;
        }
        public List<Guid> Level1Ids
        {
            get;
            set;
        }
        public List<Guid> Level2Ids
        {
            get;
            set;
        }
        public List<Guid> HospitalIds
        {
            get;
            set;
        }
        public List<Guid> SpecialityIds
        {
            get;
            set;
        }
        public List<Guid> CategoryIds
        {
            get;
            set;
        }
        public List<Guid> ItemTypeIds
        {
            get;
            set;
        }
        public List<Guid> OwnerSiteIds
        {
            get;
            set;
        }
        public List<Guid> ProcessingSiteIds
        {
            get;
            set;
        }

        /// <summary>
        /// SummaryGroup and SummaryCount are non-nullable enums, so unset ones hold the enum's zero
        /// value.
        /// </summary>
        public ReportFilterLookupsEnum SummaryGroup
        {
            get;
            set;
        }
        
        public ReportFilterLookupsEnum SummaryCount
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
