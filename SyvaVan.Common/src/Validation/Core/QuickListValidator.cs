/*
 * Validates under the Basic rule set that a quick-list transfer object has a selected value,
 * treating Guid.Empty as nothing selected.
 */
using FluentValidation;
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    public sealed class QuickListValidator : AbstractValidator<QuickListDTO>
    {
        public QuickListValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(e => e.SelectedValue)                    
                    .NotEqual(Guid.Empty);
            });
        }
    }
}
