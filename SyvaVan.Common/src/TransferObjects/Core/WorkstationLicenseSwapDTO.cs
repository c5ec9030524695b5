using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// DTO with the details needed to swap a workstation licence
    /// </summary>
    public sealed class WorkstationLicenseSwapDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Old workstation name and the operator who authorises the licence swap.
        /// </summary>
        public string OldWorkstation { get; set; }

        public string AuthOperator { get; set; }

        #endregion
    }
}
