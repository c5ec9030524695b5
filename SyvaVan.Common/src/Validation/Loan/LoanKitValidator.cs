/*
 * Validates a loan kit transfer object with FluentValidation, with every rule grouped into a
 * single rule set named after the Basic validation level. A description is always required. Once
 * the kit's status is Ordered, the ordering details must all be filled in: reason, supplier,
 * references, dates, procedure, consultant and patient. Costs, when given, must stay below one
 * million, and while the status is Pending the required, return and theatre dates may not fall
 * before today.
 */
using System;
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Common.Validation.Loan
{
    public sealed class LoanKitValidator : AbstractValidator<LoanKitFullDTO>
    {
                public LoanKitValidator()
        {
            // Every rule sits inside this rule set, so a caller must ask for the Basic rule set by
            // name; a plain Validate call runs only rules outside rule sets and so checks nothing
            // here. The cost limits are strict, so 999,999.99 passes and 1,000,000 fails. The date
            // checks compare against DateTime.Today, which is midnight local time, so any time
            // earlier today still passes.
            this.RuleSet(Validation.ValidationLevel.Basic.ToString(), delegate
        	{

                // NotEmpty rejects null, empty and whitespace-only text, and this rule has no
                // status condition, so it applies in every status.
                RuleFor(b => b.Description)
                .NotEmpty()
                .WithMessage("Loan Description is required");

                // Each Ordered-only rule carries its own When, so for any other status these
                // fields may be left null. NotNull is used for the ids and dates, NotEmpty for the
                // text fields.
                RuleFor(b => b.LoanReasonLookupId)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Reason For Loan Must Be Selected");

                RuleFor(b => b.SupplierId)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Supplier Must Be Selected");

                RuleFor(b => b.ExternalReference)
                .NotEmpty()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("External Reference is required");

                // RequiredDate is checked twice: here for presence when Ordered, and further down
                // against today when Pending. A kit has one status, so both conditions never apply
                // at once.
                RuleFor(b => b.RequiredDate)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Required By Date is required");

                RuleFor(b => b.PONumber)
                .NotEmpty()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("PONumber is required");

                RuleFor(b => b.ExpectedReturnDate)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Return Date is required");

                RuleFor(b => b.TransferPointId)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Transfer Point Must Be Selected");

                RuleFor(b => b.TheatreDate)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Theatre Date is required");

                RuleFor(b => b.ProcedureId)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Procedure is required");

                RuleFor(b => b.ConsultantId)
                .NotNull()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Consultant is required");

                // PatientReference is text, so unlike the NotNull checks above, a whitespace-only
                // value also fails.
                RuleFor(b => b.PatientReference)
                .NotEmpty()
                .When(b => b.Status == LoanKitStatusEnum.Ordered)
                .WithMessage("Patient Reference is required");

                //(Max 1,000,000)
                RuleFor(b => b.DailyCost)
                .LessThan(1000000)
                .When(b => b.DailyCost.HasValue);

                //(Max 1,000,000)
                RuleFor(b => b.TotalCost)
                .LessThan(1000000)
                .When(b => b.TotalCost.HasValue);

                //No past dates
                RuleFor(b => b.RequiredDate)
                .GreaterThanOrEqualTo(b => DateTime.Today)
                .When(s => s.Status == LoanKitStatusEnum.Pending)
                .WithMessage("Required Date cannot be in the past");

                //No past dates
                RuleFor(b => b.ExpectedReturnDate)
                .GreaterThanOrEqualTo(b => DateTime.Today)
                .When(s => s.Status == LoanKitStatusEnum.Pending)
                .WithMessage("Return Date cannot be in the past");

                //No past dates
                RuleFor(b => b.TheatreDate)
                .GreaterThanOrEqualTo(b => DateTime.Today)
                .When(s => s.Status == LoanKitStatusEnum.Pending)
                .WithMessage("Theatre Date cannot be in the past");

            });
        }
    }
}
