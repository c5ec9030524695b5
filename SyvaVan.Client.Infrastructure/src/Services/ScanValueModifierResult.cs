/*
 * Carries a scanned code along with flags for whether it was modified or auto-entered.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    public sealed class ScanValueModifierResult
    {
        public string Code { get; set; }
        public bool IsModified { get; set; }
        public bool IsAutoEnter { get; set; }
    }
}
