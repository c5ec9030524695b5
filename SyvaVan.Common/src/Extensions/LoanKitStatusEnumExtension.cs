/*
 * Turns a loan kit status into display text, writing multi-word members with spaces and lower-case
 * later words, so InUse becomes "In use" and ReturnToSupplier becomes "Return to supplier".
 * Twenty-two of the enum's forty-one members have their own text; every other member, and any
 * number cast to the enum that matches no member, falls back to "Pending".
 */
namespace SyvaVan.Common.Extensions
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// FML-10454 We have the database value of the Loan Kit Status returned back as "InUse"
    /// Required "In use" and so creating an extension method to map the LoanKitStatus to the 
    /// actual meaningful text with spaces.
    /// </summary>
    public static class LoanKitStatusEnumExtension
    {
        /// <summary>
        /// Matches the status by name, not by number, so ReturnToSupplier (7) and ReadyForReturn
        /// (8), which sit in swapped numeric order, still get the right text.
        /// </summary>
        public static string GetStatusDescription(this LoanKitStatusEnum status)
        {
            // A status added to the enum shows as "Pending" until it gets a case here.
            switch (status)
            {
                case LoanKitStatusEnum.Pending:
                    return "Pending";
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
                case LoanKitStatusEnum.Closed:
                    return "Closed";
                case LoanKitStatusEnum.Provisional:
                    return "Provisional";
                case LoanKitStatusEnum.RedFlagged:
                    return "Red flagged";
                case LoanKitStatusEnum.SigningAndContents:
                    return "Signing and contents";
                case LoanKitStatusEnum.OnSite:
                    return "On site";
                case LoanKitStatusEnum.Dispute:
                    return "Dispute";
                case LoanKitStatusEnum.Issued:
                    return "Issued";
                case LoanKitStatusEnum.AmendmentMade:
                    return "Amendment made";
                case LoanKitStatusEnum.ReturnPending:
                    return "Return pending";
                case LoanKitStatusEnum.Complete:
                    return "Complete";
                case LoanKitStatusEnum.NotComplete:
                    return "Not complete";
                // Reached by the nineteen unlisted members, such as Overdue, Scheduled or
                // Returned, and by values like (LoanKitStatusEnum)99; all of them return
                // "Pending".
                default:
                    return "Pending";
            }
        }
    }
}
