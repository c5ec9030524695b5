/*
 * Holds how many of each label, checklist and reprint to print, plus flags and per-transfer-point
 * settings, as a plain options object not derived from TransferObject. PrintAlternativeChecklist
 * is read-only and computed from two stored values. Clone returns a new instance with the counts
 * and flags copied across.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class MainLabelPrintOptionDTO
    {
        #region Properties
        public int NoOfCheckLists { get; set; }
        public int NoOfMainLabels { get; set; }
        public int NoOfSecondaryLabels { get; set; }
        public int NoOfHeavyLabels { get; set; }
        public int NoOfPriorityLabels { get; set; }
        public int NoOfMissingItemsLabels { get; set; }
        public int NoOfFreeFormatLabels { get; set; }
        public bool PrintTrayFlyer { get; set; }
        // SD2-2285: if alternative Sensitive/Outlier label is available, print alternative main lables
        public string TransferPointAlternativeMainLabel { get; set; }
        // SD2-2285: if suppress priority label, Transfer Point print priority label depends on SLA
        public bool? TransferPointSLASuppressPriorityLabel { get; set; }
        /// <summary>
        /// The Reprint counts are kept apart from the NoOf counts above, and nothing in this class
        /// derives one set from the other.
        /// </summary>
        public int ReprintNoOfTrayFlyerSheet { get; set; }
        public int ReprintNoOfHeavyLabel { get; set; }
        public int ReprintNoOfPriorityLabel { get; set; }
        public int ReprintNoOfFreeFormatLabel { get; set; }
        public int ReprintNoOfMissingItemLabel { get; set; }
        // SD2-4388: add auto print close pack label option into item action screen
        public bool ReprintItemActionLabel { get; set; }

        //SD2-4864: Alternative Checklist Job
        public bool HasAlternativeChecklist { get; set; }
        /// <summary>
        /// Nothing limits this count to a positive value. A zero or negative count simply makes
        /// PrintAlternativeChecklist false.
        /// </summary>
        public int NoOfAlternativeChecklists { get; set; }
        #endregion

        /// <summary>
        /// True only when both conditions hold. With HasAlternativeChecklist true and a count of 2
        /// it is true. With the flag true and a count of 0, or the flag false and a count of 3, it
        /// is false. It has no setter and always follows the two stored values.
        /// </summary>
        public bool PrintAlternativeChecklist
        {
            get
            {
                return HasAlternativeChecklist && NoOfAlternativeChecklists > 0;
            }
        }

        public bool PrintMediaWithChecklist { get; set; }

        /// <summary>
        /// Each copied member is a value type or a string, so the new instance shares no mutable
        /// state with the source. PrintAlternativeChecklist needs no copy, since it is recomputed
        /// from the two copied alternative checklist values.
        /// </summary>
        public object Clone()
        {
            MainLabelPrintOptionDTO mainLabelPrintOptions = new MainLabelPrintOptionDTO
            {
                NoOfCheckLists = this.NoOfCheckLists,
                NoOfMainLabels = this.NoOfMainLabels,
                NoOfSecondaryLabels = this.NoOfSecondaryLabels,
                NoOfHeavyLabels = this.NoOfHeavyLabels,
                NoOfPriorityLabels = this.NoOfPriorityLabels,
                NoOfMissingItemsLabels = this.NoOfMissingItemsLabels,
                NoOfFreeFormatLabels = this.NoOfFreeFormatLabels,
                PrintTrayFlyer = this.PrintTrayFlyer,
                TransferPointAlternativeMainLabel = this.TransferPointAlternativeMainLabel,
                TransferPointSLASuppressPriorityLabel = this.TransferPointSLASuppressPriorityLabel,
                ReprintNoOfTrayFlyerSheet = this.ReprintNoOfTrayFlyerSheet,
                ReprintNoOfHeavyLabel = this.ReprintNoOfHeavyLabel,
                ReprintNoOfPriorityLabel = this.ReprintNoOfPriorityLabel,
                ReprintNoOfFreeFormatLabel = this.ReprintNoOfFreeFormatLabel,
                ReprintNoOfMissingItemLabel = this.ReprintNoOfMissingItemLabel,
                ReprintItemActionLabel = this.ReprintItemActionLabel,
                HasAlternativeChecklist = this.HasAlternativeChecklist,
                NoOfAlternativeChecklists = this.NoOfAlternativeChecklists
            };

            return mainLabelPrintOptions;
        }
    }
}
