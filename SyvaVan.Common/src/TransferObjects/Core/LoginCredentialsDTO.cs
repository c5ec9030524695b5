/*
 * Carries a username, password and client version for a login attempt; ClientVersion is a
 * System.Version and stays null unless set.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class LoginCredentialsDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Unique login identifier.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Login password.
        /// </summary>
        public string Password { get; set; }

        public Version ClientVersion { get; set; }

        #endregion
    }
}
