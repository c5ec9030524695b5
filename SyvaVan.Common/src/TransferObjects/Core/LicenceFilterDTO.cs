using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Both flags default to false, which includes assigned licences but not inactive ones.
    /// </summary>
    public class LicenceFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Indicates whether to include any inactive licences.
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// Indicates whether to exclude any licences that are already
        /// assigned to a workstation.
        /// </summary>
        public bool ExcludeAssigned { get; set; }
    }
}
