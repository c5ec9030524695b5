/*
 * Adds display names for the start and end days, and IsNotSuspended, which is the inverse of
 * IsSuspended computed on each read.
 */
namespace SyvaVan.Common.TransferObjects.Compliance
{
    public sealed class ComplianceShiftHeaderDTO : ComplianceShiftDTO
    {
        public string StartDayDesc { get; set; }
        public string EndDayDesc { get; set; }

        public bool IsNotSuspended
        {
            get { return !IsSuspended; }
        }
    }
}
