using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to get all module non conformance reasons 
    /// </summary>
    public sealed class GetNonConformanceModuleReasonRequest : GetEntityListRequest
    {
        /// <summary>
        /// Gets or sets the module
        /// </summary>
        public ModuleEnum Module { get; set; }
    }
}
