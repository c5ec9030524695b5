/*
 * Foreign key item that also carries a code, and can be converted back to the plain form.
 */
namespace SyvaVan.Common.TransferObjects
{
    using System;

    public sealed class ForeignKeyItemWithCode : ForeignKeyItem
    {
        public ForeignKeyItemWithCode()
        {
        }

        public ForeignKeyItemWithCode(Guid id, string description, bool isActive, string code)
        {
            this.Id = id;
            this.Description = description;
            this.IsActive = isActive;
            this.Code = code;
        }

        public string Code { get; set; }

        public ForeignKeyItem ToForeignKeyItem()
        {
            // Builds a new plain item that drops Code, so later changes to either object do not
            // affect the other.
            return new ForeignKeyItem(this.Id, this.Description, this.IsActive);
        }
    }
}
