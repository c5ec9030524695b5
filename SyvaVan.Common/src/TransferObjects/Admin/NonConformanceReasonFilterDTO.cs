namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries nonconformance reason filter details.
    /// This DTO encapsulates nonconformance reason filter information.
    /// </summary>
    public sealed class NonConformanceReasonFilterDTO : ActivateFilterObject {
        /// <summary>
        /// Always true, so non-conformance reason searches are always paged.
        /// </summary>
        public override bool IsPagingRequired {
            get {
                return true;
            }
        }
    }
}
