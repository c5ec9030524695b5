/*
 * Pairs a processed washer pack with a warning for display in a chamber.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using TransferObjects.Core;
    using TransferObjects.Inventory;

    public class ActiveChamberPackDTO : TransferObject
    {
        public WarningDTO Warning { get; set; }

        public ProcessPackWasherDTO Pack { get; set; }
    }
}
