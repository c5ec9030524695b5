/*
 * Validates a transfer point DTO with FluentValidation, reporting every broken rule rather than
 * throwing. Most field checks sit in a rule set named after ValidationLevel.Basic, so they run
 * only when a caller asks for that rule set. The SLA rules sit outside any rule set and run in
 * default validation. Three injected validators add checks on Location and GlobalLocationNumber. A
 * private helper limits the combined length of the GLN prefix and GLN location.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class TransferPointValidator : AbstractValidator<TransferPointFullDTO>
    {
        public TransferPointValidator(ITransferPointLocationValidator transferPointLocationValidator, ITransferPointDescriptionLengthValidator transferPointDescriptionLengthValidator, ITransferPointGLNValidator transferPointGLNValidator)
        {
            // nameof yields the enum member's name, so the rule set is selected by that string.
            RuleSet(nameof(ValidationLevel.Basic), () =>
            {
                RuleFor(t => t.Location).NotEmpty();
                // Runs only for a non-empty location, so an empty one gives just the NotEmpty
                // error from the rule above.
                RuleFor(t => t.Location).SetValidator(transferPointDescriptionLengthValidator).When(t => !string.IsNullOrEmpty(t.Location));
                // An empty GLN is allowed, and a set one must be 1 to 100 characters.
                RuleFor(t => t.GlobalLocationNumber).Length(1, 100).When(t => !string.IsNullOrEmpty(t.GlobalLocationNumber));
                RuleFor(t => t.DeliveryCharge).GreaterThanOrEqualTo(0);
                RuleFor(t => t.ExtraCharge).GreaterThanOrEqualTo(0);
                RuleFor(t => t.SMVMod).GreaterThanOrEqualTo(0);
                RuleFor(t => t.CostMod).GreaterThanOrEqualTo(0);
                RuleFor(t => t.CostPerMin).GreaterThanOrEqualTo(0);
                // These counts are optional: null skips the check, and 0 and 100 both pass.
                RuleFor(t => t.NoOfInvoices).InclusiveBetween(0, 100).When(t => t.NoOfInvoices.HasValue);
                RuleFor(t => t.NoOfStatements).InclusiveBetween(0, 100).When(t => t.NoOfStatements.HasValue);
                RuleFor(t => t.NoOfDeliveryNotes).InclusiveBetween(0, 100).When(t => t.NoOfDeliveryNotes.HasValue);
                RuleFor(t => t.NoOfTransferNotes).InclusiveBetween(0, 100).When(t => t.NoOfTransferNotes.HasValue);
                RuleFor(t => t.NoOfTrolleyNotes).InclusiveBetween(0, 100).When(t => t.NoOfTrolleyNotes.HasValue);
                // This rule and the next have no condition, so they also run on empty values.
                RuleFor(t => t.Location).SetValidator(transferPointLocationValidator);
                RuleFor(t => t.GlobalLocationNumber).SetValidator(transferPointGLNValidator);
                // This Must overload passes the whole DTO, so the helper can read GLNPrefix
                // alongside the GLN location.
                RuleFor(t => t.GLNLocation).Must((dto, GLNlocation) => IsValidTotalLength(dto, GLNlocation))
                .WithMessage("GLN Prefix And Location Must Be 12 Charaters Or Less");
                // Any length from 0 to 4 passes, so an empty prefix is accepted.
                RuleFor(t => t.UserCodePrefix).Length(0, 4).WithMessage("Item user code prefix must be between 1 and 4 characters when set");
                RuleFor(t => t.SLAStartPoint).NotNull().When(t => t.IsSLA);
                RuleFor(t => t.SLAEndPoint).NotNull().When(t => t.IsSLA);
                // With tray charging on, at least one base charge must be positive. If both are
                // null, both rules fail. With instrument 2 and component null, this rule checks 2
                // > 0 and passes, and the component rule is skipped because instrument is
                // non-zero.
                RuleFor(t => t.InstrumentQuantityCharge)
                    .NotNull()
                    .GreaterThan(0)
                    .When(t => t.IncludeTrayQuantityCharge == true && (!t.ComponentQuantityCharge.HasValue || t.ComponentQuantityCharge == 0))
                    .WithMessage("Instrument Charge cannot be 0 when Component Charge is 0");
                RuleFor(t => t.ComponentQuantityCharge)
                    .NotNull()
                    .GreaterThan(0)
                    .When(t => t.IncludeTrayQuantityCharge == true && (!t.InstrumentQuantityCharge.HasValue || t.InstrumentQuantityCharge == 0))
                    .WithMessage("Component Charge cannot be 0 when Instrument Charge is 0");
                // A trigger must exist once either higher charge has a value. It only has to be
                // positive when a higher charge is positive, so a higher charge of 0 allows a
                // trigger of 0.
                RuleFor(t => t.PackQuantityHigherChargeTrigger)
                    .NotNull()
                    .When(t => t.InstrumentQuantityHigherCharge.HasValue || t.ComponentQuantityHigherCharge.HasValue);
                RuleFor(t => t.PackQuantityHigherChargeTrigger)
                    .GreaterThan(0)
                    .When(t => t.InstrumentQuantityHigherCharge > 0 || t.ComponentQuantityHigherCharge > 0);
                // A positive trigger requires a higher charge for each base charge that is set.
                RuleFor(t => t.InstrumentQuantityHigherCharge)
                    .NotNull()
                    .When(t => t.PackQuantityHigherChargeTrigger > 0 && t.InstrumentQuantityCharge.HasValue)
                    .WithMessage("Instrument Higher Charge Must Be Set When Trigger Value Specified");
                RuleFor(t => t.ComponentQuantityHigherCharge)
                    .NotNull()
                    .When(t => t.PackQuantityHigherChargeTrigger > 0 && t.ComponentQuantityCharge.HasValue)
                    .WithMessage("Component Higher Charge Must Be Set When Trigger Value Specified");
                // Errors are reported under ProcessingSiteName instead of the collection's own
                // property name.
                RuleFor(t => t.ProcessingSiteLocations)
                    .NotNull()
                    .NotEmpty()
                    .WithMessage("There must be at least one processing site selected")
                    .OverridePropertyName("ProcessingSiteName");
            });

            // Rules from here on belong to no named rule set.
            RuleFor(t => t.SLATransitTime)
                .GreaterThanOrEqualTo(0)
                .When(t => t.IsSLA && t.SLAEndPoint == SLATriggerPointEnum.EndTransferReceive);
            RuleFor(t => t.SLASetPriority)
                .NotNull()
                .When(t => t.IsSLA)
                .WithMessage("You must indicate if Temporary Priority will be set or not");
            // A null SLASetPriority counts as not set, so the breach time is checked only when it
            // is explicitly true.
            RuleFor(t => t.SLABreachTime)
                .GreaterThanOrEqualTo(0)
                .When(t => t.SLASetPriority.HasValue && t.SLASetPriority.Value)
                .WithMessage("Set period before Breach when Temporary Priority will be set.");
            RuleFor(t => t.SLAPeriod)
                .GreaterThan(0)
                .WithMessage("SLA Period in days and hours must be set")
                .When(t => t.IsSLA);

            RuleFor(t => t.SLAPeriod)
                .NotNull()
                .When(t => t.SLAPriorityPeriod.HasValue)
                .WithMessage("SLA Period must be set if Priority Period is set");

            // The When condition makes both .Value reads run only when both values are present.
            // For example, a priority period of 5 with an SLA period of 5 fails, and an SLA period
            // of 6 passes.
            RuleFor(t => t.SLAPriorityPeriod.Value)
                .LessThan(t => t.SLAPeriod.Value)
                .WithMessage("SLA Priority Period must be less than SLA Period")
                .When(t => t.SLAPriorityPeriod.HasValue && t.SLAPeriod.HasValue);

            // Without transfer enabled, neither the transfer-send start point nor the
            // transfer-receive end point may be chosen.
            RuleFor(t => t.SLAStartPoint)
                .NotEqual(SLATriggerPointEnum.StartTransferSend)
                .When(t => !t.TransferEnabled)
                .WithMessage("Must be Transfer enabled for the selected SLA Start Point");

            RuleFor(t => t.SLAEndPoint)
                .NotEqual(SLATriggerPointEnum.EndTransferReceive)
                .When(t => !t.TransferEnabled)
                .WithMessage("Must be Transfer enabled for the selected SLA End Point");

            RuleFor(t => t.IsSLAOwnerSiteRecord)
                .NotNull()
                .When(t => t.IsSLA);

            RuleFor(t => t.SLASuppressPriorityLabel)
                .NotNull()
                .When(t => t.IsSLA && t.SLASetPriority.HasValue && t.SLASetPriority.Value);
        }

        /// <summary>
        /// A null or whitespace location passes. For example, a 7-character prefix plus "12345"
        /// gives 12 and passes, while a 6-character location gives 13 and fails.
        /// </summary>
        private bool IsValidTotalLength(TransferPointFullDTO dto, string GLNlocation)
        {
            if (string.IsNullOrWhiteSpace(GLNlocation))
            {
                return true;
            }

            int glnLength = 0;

            // A null or empty prefix counts as length 0, so only the location's length is checked.
            if (!string.IsNullOrEmpty(dto.GLNPrefix))
            {
                glnLength = dto.GLNPrefix.Length;
            }

            int locationLength = GLNlocation.Length;

            return (glnLength + locationLength) <= 12;
        }

    }
}
