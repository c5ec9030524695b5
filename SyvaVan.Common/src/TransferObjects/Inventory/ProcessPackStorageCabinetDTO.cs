/*
 * Extends ProcessPackDTO with a free-text reason.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ProcessPackStorageCabinetDTO : ProcessPackDTO
    {
        public string ReasonText { get; set; }
    }
}
