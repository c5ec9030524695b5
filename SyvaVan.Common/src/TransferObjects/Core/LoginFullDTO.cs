/*
 * Extends a login with password entry and confirmation, default site and hospital, module lists,
 * password expiry flags and password criteria.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class LoginFullDTO : LoginDTO
    {
        #region Properties

        public string LoginPassword { get; set; }

        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Non-nullable, so an unset default site reads as Guid.Empty, whereas HospitalId stays
        /// null.
        /// </summary>
        public Guid DefaultSiteLocationId { get; set; }

        public Guid? HospitalId { get; set; }

        public bool FilterOnDefaultSite { get; set; }

        public bool SiteSwitchAllowed { get; set; }

        public List<ForeignKeyItem> LicencedModules { get; set; }

        public List<ForeignKeyItem> SelectedModules { get; set; }

        public bool HasPasswordExpired { get; set; }

        /// <summary>
        /// The three IsPwdExpire flags are independent booleans; nothing here stops more than one
        /// of them being true.
        /// </summary>
        public bool IsPwdExpireNextLogin { get; set; }

        public bool IsPwdExpireDefaultDate { get; set; }

        public bool IsPwdExpireNotExpire { get; set; }

        public bool OnlyChangeExpiryDate { get; set; }

        public bool SkipPasswordValdation { get; set; }

        public PasswordCriteriaDTO PasswordCriteria { get; set; }

        public bool PasswordHasChanged { get; set; }

        #endregion
    }
}
