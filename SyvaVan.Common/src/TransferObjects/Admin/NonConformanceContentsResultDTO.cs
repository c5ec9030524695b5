using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// DTO encapsulating the data after using "Recall NC Contents" button
    /// </summary>
    public sealed class NonConformanceContentsResultDTO : TransferObject {
        /// <summary>
        /// This is the list of retrieved pack items
        /// </summary>
        /// <seealso cref="NonConformancePackItemDTO"/>
        public List<NonConformancePackItemDTO> SelectedNonConformancePackItems { get; set; }
    }
}
