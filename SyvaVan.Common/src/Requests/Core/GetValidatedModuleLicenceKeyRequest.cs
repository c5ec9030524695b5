using Agatha.Common;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    ///     Contains request information for getting a validated ModuleLicenceKey
    /// </summary>
    public class GetValidatedModuleLicenceKeyRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the ModuleLicenceKey
        /// </summary>
        public ModuleLicenceRequestDTO Model { get; set; }
        /// <summary>
        /// Gets or sets key valid period in days
        /// </summary>
        public int KeyValidPeriod { get; set; }
    }
}
