using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class WorkstationHeaderDTO : WorkstationDTO
    {
        #region Properties

        /// <summary>
        /// Indicates whether the workstation has a valid suite licence.
        /// </summary>
        public bool HasLicence { get; set; }

        /// <summary>
        /// Indicates a mobile device workstation.
        /// </summary>
        public bool IsMobileDevice { get; set; }

        /// <summary>
        /// Transfer point shown as text; HospitalId is the only identifier here.
        /// </summary>
        public string TransferLocation { get; set; }
        public string TransferType { get; set; }
        public Guid? HospitalId { get; set; }
        public DateTime? LastConnectionDate { get; set; }
        public DateTime? LastExitDate { get; set; }
        /// <summary>
        /// Separate flag; not derived from LastConnectionDate or LastExitDate.
        /// </summary>
        public bool IsLoggedIn { get; set; }

        #endregion
    }
}
