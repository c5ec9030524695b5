/*
 * Turns a loan kit status enum value into the fixed English label a view shows, with one
 * hard-coded string for each listed value and "Pending" for anything else.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// Wraps a LoanKitStatusEnum value so a view can bind to a readable label; Description is
    /// computed on each read, so it always follows the current Status.
    /// </summary>
    public class LoanKitStatus
    {
        /// <summary>
        /// The constructor only stores the value, and the class keeps no other state, so
        /// Description depends only on Status.
        /// </summary>
        public LoanKitStatus(LoanKitStatusEnum status)
        {
            Status = status;
        }

        /// <summary>
        /// Status can be set after construction, and the next read of Description then gives the
        /// new label; no change event is raised here, so a bound view is not told the label
        /// changed.
        /// </summary>
        public LoanKitStatusEnum Status { get; set; }

        public string Description
        {
            get
            {
                // Each case returns straight away, so the order of the cases doesn't change the
                // result.
                switch (Status)
                {
                    // Most labels are the enum name split into words with later words in lower
                    // case: for example, ReadyForReturn gives "Ready for return" and
                    // PendingBooking gives "Pending booking".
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
                    case LoanKitStatusEnum.PendingBooking:
                        return "Pending booking";
                    case LoanKitStatusEnum.PendingDelivery:
                        return "Pending delivery";
                    case LoanKitStatusEnum.OnLoan:
                        return "On loan";
                    case LoanKitStatusEnum.Overdue:
                        return "Overdue";
                    // PendingSterilisation and Sterilisation get different labels, so a kit
                    // waiting for sterilisation reads differently from one being sterilised.
                    case LoanKitStatusEnum.PendingSterilisation:
                        return "Pending sterilisation";
                    case LoanKitStatusEnum.PendingOff:
                        return "Pending off";
                    case LoanKitStatusEnum.Decontamination:
                        return "Decontamination";
                    case LoanKitStatusEnum.Cleaning:
                        return "Cleaning";
                    case LoanKitStatusEnum.Boxing:
                        return "Boxing";
                    case LoanKitStatusEnum.BeingBuilt:
                        return "Being built";
                    // ToSteriliser gives "To steriliser", which is yet another label from the two
                    // sterilisation cases above.
                    case LoanKitStatusEnum.ToSteriliser:
                        return "To steriliser";
                    case LoanKitStatusEnum.Sterilisation:
                        return "Sterilisation";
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
