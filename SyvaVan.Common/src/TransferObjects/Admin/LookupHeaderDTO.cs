/*
 * Extends the lookup object with its base type's description and optional lookup name.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin
{
    public sealed class LookupHeaderDTO : LookupDTO
    {
        public string BaseTypeDescription { get; set; }

        public LookupNameEnum? BaseTypeName { get; set; }
    }
}
