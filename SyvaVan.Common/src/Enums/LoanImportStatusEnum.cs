namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Pending = 0 holds until an outcome is set. Failed covers a failure at both preview and
    /// import. DuplicatePrevFailed differs from Duplicate only in that the earlier import failed.
    /// </summary>
    public enum LoanImportStatusEnum
    {
        /// <summary>
        /// File successfully imported
        /// </summary>
        Pending = 0,

        /// <summary>
        /// File successfully imported
        /// </summary>
        Successful = 1,

        /// <summary>
        /// File failed preview, and import aborted
        /// </summary>
        FailedPreview = 2,

        /// <summary>
        /// File failed import
        /// </summary>
        FailedImport = 3,

        /// <summary>
        /// File failed preview and import
        /// </summary>
        Failed = 4,

        /// <summary>
        /// File failed import due to the soft pack id being previously imported
        /// </summary>
        Duplicate = 5,

        /// <summary>
        /// File failed import due to the soft pack id being previously imported but failed
        /// </summary>
        DuplicatePrevFailed = 6
    }

}
