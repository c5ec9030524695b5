using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries the transfer point header details.
    /// This DTO encapsulates transfer point header information.
    /// </summary>
    public sealed class TransferPointHeaderDTO : TransferPointDTO {
        /// <summary>
        /// This is the budget holder description.
        /// </summary>
        /// <seealso cref="string"/>
        public string BudgetHolder { get; set; }
        /// <summary>
        /// This is the level 1 description.
        /// </summary>
        /// <seealso cref="string"/>
        public string Level1 { get; set; }
        /// <summary>
        /// This is the level 2 description.
        /// </summary>
        /// <seealso cref="string"/>
        public string Level2 { get; set; }
        /// <summary>
        /// This is a concatenation of the processing site location names.
        /// </summary>
        /// <seealso cref="string"/>
        public string SiteLocationNames { get; set; }
        /// <summary>
        /// This is the collection of all site locations to which the transfer point is related.
        /// </summary>
        /// <seealso cref="List<ForeignKeyItem>"/>
        public List<ForeignKeyItem> SiteLocations { get; set; }
        /// <summary>
        /// This is the number of packs assigned to the transfer point.
        /// </summary>
        /// <seealso cref="long"/>
        public long CountTrackedPacks { get; set; }
        /// <summary>
        /// This is the unique code of the transfer point.
        /// </summary>
        /// <seealso cref="string"/>
        public string UniqueCode { get; set; }
    }
}
