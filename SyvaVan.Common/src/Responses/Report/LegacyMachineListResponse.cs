using System.Collections.Generic;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply listing the machine numbers held in a legacy data set.
    /// </summary>
    public sealed class LegacyMachineListResponse : CustomResponse
    {
        /// <summary>
        /// Left null until a handler assigns it.
        /// </summary>
        public IList<int> Entities { get; set; }
    }
}
