using System.Collections.Generic;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply listing the positions held in a legacy data set.
    /// </summary>
    public sealed class LegacyPositionListResponse : CustomResponse
    {
        /// <summary>
        /// Left null until a handler assigns it.
        /// </summary>
        public IList<string> Entities { get; set; }
    }
}
