/*
 * Filter fields for theatre product types: a keyboard shortcut character, a type name, four enable
 * flags and IncludeInactive. The char is '\0' when unset.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreProductTypeFilterDTO : FilterTransferObject
    {
        public char KeyboardShortcut { get; set; }
        public string ProductType { get; set; }
        public bool IsEnableLotNumber { get; set; }
        public bool IsEnableQuantity { get; set; }
        public bool IsEnableSupplier { get; set; }
        public bool IsEnableCost { get; set; }
        public bool IncludeInactive { get; set; }
    }
}
