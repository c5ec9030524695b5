/*
 * Carries the chosen washer and washer cycle with the scanned code, or a flag saying washer
 * information is unavailable.
 */
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class IAPPackWasherInfoDTO : TransferObject
    {
        public bool WasherInfoUnavailable {get;set;}
        public string SelectedWasher {get;set;}
        public string SelectedWasherCycle {get; set;}
        public string ScannedCode {get;set;}
    }
}
