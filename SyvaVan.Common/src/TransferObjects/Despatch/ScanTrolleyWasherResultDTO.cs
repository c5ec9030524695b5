using SyvaVan.Common.DTOAttributes;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object to returns status of operation after a operator scans a trolley
    /// which validates before a crate is allowed to be put into the trolley
    /// Only info that is scanned into the trolley at this stage is the Code
    /// The Trolley info determines the logic of what will be put into the trolley
    /// </summary>
    public sealed class ScanTrolleyWasherResultDTO : ScanTrolleyResultBaseDTO
    {
        #region Public Properties

        /// <summary>
        /// the submitted trolley for sterilization info
        /// </summary>
        [NavigationProperty(IsFull = false)]
        public TrolleyTrackingWasherDTO Trolley { get; set; }

        #endregion
    }
}
