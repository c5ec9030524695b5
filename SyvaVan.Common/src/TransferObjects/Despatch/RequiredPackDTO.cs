/*
 * A flat display row for one required pack. The transfer point and location are text, not ids.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO with minimum details about required packs
    /// </summary>
    public class RequiredPackDTO : TransferObject
    {
        public PackPriorityEnum Priority { get; set; }

        public string UniqueCode { get; set; }

        public string GIAI { get; set; }

        public int Lot { get; set; }

        public string Description { get; set; }

        public string TransferPoint { get; set; }

        public string Location { get; set; }
    }
}
