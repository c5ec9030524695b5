using Agatha.Common;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    ///     Contains request information for applying a validated ModuleLicenceKey
    /// </summary>
    public class ApplyModuleLicenceKeyRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the ModuleLicenceKey
        /// </summary>
        public ModuleLicenceRequestDTO Model { get; set; }

        /// <summary>
        /// Gets or sets if save if valid
        /// </summary>
        public bool ApplyIfValid { get; set; }
    }
}
