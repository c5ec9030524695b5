namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Denotes the Packdata type
    /// </summary>
    public enum LoanPackDataTypeEnum
    {
        /// <summary>
        /// New Pack Data File from a Soft Pack Pick list
        /// </summary>
        NewDataFile = 0,

        /// <summary>
        /// Pack Data file being returned back to their owner
        /// </summary>
        ReturnedToOwner = 1,

        /// <summary>
        /// Indicate new data files being sent out, which are primarily used for comparison of differences
        /// between previously sent data file and new data file
        /// </summary>
        PreviousDataFile = 2
    }
}
