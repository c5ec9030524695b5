/*
 * Lightweight Id, description and active-flag item for picking a related record by its key.
 */
namespace SyvaVan.Common.TransferObjects
{
    using System;

    public class ForeignKeyItem : TransferObject, IForeignKeyItem
    {
        public ForeignKeyItem()
        {
        }

        /// <summary>
        /// Fills every field at once; the parameterless constructor leaves them at their defaults.
        /// </summary>
        public ForeignKeyItem(Guid id, string description, bool isActive)
        {
            this.Id = id;
            this.Description = description;
            this.IsActive = isActive;
        }

        public string Description { get; set; }

        public bool IsActive { get; set; }
    }
}
