/*
 * Carries a password change: the old password, the new password with its confirmation, and the
 * password criteria, all as plain settable properties.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class ChangePasswordDTO : VersionedObject
    {
        #region Properties

        public String OldPassword { get; set; }

        public String NewPassword { get; set; }

        public String Confirm { get; set; }

        public PasswordCriteriaDTO PasswordCriteria { get; set; }

        #endregion
    }
}
