/*
 * Carries one bulk edit of packs: the IDs of the packs to change and one InventoryPackFullDTO
 * holding the edited values. The edited version adds nullable settings, each of which can be left
 * null rather than forced to false or Guid.Empty. It also adds plain IsRemove flags for clearing
 * linked values, and these default to false.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    #region InventoryBulkUpdateDTO
    public sealed class InventoryBulkUpdateDTO :VersionedObject
    {
        /// <summary>
        /// The packs the edit applies to, by ID; the list is not created here, so it is null until
        /// a caller assigns one.
        /// </summary>
        public IList<Guid> PackIds { get; set; }

        /// <summary>
        /// The single set of edited values meant for every pack in PackIds.
        /// </summary>
        public InventoryPackFullDTO EditedVersion { get; set; }
    }
    #endregion


    #region InventoryPackFullDTO
    public sealed class InventoryPackFullDTO :PackFullDTO
    {
        /// <summary>
        /// Nullable, so an unset value reads as null and stays distinct from false.
        /// </summary>
        public bool? IsTrackable { get; set; }
        public Guid? PackItemTypeId { get; set; }
        public Guid? DefaultTransferPointId { get; set; }
        public Guid? OwnerSiteId { get; set; }
        public bool? MustSetCheckWashArea { get; set; }
        public bool? IsVersioningRequired{ get; set; }

        /*EditableInTransmission*/
        public bool IsRemoveSpeciality { get; set; }
        /// <summary>
        /// Plain bools rather than nullable ones: each flag is false unless a caller sets it to
        /// true.
        /// </summary>
        public bool IsRemoveCategory { get; set; }
        public bool IsRemoveManufacturer { get; set; }
        public bool IsRemoveModel { get; set; }
        public bool IsRemoveItemSize { get; set; }
        public bool IsRemoveSupplier { get; set; }
        public bool IsRemoveTheatreItemGroup { get; set; }
        public bool IsRemoveWasherProgramType { get; set; }
        public bool IsRemoveAutoclaveProgramType { get; set; }
    }

    #endregion
}
