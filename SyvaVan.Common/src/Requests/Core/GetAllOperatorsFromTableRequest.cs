using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all operators of a given type (Login, SmartCard, Printer, Supervisor) from the database
    /// </summary>
    public sealed class GetAllOperatorsFromTableRequest : GetEntityListRequest 
    {
        #region Properties

        /// <summary>
        /// The type of operators to return
        /// </summary>
        public OperatorLookupTypeEnum OperatorType { get; set; }

        #endregion

    }
}
