/*
 * Describes a trolley's state as text and counts: its names, code, status and content count, its
 * parent and assigned transfer point, and the workstation and transfer location that lock it.
 */
using SyvaVan.Common.Enums;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class TrolleyResetDTO : TransferObject
    {
        public string Description { get; set; }

        public string DisplayName { get; set; }

        public string UniqueCode { get; set; }

        public string StatusDesc { get; set; }

        public int ContentCount { get; set; }

        /// <summary>
        /// May be null. ParentName is set separately and is not tied to this value.
        /// </summary>
        public TrackedEntityTypeEnum? ParentType { get; set; }

        public string ParentName { get; set; }

        public string AssignedTransferPoint { get; set; }
        public string LockedWorkstationName { get; set; }

        public string LockedTransferLocationName { get; set; }
    }
}
