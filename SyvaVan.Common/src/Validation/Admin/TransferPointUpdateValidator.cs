/*
 * Validates an admin update to transfer points with FluentValidation. Document-count and
 * location-number checks sit in a rule set named after ValidationLevel.Basic, so they run only
 * when a caller asks for that rule set. The SLA and fee rules sit outside it and run in the
 * default set. Most SLA rules apply only when IsSLAMultiUpdate is true, and otherwise their fields
 * may be left null.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Validation.Admin
{
    public class TransferPointUpdateValidator : AbstractValidator<TransferPointsUpdateDTO>
    {
        public TransferPointUpdateValidator()
        {

            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                #region Basic
                // A null or empty number skips the length check, so the limit of 1 to 100
                // characters applies only to a supplied value.
                RuleFor(t => t.GlobalLocationNumber)
                    .Length(1, 100)
                    .When(t => !string.IsNullOrEmpty(t.GlobalLocationNumber));

                // Each document count is optional: a supplied 101 fails, while 0 and 100 pass.
                RuleFor(t => t.NoOfInvoices)
                    .InclusiveBetween(0, 100)
                    .When(t => t.NoOfInvoices.HasValue);

                RuleFor(t => t.NoOfStatements)
                    .InclusiveBetween(0, 100)
                    .When(t => t.NoOfStatements.HasValue);

                RuleFor(t => t.NoOfDeliveryNotes)
                    .InclusiveBetween(0, 100)
                    .When(t => t.NoOfDeliveryNotes.HasValue);

                RuleFor(t => t.NoOfTransferNotes)
                    .InclusiveBetween(0, 100)
                    .When(t => t.NoOfTransferNotes.HasValue);

                RuleFor(t => t.NoOfTrolleyNotes)
                    .InclusiveBetween(0, 100)
                    .When(t => t.NoOfTrolleyNotes.HasValue);

                #endregion Basic
            });

            #region SLA

            // The When clause covers both NotNull and the minimum, so transit time is required
            // only for a multi-update whose end point is EndTransferReceive.
            RuleFor(t => t.SLATransitTime).NotNull().GreaterThanOrEqualTo(0).When(t => (t.IsSLAMultiUpdate.HasValue && t.IsSLAMultiUpdate.Value && t.SLAEndPoint != null && t.SLAEndPoint == SLATriggerPointEnum.EndTransferReceive));

            RuleFor(t => t.SLAStartPoint).NotNull().When(t => t.IsSLAMultiUpdate.HasValue && t.IsSLAMultiUpdate.Value);
            RuleFor(t => t.SLAEndPoint).NotNull().When(t => t.IsSLAMultiUpdate.HasValue && t.IsSLAMultiUpdate.Value);

            RuleFor(t => t.SLASetPriority).NotNull().WithMessage("You must indicate if Temporary Priority will be set or not").When(t => t.IsSLAMultiUpdate.HasValue && t.IsSLAMultiUpdate.Value);


            // Breach time is required only when a multi-update also sets temporary priority, and
            // both checks report the same message.
            RuleFor(t => t.SLABreachTime).NotNull().WithMessage("Set period before Breach when Temporary Priority will be set.").GreaterThanOrEqualTo(0).WithMessage("Set period before Breach when Temporary Priority will be set.").When(t =>
                {
                    if (t.IsSLAMultiUpdate.HasValue && t.IsSLAMultiUpdate.Value)
                    {
                        if (t.SLASetPriority.HasValue && t.SLASetPriority.Value)
                            return true;
                    }
                    return false;
                });

            // Zero fails as well as null, because the period must be greater than 0.
            RuleFor(t => t.SLAPeriod).NotNull().WithMessage("SLA Period in days and hours must be set").GreaterThan(0).WithMessage("SLA Period in days and hours must be set").When(t => t.IsSLAMultiUpdate.HasValue && t.IsSLAMultiUpdate.Value);

            // The When check guards the read of SLAPeriod.Value, so a missing period skips the
            // comparison instead of throwing. For example, a priority period of 5 with a period of
            // 5 fails.
            RuleFor(t => t.SLAPriorityPeriod).LessThan(t => t.SLAPeriod.Value).WithMessage("SLA Priority Period must be less than SLA Period").When(t => t.SLAPriorityPeriod.HasValue && t.SLAPeriod.HasValue);
            RuleFor(t => t.IsSLAOwnerSiteRecord).NotNull().WithMessage("You must indicate if SLA Is Recorded Against Owner Site or Processing Site").When(t => t.IsSLAMultiUpdate.HasValue && t.IsSLAMultiUpdate.Value);

            #endregion SLA

            #region Fee

            // Because && binds before ||, this rule runs when a trigger is set and the instrument
            // charge is positive, or whenever the component charge is positive, whatever the
            // trigger.
            RuleFor(t => t.PackQuantityHigherChargeTrigger).GreaterThan(0).When(t => t.PackQuantityHigherChargeTrigger != null && t.InstrumentQuantityHigherCharge > 0 || t.ComponentQuantityHigherCharge > 0);

            #endregion Fee
        }
    }
}
