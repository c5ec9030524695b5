using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the failure reason that were previously used
    /// </summary>
    public sealed class GetAllFailureReasonsUsedRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// The module enum
        /// </summary>
        public ModuleEnum ModuleEnum { get; set; }

        #endregion Properties
    }
}
