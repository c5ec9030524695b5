/*
 * Requires a procedure's compression time to be no greater than its lead time, comparing both
 * properties of the same object in the Basic rule set.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Validation.Bookings
{
    public sealed class ProcedureLeadTimeValidator : AbstractValidator<ProcedureLeadTimeDTO>
    {
        public ProcedureLeadTimeValidator()
        {            
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(b => b.CompressionTime).LessThanOrEqualTo(b => b.LeadTime);
            });
        }
    }
}
