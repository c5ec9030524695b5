/*
 * One entry of a location's TypeList: which lookup it counts, its type, optional name and
 * description, and the quantity and total item counts.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsByLocationTotalTypeDTO : TransferObject
    {
        public ReportWashAreaReturnsByLocationTotalTypeDTO() : base() { }

        public System.Guid LookupId{ get; set; }
        public LookupTypeEnum LookupType { get; set; }
        public LookupNameEnum? LookupName { get; set; }
        public string LookupDescription { get; set; }
        public long Quantity { get; set; }
        public long TotalItem { get; set; }
    }
}
