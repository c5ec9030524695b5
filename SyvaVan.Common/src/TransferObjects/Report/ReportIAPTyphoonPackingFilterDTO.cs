/*
 * Holds the criteria for the IAP packing report: date and time bounds, matches on pack codes, lot
 * and description, a list of tracked-entity statuses and lists of speciality, site, operator and
 * item type identifiers. Values are stored as set; the class applies no checks or defaults.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportIAPTyphoonPackingFilterDTO
    //  Desc: 	Report filter criteria for the IAP Typhoon Packing report
    // ##############################################################
    public sealed class ReportIAPTyphoonPackingFilterDTO : ReportFilterTransferObject
    {
         // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public DateTime? DateFrom
        {
            get;
            set;
        }
        public DateTime? DateTo
        {
            get;
            set;
        }
        /// <summary>
        /// TimeFrom and TimeTo are nullable and not compared with each other or with the date
        /// bounds.
        /// </summary>
        public TimeSpan? TimeFrom
        {
            get;
            set;
        }
        public TimeSpan? TimeTo
        {
            get;
            set;
        }
        /// <summary>
        /// Kept alongside TimeFrom but never computed from it; a TimeSpan of 23:59 has
        /// 863,400,000,000 ticks.
        /// </summary>
        public long? TimeFromTicks
        {
            get;
            set;
        }
        public long? TimeToTicks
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
        /// <summary>
        /// Nullable int, so null and zero are distinct values.
        /// </summary>
        public int? LotNumber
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
        /// Non-nullable enum; unset means the enum's zero value.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get;
            set;
        }
        /// <summary>
        /// Null unless assigned, like every list here, because no constructor creates them.
        /// </summary>
        public List<TrackedEntityStatusEnum> StatusList
        {
            get;
            set;
        }

        public List<Guid> SpecialityIds
        {
            get;
            set;
        }
        public List<Guid> ProcessingSiteIds
        {
            get;
            set;
        }
        public List<Guid> OperatorIds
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
