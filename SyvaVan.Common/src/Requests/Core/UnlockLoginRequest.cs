using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for unlocking a Login
    /// </summary>
    public sealed class UnlockLoginRequest: CustomRequest
    {
        #region Properties

        /// <summary>
        /// Gets or sets the unique Id of the Login which is to be unlocked
        /// </summary>
        public Guid EntityId { get; set; }
        #endregion
    }
}
