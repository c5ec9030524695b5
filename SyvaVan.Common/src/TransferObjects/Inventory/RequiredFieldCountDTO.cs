namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Counts of required fields still missing, one counter per field.
    /// </summary>
    public sealed class RequiredFieldCountDTO : TransferObject
    {
        /*
         * The Total is the final calculation from the sum of all the criteria that is added
         * (in the current window and each page within the current window)
         * which determines if fields have been set. If it is zero (valid) then the 
         * "Confirm changes" button is active, otherwise the "click for required fields" button is shown.
        */
        public int TotalCount { get; set; }

        /// <summary>
        /// Each counter is the number of places where that field is still unset; zero means the
        /// field is satisfied.
        /// </summary>
        public int SpecialityCount { get; set; }
        public int UserCodeCount { get; set; }
        public int QualityControlNumberCount { get; set; }
        public int SterileMethodCount { get; set; }
        public int TemperatureCount { get; set; }
        public int ItemSizeCount { get; set; }
        public int TraySMVCount { get; set; }
        public int TrayCostCount { get; set; }
        public int CategoryCount { get; set; }
        public int SkillCount { get; set; }
        public int WashMethodCount { get; set; }
        public int SkipPackingCount { get; set; }
        public int PrintCMMarkCount { get; set; }
        public int RecordPatientIDCount { get; set; }
        public int ChecklistCount { get; set; }
        /// <summary>
        /// The label counters mirror the label quantities on the pack, one counter per label type.
        /// </summary>
        public int MainLabelCount { get; set; }
        public int SecondaryLabelCount { get; set; }
        public int HeavyLabelCount { get; set; }
        public int PriorityLabelCount { get; set; }
        public int MissingItemsLabelCount { get; set; }
        public int FreeFormatLabelCount { get; set; }
        public int RatingCount { get; set; }
        public int WeightCount { get; set; }
        public int InspectWashAreaCount { get; set; }
        public int InspectIAPCount { get; set; }
        /// <summary>
        /// Each counter adds into TotalCount, so a new counter must also be included in that sum.
        /// </summary>
        public int GIAICount { get; set; }
        public int PurchaseDateCount { get; set; }
        public int PurchasePriceCount { get; set; }
        public int WasherProgramCount { get; set; }
        public int AutoclaveProgramCount { get; set; }
    }
}
