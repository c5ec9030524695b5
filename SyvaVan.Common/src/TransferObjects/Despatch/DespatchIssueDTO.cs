using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object with the details about Despatch Issue state
    /// Can be further extended from in useful cases
    /// </summary>
    public sealed class DespatchIssueDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Reference used to split the issue; DespatchPackTracking is not created here, so it stays
        /// null until assigned.
        /// </summary>
        public string ReferenceSplitOn { get; set; }

        public List<DespatchIssuePackDTO> DespatchPackTracking { get; set; }

        #endregion
    }
}
