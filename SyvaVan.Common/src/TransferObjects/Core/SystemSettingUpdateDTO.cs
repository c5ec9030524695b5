/*
 * Carries edited system settings with three licence function flags and an optional password
 * confirmation.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class SystemSettingUpdateDTO : TransferObject
    {
        #region Properties

        public bool HasSetChecking { get; set; }

        public bool HasImplantFunction { get; set; }

        public bool HasMachineProgramFunction { get; set; }

        public List<SystemSettingEditDTO> SystemSettings { get; set; }

        /// <summary>
        /// Paired with ExpectPassword; this type does not enforce that a password is given when
        /// that flag is true.
        /// </summary>
        public string ConfirmPassword { get; set; }

        public bool ExpectPassword { get; set; }

        #endregion
    }
}
