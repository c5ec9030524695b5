namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockAreaLocationDTO.
    /// </summary>
    public abstract class StockAreaLocationDTO : VersionedObject
    {
        /// <summary>Name</summary>
        public string LocationName { get; set; }

        /// <summary>Level 1 label</summary>
        public string Level1Label { get; set; }

        /// <summary>Level 2 label</summary>
        public string Level2Label { get; set; }

        /// <summary>Level 3 label</summary>
        public string Level3Label { get; set; }

        /// <summary>
        /// To ForeignKeyItem
        /// </summary>
        /// <returns></returns>
        public Agatha.Common.ForeignKeyItem ToForeignKeyItem()
        {
            // Builds the foreign key item from Id, LocationName and IsActive of this area
            // location.
            return new Agatha.Common.ForeignKeyItem(Id, LocationName, IsActive);
        }
    }
}
