using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for checking Password with previous one
    /// </summary>
    public sealed class PreviousPasswordCheckRequest: CustomRequest
    {
        /// <summary>
        /// Gets or sets the password to compare against the login's previous passwords.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Gets or sets the Id of the Login whose previous passwords are checked.
        /// </summary>
        public Guid LoginId { get; set; }
    }
}
