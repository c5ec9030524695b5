/*
 * Reports whether a pack has an active non-conformance, together with a warning message text.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class NonConformanceStatusDTO : TransferObject
    {
        public bool HasActiveNonConformance { get; set; }
        public string WarningMessage { get; set; }
    }
}
