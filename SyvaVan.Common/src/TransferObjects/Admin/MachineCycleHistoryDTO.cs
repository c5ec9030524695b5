namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries information for machine cycle history.
    /// </summary>
    public sealed class MachineCycleHistoryDTO : TransferObject {
        /// <summary>
        /// Machine name.
        /// </summary>
        /// <seealso cref="string"/>
        public string MachineName { get; set; }
        /// <summary>
        /// Machine cycle count.
        /// </summary>
        /// <seealso cref="int"/>
        public int CycleCount { get; set; }
        /// <summary>
        /// Machine unique code.
        /// </summary>
        /// <seealso cref="string"/>
        public string UniqueCode { get; set; }

    }
}
