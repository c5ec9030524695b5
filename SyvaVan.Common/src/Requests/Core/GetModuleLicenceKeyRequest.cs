using Agatha.Common;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    ///     Contains request information for getting a ModuleLicenceKey
    /// </summary>
    public class GetModuleLicenceKeyRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the ModuleLicenceKey
        /// </summary>
        public ModuleLicenceRequestDTO Model { get; set; }
    }
}
