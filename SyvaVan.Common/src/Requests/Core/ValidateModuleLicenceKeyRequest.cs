using Agatha.Common;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    ///     Contains request information for validating a ModuleLicenceKey
    /// </summary>
    public class ValidateModuleLicenceKeyRequest : CustomRequest
    {
        /// <summary>
        ///     The ModuleLicenceKey
        /// </summary>
        public ModuleLicenceRequestDTO Model { get; set; }
    }
}
