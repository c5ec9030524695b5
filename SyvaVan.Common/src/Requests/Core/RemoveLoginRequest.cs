namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to remove Login
    /// </summary>
    public sealed class RemoveLoginRequest: RemoveEntityRequest
    {
        #region Properties
        /// <summary>
        /// Reason the operator is being deactivated
        /// </summary>
        public string DeactivationReason { get; set; }
        #endregion
    }
}
