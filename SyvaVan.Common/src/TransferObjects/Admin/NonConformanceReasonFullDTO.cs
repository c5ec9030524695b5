using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries a nonconformance reason details.
    /// This DTO encapsulates nonconformance reason information.
    /// </summary>
    public sealed class NonConformanceReasonFullDTO : NonConformanceReasonDTO {
        /// <summary>
        /// This is a list of modules where the nonconformance reason is to be used.
        /// </summary>
        /// <seealso cref="List<ForeignKeyItem>"/>
        public List<ForeignKeyItem> Modules { get; set; }
    }
}
