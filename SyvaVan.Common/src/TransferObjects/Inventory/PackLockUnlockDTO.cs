namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;

    using FluentValidation;

    using SyvaVan.Common.Exceptions;

    /// <summary>
    /// The Pack Lock UnLock DataTransferObject.
    /// </summary>
    /// <param name="IsLocked">IN: IsLocked.</param>
    /// <param name="LockReasonId">IN: LockReasonId.</param>
    /// <param name="LockReasonDescription">IN: LockReasonDescription.</param>
    /// <param name="Id">IN: Id.</param>
    /// <param name="Comment">IN: Comment.</param>
    /// <param name="Description">IN: Description.</param>
    /// <param name="UniqueCode">IN: UniqueCode.</param>
    /// <param name="UserCode">IN: UserCode.</param>
    /// <param name="GIAI">IN: GIAI.</param>
    /// <param name="Lot">IN: Lot.</param>
    /// <param name="DefaultTransferPoint">IN: DefaultTransferPoint.</param>
    /// <param name="LastOperator">IN: LastOperator.</param>
    /// <param name="LastScanned">IN: LastScanned.</param>
    /// <param name="LockedBy">IN: LockedBy.</param>
    /// <param name="LockCreationDateTime">IN: LockCreationDateTime.</param>
    public sealed class PackLockUnlockDTO : TransferObject
    {
        #region properties

        /// <summary>
        /// Request and result for locking or unlocking one pack; the pack is named by the inherited
        /// Id.
        /// </summary>
        public bool IsLocked { get; set; }
        /// <summary>
        /// The reason and comment apply only when IsLocked is true.
        /// </summary>
        public Guid? LockReasonId { get; set; }
        public string LockReasonDescription { get; set; }
        public string Comment { get; set; }
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        /// <summary>
        /// Lot together with UniqueCode tells apart untracked packs that share a code.
        /// </summary>
        public int Lot { get; set; }
        public string DefaultTransferPoint { get; set; }
        public string LastOperator { get; set; }
        public DateTime? LastScanned { get; set; }
        /// <summary>
        /// The lock fields hold values only while the pack is locked; otherwise they stay null.
        /// </summary>
        public string LockedBy { get; set; }
        public DateTime? LockCreationDateTime { get; set; }
        #endregion
    }
}
