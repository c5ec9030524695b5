namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries RepairServiceLocation details.
    /// </summary>
    public sealed class RepairServiceLocationHeaderDTO : RepairServiceLocationDTO {
        /// <summary>
        /// This flag indicates if the current record has any active RepairServiceLocation Stock.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool HasActiveRecord { get; set; }
    }
}
