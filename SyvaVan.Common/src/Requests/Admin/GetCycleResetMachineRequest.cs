using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the cycle resetable machines
    /// </summary>
    public sealed class GetCycleResetMachineRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// The function type
        /// </summary>
        public TrackedEntityTypeEnum FunctionType { get; set; }

        #endregion Properties
    }
}
