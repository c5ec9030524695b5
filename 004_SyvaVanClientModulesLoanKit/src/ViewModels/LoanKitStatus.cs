using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// Wraps a LoanKitStatusEnum value so a view can bind to a readable label; Description is
    /// computed on each read, so it always follows the current Status.
    /// </summary>
    public class LoanKitStatus
    {
        public LoanKitStatus(LoanKitStatusEnum status)
        {
            Status = status;
        }

        public LoanKitStatusEnum Status { get; set; }

        public string Description
        {
            get
            {
                switch (Status)
                {
                    case LoanKitStatusEnum.ReadyToCollect:
                        return "Ready to collect";

                    case LoanKitStatusEnum.NotNeeded:
                        return "Not needed";
                    case LoanKitStatusEnum.Ordered:
                        return "Ordered";
                    case LoanKitStatusEnum.Cancelled:
                        return "Cancelled";
                    case LoanKitStatusEnum.Delivered:
                        return "Delivered";
                    case LoanKitStatusEnum.Inspected:
                        return "Inspected";
                    case LoanKitStatusEnum.Rejected:
                        return "Rejected";
                    case LoanKitStatusEnum.InUse:
                        return "In use";
                    case LoanKitStatusEnum.ReturnToSupplier:
                        return "Return to supplier";
                    case LoanKitStatusEnum.ReadyForReturn:
                        return "Ready for return";
                    case LoanKitStatusEnum.Returned:
                        // Returned is shown as "Closed", not "Returned".
                        return "Closed";
                    // Pending shares the default branch, so any enum value without its own case,
                    // including ones added later, also reads "Pending" rather than throwing.
                    case LoanKitStatusEnum.Pending:
                    default:
                        return "Pending";
                }
            }
        }
    }
}
