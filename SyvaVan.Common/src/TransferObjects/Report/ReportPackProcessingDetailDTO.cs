/*
 * One row of the pack processing detail report: pack identity and owner site, the creation lot,
 * the date of each stage from return to despatch with washer and autoclave names and cycles, and a
 * set of nullable intervals named after pairs of those stages. The class only stores values; it
 * computes none of the intervals from the dates.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class:	ReportPackProcessingDetailDTO
    //  Desc:   Pack processing detail report transfer object.
    // ##############################################################
    public sealed class ReportPackProcessingDetailDTO : TransferObject
    {
        

        #region "Properties"

        public Guid PackId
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
        public string Description
        {
            get;
            set;
        }
        public string GIAI
        {
            get;
            set;
        }
        public string PackType
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable enum held beside the PackType text; the two are set independently.
        /// </summary>
        public LookupNameEnum? PackTypeName
        {
            get;
            set;
        }
        public string OwnerSiteName
        {
            get;
            set;
        }
        public string OwnerSiteCode
        {
            get;
            set;
        }
        public int CreationLot
        {
            get;
            set;
        }
        /// <summary>
        /// Each stage date is nullable, so a stage with no recorded time can be left null instead
        /// of holding a default date.
        /// </summary>
        public DateTime? ReturnDate
        {
            get;
            set;
        }
        public DateTime? WashInspectionDate
        {
            get;
            set;
        }
        public DateTime? ManualWashDate
        {
            get;
            set;
        }
        public DateTime? WasherLoadDate
        {
            get;
            set;
        }
        public DateTime? WasherUnloadDate
        {
            get;
            set;
        }
        public string WasherName
        {
            get;
            set;
        }
        /// <summary>
        /// Cycle numbers are nullable like the stage dates and separate from the washer and
        /// autoclave names.
        /// </summary>
        public int? WasherCycle
        {
            get;
            set;
        }
        public DateTime? PackedDate
        {
            get;
            set;
        }
        public DateTime? AutoclaveLoadDate
        {
            get;
            set;
        }
        public DateTime? AutoclaveUnloadDate
        {
            get;
            set;
        }
        public string AutoclaveName
        {
            get;
            set;
        }
        public int? AutoclaveCycle
        {
            get;
            set;
        }
        public DateTime? DespatchDate
        {
            get;
            set;
        }

        /// <summary>
        /// Each interval is named after its two stages as start_end; this class does not record the
        /// unit of the number.
        /// </summary>
        public int? Return_Inspection
        {
            get;
            set;
        }
        public int? Inspection_WasherLoad
        {
            get;
            set;
        }
        /// <summary>
        /// Spans the same stages as Return_Inspection plus Inspection_WasherLoad, but nothing here
        /// makes it equal their sum.
        /// </summary>
        public int? Return_WasherLoad
        {
            get;
            set;
        }
        public int? WasherLoad_WasherUnload
        {
            get;
            set;
        }
        public int? WasherUnload_Packed
        {
            get;
            set;
        }
        public int? Packed_AutoclaveLoad
        {
            get;
            set;
        }
        public int? AutoclaveLoad_AutoclaveUnload
        {
            get;
            set;
        }
        public int? AutoclaveUnload_Despatch
        {
            get;
            set;
        }
        /// <summary>
        /// Likewise stored, not summed from the intermediate intervals.
        /// </summary>
        public int? Return_Despatch
        {
            get;
            set;
        }

        /// <summary>
        /// Free text with no format enforced here.
        /// </summary>
        public string ProcessingInfo
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
