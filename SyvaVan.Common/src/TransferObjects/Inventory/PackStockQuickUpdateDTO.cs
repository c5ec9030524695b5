namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.Exceptions;

    /// <summary>
    /// The Pack Stock Quick Update DataTransferObject.
    /// </summary>
    /// <param name="Description">IN: Description.</param>
    /// <param name="UniqueCode">IN: UniqueCode.</param>
    /// <param name="UserCode">IN: UserCode.</param>
    /// <param name="GIAI">IN: GIAI.</param>
    public sealed class PackStockQuickUpdateDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Fields for a quick edit of a stock pack; the pack is named by the inherited Id.
        /// </summary>
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        /// <summary>
        /// The pack item type and speciality are sent as text to be shown.
        /// </summary>
        public string PackItemType { get; set; }
        public string Speciality { get; set; }

        #endregion
    }
}
