/*
 * Validates a triggered event under the Basic rule set, requiring both a contact and an event type
 * to be chosen.
 */
namespace SyvaVan.Common.Validation.Admin
{
    using System;
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class TriggeredEventValidator : AbstractValidator<TriggeredEventFullDTO>
    {
        public TriggeredEventValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // Guid.Empty is rejected as well as null, so a default id counts as not selected.
                RuleFor(x => x.ContactId).NotNull().NotEqual(Guid.Empty).WithMessage("Contact Must Be Selected");
                RuleFor(x => x.EventTypeId).NotNull().NotEqual(Guid.Empty).WithMessage("Triggered Event Must Be Selected");
            });
        }
    }
}
