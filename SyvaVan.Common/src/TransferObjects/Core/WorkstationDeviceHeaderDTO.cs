/*
 * Extends device details with workstation state, authentication status, default login, hospital,
 * transfer point and session details.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class WorkstationDeviceHeaderDTO : WorkstationDeviceDTO
    {
        #region Properties

        public bool IsWorkstationActive { get; set; }

        /// <summary>
        /// Set separately from the AuthenticationStatus text; nothing here keeps the two
        /// consistent.
        /// </summary>
        public bool IsAuthenticationPending { get; set; }

        public string DefaultLoginUsername { get; set; }

        public DateTime? LastConnectionDate { get; set; }

        public string AuthenticationStatus { get; set; }

        public Guid WorkstationId { get; set; }

        public string HospitalName { get; set; }

        public string TransferPointName { get; set; }

        public bool HasActiveSession { get; set; }

        public DateTime? SessionCreatedDate { get; set; }

        public string SessionOperatorName { get; set; }

        #endregion
    }
}
