using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a list of return locations for non conformance process
    /// </summary>
    public sealed class GetNonConformanceReturnLocationListRequest : CustomRequest
    {
        /// <summary>
        /// Module reference
        /// </summary>
        public ModuleEnum Module { get; set; }
		
    }
}
