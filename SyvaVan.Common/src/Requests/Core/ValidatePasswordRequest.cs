using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for validating a Password
    /// </summary>
    public sealed class ValidatePasswordRequest: CustomRequest
    {
        #region Properties
        /// <summary>
        /// Gets or sets the current password that the request asks to be validated.
        /// </summary>
        public string OldPassword { get; set; }
        #endregion
    }
}
