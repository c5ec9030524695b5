/*
 * Holds a pack's description together with its unique code, user code, GIAI, item type and
 * speciality.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackReplaceDescriptionDTO : TransferObject
    {
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string PackItemType { get; set; }
        public string Speciality { get; set; }
    }
}
