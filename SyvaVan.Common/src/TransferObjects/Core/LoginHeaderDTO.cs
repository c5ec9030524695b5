/*
 * Login summary whose display helpers derive their text from other properties.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class LoginHeaderDTO : LoginDTO
    {
        #region Properties

        public DateTime? LastLoginDate { get; set; }

        public string DefaultSiteLocation { get; set; }

        public string Hospital { get; set; }

        public ProtectedTypeEnum? ProtectedType { get; set; }

        public DateTime? LockedPeriod { get; set; }

        public DateTime PasswordExpiryDate { get; set; }
        
        /// <summary>
        /// Compares only the date part against DateTime.MaxValue, so any time on that last day
        /// yields Never; every other date uses the current culture's short date pattern.
        /// </summary>
        public string PasswordExpiryDateString
        {
            get
            {
                if (this.PasswordExpiryDate.Date == DateTime.MaxValue.Date)
                {
                    return "Never";
                }

                return this.PasswordExpiryDate.ToString("d");
            }
        }

        /// <summary>
        /// True for any ProtectedType value, and false only when it is null.
        /// </summary>
        public bool SystemLogin => this.ProtectedType.HasValue;
        #endregion
    }
}
