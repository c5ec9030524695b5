namespace SyvaVan.Common.TransferObjects.Admin {

    /// <summary>
    /// Theatre Item Group DTO, which covers all its interaction with GUIs
    /// Framework DTO
    /// </summary>
    public sealed class TheatreItemGroupDTO :VersionedObject {

        #region Properties

        /// <summary>
        /// This is the description for the TheatreItemGroup.
        /// </summary>
        /// <seealso cref="string"/>
        public string Description { get; set; }

        /// <summary>
        /// This is the setting for the minimum level for packs/products of this type when viewed with the preference
        /// </summary>
        /// <seealso cref="int"/>
        public int MinimumLevel { get; set; }

        /// <summary>
        /// This is the number of assigned items to this Theatre item group. Stocktakers are informed when 
        /// trying to delete a theatre item group that still has items assigned to it, as they cannot be deleted.
        /// </summary>
        /// <seealso cref="int"/>
        public int AssignedItems { get; set; }

        /// <summary>
        /// This is the SiteLocation the Theatre item group is controlled by
        /// </summary>
        /// <seealso cref="ForeignKeyItem"/>
        public ForeignKeyItem SiteLocation {
            // Site location given as an id, description and active-flag triple.
            get;
            set;
        }

        /// <summary>
        /// Builds a reference from Id, Description and IsActive. MinimumLevel, AssignedItems and
        /// SiteLocation are not carried. A null Description gives a reference with null display
        /// text.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem() {
            return new ForeignKeyItem(Id, Description, IsActive);
        }

        #endregion
    }
}
