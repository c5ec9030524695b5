namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Document Types that can be assigned to Site Update files
    /// </summary>
    public enum DocumentTypeEnum
    {
        /// <summary>
        /// Technical Document type
        /// </summary>
        Technical = 0,

        /// <summary>
        /// Instruction Document type
        /// </summary>
        Instruction = 1,

        /// <summary>
        /// Information Document type
        /// </summary>
        Information = 2
    }
}
