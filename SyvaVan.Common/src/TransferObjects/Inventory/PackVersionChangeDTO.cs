/*
 * Records who asked for and who made a pack change, the reason, and whether a new pack version is
 * needed.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackVersionChangeDTO :TransferObject
    {
        public string ChangeRequestedBy { get; set; }

        public string ChangeImplementedBy { get; set; }

        public string ChangeReason { get; set; }

        public bool IsNewVersionRequired { get; set; }
    }
}
