namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries nonconformance reason details.
    /// This DTO encapsulates nonconformance reason information to be displayed on the grid.
    /// </summary>
    public sealed class NonConformanceReasonHeaderDTO : NonConformanceReasonDTO {
        /// <summary>
        /// This indicates if the nonconformance reason applies to the Admin module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsAdminModule { get; set; }
        /// <summary>
        /// This indicates if the nonconformance reason applies to the Washroom module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsWashRoomModule { get; set; }
        /// <summary>
        /// This indicates if the nonconformance reason applies to the Storage Cabinet module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsStorageCabinetModule { get; set; }
        /// <summary>
        /// This indicates if the nonconformance reason applies to the IAP module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsIAPModule { get; set; }
        /// <summary>
        /// This indicates if the nonconformance reason applies to the Autoclave module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsAutoclaveModule { get; set; }
        /// <summary>
        /// This indicates if the nonconformance reason applies to the Despatch module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsDespatchModule { get; set; }
        /// <summary>
        /// This indicates if the nonconformance reason applies to the Transfers module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsTransfersModule { get; set; }
        /// <summary>
        /// This indicates if the nonconformance reason applies to the Theatre module.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsTheatreModule { get; set; }
    }
}
