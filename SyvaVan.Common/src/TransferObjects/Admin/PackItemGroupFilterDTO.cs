namespace SyvaVan.Common.TransferObjects.Admin
{
    /// <summary>
    /// Search criteria for pack item groups.
    /// </summary>
    public sealed class PackItemGroupFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Always true, so pack item group searches are always paged.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }

        public bool IncludeInactive { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Null leaves the reference number out of the search.
        /// </summary>
        public int? ReferenceNumber { get; set; }

        /// <summary>
        /// True sorts the results by description rather than by reference number.
        /// </summary>
        public bool OrderByDescription { get; set; }
    }
}
