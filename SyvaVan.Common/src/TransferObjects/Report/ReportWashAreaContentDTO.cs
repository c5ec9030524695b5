/*
 * Wash area content report row, adding entity type, load, fail and cancel flags, washer name and
 * cycle, notes, load status and an extra-process flag.
 */
#region

using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaContentDTO : ReportPackDetailDTO
    {
        public TrackedEntityTypeEnum Type { get; set; }
        public bool IsLoad { get; set; }
        public bool IsFail { get; set; }
        public string WasherName { get; set; }
        public int WasherCycle { get; set; }
        public string Notes { get; set; }
        public string LoadStatus { get; set; }
        public bool IsExtraProcess { get; set; }
        public bool IsCancel { get; set; }

        /// <summary>
        /// Gives the name of the Type enum member as text.
        /// </summary>
        public string TypeDesc
        {
            get { return Type.ToString(); }
        }

        public string ResultText
        {
            get
            {
                // Load and cancelled rows show no result; otherwise IsFail picks "Fail" or "Pass",
                // so IsLoad false, IsCancel false and IsFail true gives "Fail".
                if (IsLoad || IsCancel)
                    return string.Empty;

                return IsFail ? "Fail" : "Pass";
            }
        }
    }
}
