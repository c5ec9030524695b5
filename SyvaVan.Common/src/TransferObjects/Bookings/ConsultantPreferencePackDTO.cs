/*
 * Describes one pack within a consultant preference: codes, description, tray type, speciality,
 * default transfer point, category, expiry, and lock and standby flags.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferencePackDTO : TransferObject
    {
        public string Code { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public string TrayType { get; set; }

        public string Speciality { get; set; }

        public string DefaultTransferPoint { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// Nullable, so a pack may have no expiry value.
        /// </summary>
        public DateTime? ExpiresDate { get; set; }

        public bool ExpiresDateToTime { get; set; }

        public bool IsLocked { get; set; }

        public bool IsStandby { get; set; }
    }
}
