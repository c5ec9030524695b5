using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to reserve a module licence
    /// </summary>
    public class ReserveModuleLicenceRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets module to reserve a licence for
        /// </summary>
        public ModuleEnum Module { get; set; }
    }
}
