namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.TransferObjects;

    /// <summary>
    /// DataTransferObject for TheatreGroupSummaryItemDTO.
    /// </summary>
    ///	<param name="Description">IN: Description.</param>
    /// <param name="Code">IN: GUID String of the Code.</param>    
    public class TheatreGroupSummaryItemDTO : TransferObject
    {
        #region Properties
        /// <summary>
        /// One pack in a theatre group, as shown when a summary row is opened.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The Code holds a Guid written as a string, not a user code.
        /// </summary>
        public string Code { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        /// <summary>
        /// Position and Location are display text only, with no ids.
        /// </summary>
        public string Position { get; set; }

        public string Location { get; set; }

        #endregion
    }
}
