/*
 * Manual wash scan result that adds the scanned pack's manual wash details to the shared scan
 * result.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.Enums;

    public sealed class ScanPackManualWashDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public ManualWashPackDTO Pack { get; set; }

        #endregion
    }
}
