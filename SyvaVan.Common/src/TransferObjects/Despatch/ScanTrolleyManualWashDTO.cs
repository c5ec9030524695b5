using SyvaVan.Common.Enums;
using SyvaVan.Common.DTOAttributes;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object to returns status of operation after a operator scans a trolley
    /// which validates before a crate is allowed to be put into the trolley
    /// Only info that is scanned into the trolley at this stage is the Code
    /// The Trolley info determines the logic of what will be put into the trolley
    /// </summary>
    public sealed class ScanTrolleyManualWashDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// the submitted trolley for sterilization info
        /// </summary>
        [NavigationProperty(IsFull = false)]
        public ManualWashTrolleyDTO Trolley { get; set; }

        /// <summary>
        /// Indicates the status of the scan operation
        /// </summary>
        public ScanStatusEnum Status { get; set; }

        /// <summary>
        /// Information about the current Operation
        /// </summary>
        public string Information { get; set; }

        /// <summary>
        /// Warning message
        /// </summary>
        public string Warning { get; set; }

        /// <summary>
        /// Enumerated warning value
        /// </summary>
        public int EnumeratedWarningValue { get; set; }

        /// <summary>
        /// The code used to identify the trolley. Can be either UniqueCode or AltCode
        /// </summary>
        public string IdentifiedCode { get; set; }

        #endregion
    }
}
