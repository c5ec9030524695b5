namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary> Parameters to send to IAPSetCheckingOverrideView. </summary>
    public sealed class IAPSetCheckingOverrideParams
    {
        /// <summary>
        /// Plain strings with no checks, so either may be null or empty when the view reads them.
        /// </summary>
        public string User { get; set; }
        public string Reason { get; set; }
    }
}
