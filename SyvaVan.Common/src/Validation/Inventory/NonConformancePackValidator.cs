/*
 * Validates a non-conformance pack DTO with FluentValidation. Most rules sit in a rule set named
 * after ValidationLevel.Basic, so they run only when a caller asks for that rule set. The
 * UniqueCode rule sits outside it and hands the check to the injected log-number validator. Inside
 * the rule set, the flags IsInAdhocMode, AllowConcession, IsReinstated and IsSignedOff decide
 * which fields need an entry, and the concession rules check each other.
 */
using System;
using FluentValidation;
using SyvaVan.Common.Validation.Inventory.CustomValidation;


namespace SyvaVan.Common.Validation.Inventory
{
    using TransferObjects.Inventory;

    public sealed class NonConformancePackValidator : AbstractValidator<NonConformancePackFullDTO>
    {
        #region Constructors

        public NonConformancePackValidator(INonConformanceLogNumberValidator nonConformanceLogNumberValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(nc => nc.NonConformanceReasonId).NotNull();

                // A pack id is required only outside adhoc mode. In adhoc mode the adhoc code and
                // description are length-checked instead.
                When(x => !x.IsInAdhocMode, () =>
                {
                    RuleFor(nc => nc.PackId).NotNull();
                });

                When(x => x.IsInAdhocMode, () =>
                {
                    RuleFor(nc => nc.AdhocCode).Length(0, 50);
                });

                When(x => x.IsInAdhocMode, () =>
                {
                    RuleFor(nc => nc.AdhocDescription).Length(1, 100);
                });

                When(x => x.AllowConcession, () =>
                {
                    // Length(1, 2000) makes the comment a non-empty entry only while its flag is
                    // set, whereas the plain free-text fields below accept 0 to 2000 characters.
                    RuleFor(nc => nc.ConcessionDetails).Length(1, 2000).WithMessage("Comment Must Be Entered When Concession Allowed");
                });

                When(x => x.IsReinstated, () =>
                {
                    RuleFor(nc => nc.ReinstateDetails).Length(1, 2000).WithMessage("Comment Must Be Entered When Reinstated");
                });

                RuleFor(nc => nc.MiscellaneousNote).Length(0, 2000);

                RuleFor(nc => nc.ReasonDetails).Length(0, 2000);

                RuleFor(nc => nc.RootCauseDetails).Length(0, 2000);

                RuleFor(nc => nc.ImmediateAction).Length(0, 2000);

                RuleFor(nc => nc.CorrectiveAction).Length(0, 2000);

                RuleFor(nc => nc.PreventativeAction).Length(0, 2000);

                RuleFor(nc => nc.Effectiveness).Length(0, 2000);

                When(x => x.IsSignedOff, () =>
                {
                    RuleFor(nc => nc.SignOffDetails).Length(1, 2000).WithMessage("Comment Must Be Entered On Sign Off");
                });

                // The PackConcession null check keeps the nested rules from reading through a
                // missing concession.
                When(x => x.PackConcession != null && x.PackConcession.LockOnConcessionExpiryDate, () =>
                {
                    RuleFor(nc => nc.PackConcession.ConcessionExpiryDate).NotNull();
                });

                When(x => x.PackConcession != null && x.PackConcession.ConcessionExpiryDate.HasValue && x.PackConcession.Id == Guid.Empty, () =>
                {
                    RuleFor(x => x.PackConcession.ConcessionExpiryDate).GreaterThanOrEqualTo(x => DateTime.Today).WithMessage("Concession Expiry Date Must Be Equal To Or Greater Than Today");
                });

                // Any concession input forces AllowConcession to be true. For example,
                // ConcessionDetails of "x" with AllowConcession false fails here, and so does an
                // expiry date set on its own.
                RuleFor(nc => nc.AllowConcession).Equal(true).WithMessage("Continue To Use Under Concession Must Be Set If Other Concession Options Are Entered")
                    .When(x => (x.PackConcession != null && (x.PackConcession.ConcessionExpiryDate.HasValue || x.PackConcession.LockOnConcessionExpiryDate)) || (x.ConcessionDetails != null && x.ConcessionDetails.Length > 0));

                // Past target dates fail only when IsNewNC is set, so records with a target date
                // already behind today still pass.
                When(x => x.TargetDate.HasValue && x.IsNewNC, () =>
                {
                    RuleFor(x => x.TargetDate).GreaterThanOrEqualTo(x => DateTime.Today).WithMessage("Target Date Must Be Equal To Or Greater Than Today");
                });
            });

            // This rule is outside the Basic rule set and runs only for a new record with a
            // non-empty code.
            RuleFor(nc => nc.UniqueCode).SetValidator(nonConformanceLogNumberValidator)
                .When(nc => !String.IsNullOrEmpty(nc.UniqueCode) && nc.IsNewNC);
        }

        #endregion
    }
}
