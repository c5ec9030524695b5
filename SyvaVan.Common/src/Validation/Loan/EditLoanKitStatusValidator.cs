/*
 * Validates a loan kit DTO when its status is edited. All rules sit in one rule set named from
 * ValidationLevel.Basic, so they run only when a caller selects that rule set. Description is
 * checked for every status, the reference and lookup fields are required only for Ordered, and the
 * not-in-the-past date checks apply only to Pending.
 */
using System;
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Loan;


namespace SyvaVan.Common.Validation.Loan
{
    public sealed class EditLoanKitStatusValidator : AbstractValidator<LoanKitFullDTO>
    {
        public EditLoanKitStatusValidator()
        {
            // The set's name is the enum member's ToString text, so callers must pass that same
            // string.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // NotEmpty rejects null, empty and whitespace-only text.
                RuleFor(b => b.Description).NotEmpty().WithMessage("Description is required");
                // NotNull rejects only null, so any supplied value, zero included, passes. Each
                // When covers the whole rule chain before it.
                RuleFor(b => b.LoanReasonLookupId).NotNull().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("Reason For Loan Must Be Selected");
                RuleFor(b => b.ExternalReference).NotEmpty().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("External Reference is required");
                RuleFor(b => b.PONumber).NotEmpty().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("PONumber is required");
                RuleFor(b => b.TransferPointId).NotNull().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("Transfer Point Must Be Selected");
                RuleFor(b => b.SupplierId).NotNull().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("Supplier Must Be Selected");
                RuleFor(b => b.RequiredDate).NotNull().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("Required By Date is required");
                RuleFor(b => b.ExpectedReturnDate).NotNull().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("Return Date is required");
                RuleFor(b => b.TheatreDate).NotNull().When(s => s.Status == LoanKitStatusEnum.Ordered).WithMessage("Theatre Date is required");
                // DateTime.Today is read each time validation runs, so the cut-off is that day's
                // local midnight: any time on it passes, e.g. 09:00 that day. A null date passes
                // these checks.
                RuleFor(b => b.RequiredDate).GreaterThanOrEqualTo(b => DateTime.Today).When(s => s.Status == LoanKitStatusEnum.Pending).WithMessage("Required Date cannot be in the past");
                RuleFor(b => b.ExpectedReturnDate).GreaterThanOrEqualTo(b => DateTime.Today).When(s => s.Status == LoanKitStatusEnum.Pending).WithMessage("Return Date cannot be in the past");
                // An Ordered kit needs these dates present, but these rules let them be past;
                // other statuses get neither check.
                RuleFor(b => b.TheatreDate).GreaterThanOrEqualTo(b => DateTime.Today).When(s => s.Status == LoanKitStatusEnum.Pending).WithMessage("Theatre Date cannot be in the past");

            });
           

        }
    }
}
