using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// DTO object for QuickScanDTO
    /// To be used for a QuickScan login state
    /// </summary>
    public sealed class QuickScanDTO : TransferObject
    {
        #region Public Properties
        /// <summary>
        /// Scanned value, prompt text and button state for a quick scan login.
        /// </summary>
        public string ScanValue { get; set; }

        public string UserPrompt { get; set; }

        public bool ButtonSelected { get; set; }

        public string ButtonText { get; set; }

        #endregion
    }
}
