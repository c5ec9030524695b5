using System;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// DTO object that inherits WorkstationDeviceDTO with FULL workstation device info.
    /// This type contains all of the navigation and reference properties identified as part of the design
    /// </summary>
    public class WorkstationDeviceFullDTO : WorkstationDeviceDTO
    {
        #region Public Properties

        /// <summary>
        /// Authentication date and operator, plus optional default login, hospital and transfer
        /// point.
        /// </summary>
        public DateTime? AuthenticationDate { get; set; }

        public string AuthenticationOperatorName { get; set; }

        public Guid? DefaultLoginId { get; set; }

        public Guid? HospitalId { get; set; }

        public Guid? TransferPointId { get; set; }
        #endregion
    }
}
