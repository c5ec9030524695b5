using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// Request to get the Operator
    /// </summary>
    public sealed class GetExternalOperatorRequest : CustomRequest
    {
        /// <summary>
        /// Operator scanned code
        /// </summary>
        public String OperatorScannedCode { get; set; }
        
        /// <summary>
        /// Machine Type
        /// </summary>
        public TrackedEntityTypeEnum MachineType { get; set; }

        /// <summary>
        /// Is this a cycle for extra process
        /// </summary>
        public Boolean IsExtraProcess { get; set; }
    }
}
