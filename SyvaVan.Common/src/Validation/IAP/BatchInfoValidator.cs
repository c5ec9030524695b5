using FluentValidation;
using System;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Validation.IAP
{
    public sealed class BatchInfoValidator : AbstractValidator<SoftPackItemBatchDTO>
    {
        public BatchInfoValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                () =>
                {
                    RuleFor(e => e.BatchNumber).NotEmpty().Length(1, 150);
                    // Today is read each time validation runs, and an expiry dated that same day
                    // fails.
                    RuleFor(e => e.ExpiryDate).GreaterThan(e => DateTime.Today);
                    // An all-zero Guid counts as no supplier chosen.
                    RuleFor(e => e.SupplierId).NotEqual(Guid.Empty);
                });
        }
    }
}
