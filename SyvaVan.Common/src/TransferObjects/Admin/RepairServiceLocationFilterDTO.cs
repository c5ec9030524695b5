namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries some filter parameters for the RepairServiceLocation object.
    /// This DTO encapsulates RepairServiceLocation filter information.
    /// </summary>
    public sealed class RepairServiceLocationFilterDTO : FilterTransferObject {
        /// <summary>
        /// Always true, so repair service location searches are always paged.
        /// </summary>
        public override bool IsPagingRequired {
            get {
                return true;
            }
        }
        /// <summary>
        /// This indicates if inactive objects should be included.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IncludeInactive { get; set; }
        /// <summary>
        /// This is the RepairServiceLocation short code filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ShortCode { get; set; }
        /// <summary>
        /// This is the RepairServiceLocation name filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string Name { get; set; }
        /// <summary>
        /// This is the contact name filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactName { get; set; }
        /// <summary>
        /// This is the contact address filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactAddress { get; set; }
        /// <summary>
        /// This is the contact number filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactNumber { get; set; }
        /// <summary>
        /// This is the contact email filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactEmail { get; set; }
        /// <summary>
        /// This is the contact website filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactWebSite { get; set; }
    }
}
