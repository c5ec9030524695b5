/*
 * Report filter that holds only an inactive switch.
 */
#region


#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }
    }
}
