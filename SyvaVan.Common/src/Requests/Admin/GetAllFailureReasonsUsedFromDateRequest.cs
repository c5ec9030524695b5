using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve a list of failure reasons that have been used from a specified date
    /// </summary>
    public sealed class GetAllFailureReasonsUsedFromDateRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// The module enum
        /// </summary>
        public ModuleEnum ModuleEnum { get; set; }

        /// <summary>
        /// The earliest date to retrieve failure reasons from
        /// </summary>
        public DateTime DateFrom { get; set; }

        #endregion Properties
    }
}
