namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to remove Operator
    /// </summary>
    public sealed class RemoveOperatorRequest: RemoveEntityRequest
    {
        #region Properties
        /// <summary>
        /// Reason the operator is being deactivated
        /// </summary>
        public string DeactivationReason { get; set; }

        /// <summary>
        /// Gets or sets whether removal should raise a warning about the operator spanning multiple
        /// sites.
        /// </summary>
        public bool RaiseMultiSiteWarning { get; set; }
        #endregion
    }
}
