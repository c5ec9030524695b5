/*
 * Describes one pack scanned at the autoclave stage. It holds the pack's identity and codes, its
 * priority, and the user and trolley it was loaded with. It also holds a failed-autoclave flag
 * with a reason, and its primary sterile method, secondary sterile method and program type.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class PackTrackingAutoclaveDTO : TransferObject
    {
        #region Properties

        public Guid PackId { get; set; }

        public Guid PackDetailId { get; set; }

        public DateTime? DateTimeLoaded { get; set; }

        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public PackPriorityEnum CurrentPriority { get; set; }

        public string UserLoadedName { get; set; }

        public Guid? UserLoadedId { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// QtyOfInstruments is a long, while Quantity above is an int.
        /// </summary>
        public long QtyOfInstruments { get; set; }

        public Guid? TrolleyId { get; set; }

        public string TrolleyName { get; set; }

        public bool IsAlertOrFlagAssigned { get; set; }

        /// <summary>
        /// FailReason is a separate string. Nothing in this class requires it to be filled when
        /// IsFailedAutoclave is true.
        /// </summary>
        public bool IsFailedAutoclave { get; set; }

        public string FailReason { get; set; }

        /// <summary>
        /// Each sterile method and the program type come as a nullable id paired with a name
        /// string. The id and the name are set independently.
        /// </summary>
        public Guid? PackSterileMethodId { get; set; }

        public string PackSterileMethod { get; set; }

        public Guid? SecondarySterileMethodId { get; set; }
        public string SecondarySterileMethod { get; set; }

        public Guid? PackAutoclaveProgramTypeId { get; set; }

        public string PackAutoclaveProgramType { get; set; }

        #endregion
    }
}
