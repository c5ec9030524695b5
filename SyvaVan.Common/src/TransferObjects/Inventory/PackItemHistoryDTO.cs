/*
 * Describes one version of a pack for history lists: identity, site and transfer point, active
 * flags, version number with creation and end dates, and quantity. One computed property labels
 * the current version.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class PackItemHistoryDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackGIAI { get; set; }
        public string PackDescription { get; set; }
        public string PackTransferPoint { get; set; }
        public string PackOwnerSite { get; set; }
        public bool PackIsActive { get; set; }
        public bool PackVersionIsActive { get; set; }
        public int PackVersion { get; set; }
        public DateTime PackVersionCreationDate { get; set; }
        /// <summary>
        /// Null end date leaves the version with no end recorded.
        /// </summary>
        public DateTime? PackVersionEndDate { get; set; }
        /// <summary>
        /// Quantity is a long here, where most pack DTOs use int.
        /// </summary>
        public long Quantity { get; set; }

        /// <summary>
        /// Returns PackVersion as text and appends " (current)" when PackVersionIsActive is true.
        /// For example, version 3 gives "3 (current)" when active and "3" otherwise.
        /// </summary>
        public string PackVersionWithCurrent
        {
            get
            {
                if (this.PackVersionIsActive)
                {
                    return this.PackVersion.ToString() + " (current)";
                }

                return this.PackVersion.ToString();
            }
        }
    }
}
